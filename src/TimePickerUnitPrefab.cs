/*
 * Drives one picker row, keeping an input field and a slider in step within the unit's min and
 * max. Up and Down wrap past either end of the range, and the slider writes its value into the
 * field. When an edit ends blank or out of range, the field falls back to the unit's initial
 * current value.
 */
using UnityEngine;
using UnityEngine.UI;




    public class TimePickerUnitPrefab : MonoBehaviour
    {
        public TimePickerUnit mainUnit;
        public InputField digit;
        public Slider slider;

        public void Initialize(TimePickerUnit unit)
        {
        mainUnit = unit;

            digit.text = unit.current.ToString();

            slider.minValue = unit.min;
            slider.maxValue = unit.max;
            slider.value = unit.current;
        }

        public  void Up()
        {

 

            int value = int.Parse(digit.text);
            // With min 0 and max 23, 23 steps to 24, wraps to 0 and is shown as "00".
            value++;
            if (value > mainUnit.max)
            {
                value = mainUnit.min;
            }
            digit.text = value.ToString("D2");
            slider.value = value;
        }

        public void Down()
        {

            int value = int.Parse(digit.text);
            value--;
            if (value < mainUnit.min)
            {
                value = mainUnit.max;
            }
            digit.text = value.ToString("D2");
            slider.value = value;
        }

        public void OnSliderValueChanged()
        {
            digit.text = ((int)slider.value).ToString("D2");
        }

        public void OnEndEdit()
        {
            if (string.IsNullOrEmpty(digit.text))
                digit.text = mainUnit.current.ToString("D2");

            int value = int.Parse(digit.text);
            if (value < mainUnit.min || value> mainUnit.max)
            {
                // Reverts to the initial current value, which this code never updates, rather than
                // to the last valid entry.
                digit.text = mainUnit.current.ToString("D2");
            }
        digit.text = int.Parse(digit.text).ToString("D2");
        slider.value = int.Parse(digit.text);
        }
    }
