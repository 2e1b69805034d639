using UnityEngine;
using UnityEngine.UI;




    public class TimePickerUnitPrefab : MonoBehaviour
    {
        public TimePickerUnit mainUnit;
        public InputField digit;
        public Slider slider;

        public void Initialize(TimePickerUnit tpu)
        {
        mainUnit = tpu;

            digit.text = tpu.current.ToString();

            slider.minValue = tpu.min;
            slider.maxValue = tpu.max;
            slider.value = tpu.current;
        }

        public  void Up()
        {

 

            int numb = int.Parse(digit.text);
            numb++;
            if (numb > mainUnit.max)
            {
                numb = mainUnit.min;
            }
            digit.text = numb.ToString("D2");
            slider.value = numb;
        }

        public void Down()
        {

            int numb = int.Parse(digit.text);
            numb--;
            if (numb < mainUnit.min)
            {
                numb = mainUnit.max;
            }
            digit.text = numb.ToString("D2");
            slider.value = numb;
        }

        public void OnSliderValueChanged()
        {
            digit.text = ((int)slider.value).ToString("D2");
        }

        public void OnEndEdit()
        {
            if (string.IsNullOrEmpty(digit.text))
                digit.text = mainUnit.current.ToString("D2");

            int numb = int.Parse(digit.text);
            if (numb < mainUnit.min || numb> mainUnit.max)
            {
                digit.text = mainUnit.current.ToString("D2");
            }
        digit.text = int.Parse(digit.text).ToString("D2");
        slider.value = int.Parse(digit.text);
        }
    }
