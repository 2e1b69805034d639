using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    /// <summary>
    /// An element in the settings panel element that contains a slider
    /// </summary>
    public class SliderSet : InstanceSet, ISetMenuElement
    {
        /// <summary>
        /// The name of the instance as text
        /// </summary>
        public Text nameText;
        /// <summary>
        /// the value of the instance as text
        /// </summary>
        public Text valueText;
        /// <summary>
        /// The slider element that contains value
        /// </summary>
        public Slider slider;
        private string valueUnit = "";
        FloatMethod Callback;
        float entryValue;
        string format;
        bool initialized;
        string key;


        /// <summary>
        /// Initializes the settings panel element with its name, value and limits.
        /// </summary>
        public void Init(IntegerObj integerObj, Settings settings)
        {
            key = integerObj.name;
            nameText.gameObject.AddComponent<LanguageTextUnit>().parameters.Add(new LanguageTextUnitParam(integerObj.name,Lang.CaseType.original));
            entryValue = integerObj.value;
            slider.minValue = integerObj.min;
            slider.maxValue = integerObj.max;
            slider.value = integerObj.value;
            slider.wholeNumbers = true;
            Callback = integerObj.Set;
            Write();
            this.settings = settings;
            initialized = true;
            ParentCtrl(integerObj);
        }

        /// <summary>
        /// Initializes the settings panel element with its name, value, limits and format.
        /// </summary>
        public void Init(FloatObj floatObj, Settings settings)
        {
            key = floatObj.name;
            nameText.gameObject.AddComponent<LanguageTextUnit>().parameters.Add(new LanguageTextUnitParam(floatObj.name, Lang.CaseType.original));
            entryValue = floatObj.value;
            slider.minValue = floatObj.min;
            slider.maxValue = floatObj.max;
            slider.value = floatObj.value;
            format = floatObj.format;
            slider.wholeNumbers = false;
            Callback = floatObj.Set;
            Write();
            this.settings = settings;
            initialized = true;
            ParentCtrl(floatObj);
        }

        /// <summary>
        /// Initializes the settings panel element as a float element with a unit appended to its value
        /// </summary>
        public void Init(UnitObj unitObj,  Settings settings)
        {
            valueUnit = unitObj.unit;
            Init((FloatObj)unitObj, settings);
        }

        /// <summary>
        /// Set the value in the settings base on the name and value of the item of the setting panel element
        /// </summary>
        public void OnValueChange(float value)
        {
            if (initialized)
                settings.BeforeValueChanged(key, value, () => { Write(); Callback(value); settings.ValueChanged(this.key); });
        }

        /// <summary>
        /// Cancel out the changes made in the settings
        /// </summary>
        public void Cancel()
        {
            slider.value = entryValue;

            Write();
            Callback(entryValue);
            settings.ValueChanged(this.key);
        }

        /// <summary>
        /// Accept the changes made in the settings
        /// </summary>
        public void Accept()
        {
            
            if (entryValue != slider.value)
            {
                settings.ValueAccepted(key);
            }
            
            entryValue = slider.value;
        }

        /// <summary>
        /// Write the current value of the settings panel element to the value text component
        /// </summary>
        private void Write()
        {
            valueText.text = slider.value.ToString(format) + valueUnit;
        }
        /// <summary>
        /// Set the settings panel element to active
        /// </summary>
        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }

}
