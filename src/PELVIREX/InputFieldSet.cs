/*
 * Binds a text input row to an InputFieldObj. Init labels the row, loads the stored value into the
 * field and maps the object's input type onto the field's content type. Edits go through
 * Settings.BeforeValueChanged to the object's SetValue. The live value is kept in inputField.text,
 * while entryValue keeps the last accepted text for Cancel and Accept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class InputFieldSet : InstanceSet, ISetMenuElement
    {
        public Text nameText;
        public InputField inputField;
        public Text placeholderText;
        public StringMethod Callback;

        string entryValue;
        private bool initialized;
        private string key;

        public void Init(InputFieldObj inputFieldObj, Settings settings)
        {
            key = inputFieldObj.name;

            nameText.gameObject.AddComponent<LanguageTextUnit>().parameters.Add(new LanguageTextUnitParam(inputFieldObj.name, Lang.CaseType.original));
            // Snapshot of the stored value at Init; Cancel restores it and Accept compares against
            // it.
            entryValue = inputFieldObj.GetValue();


            placeholderText.gameObject.AddComponent<LanguageTextUnit>().parameters.Add(new LanguageTextUnitParam(inputFieldObj.placeholder, Lang.CaseType.original));
            inputField.text = inputFieldObj.GetValue();

            // Types not listed here leave the field's content type as it already was.
            switch (inputFieldObj.inputFieldType)
            {
                case InputFieldObj.InputFieldType.Email:
                    inputField.contentType = InputField.ContentType.EmailAddress;
                    break;
                case InputFieldObj.InputFieldType.Float:
                    inputField.contentType = InputField.ContentType.DecimalNumber;
                    break;
                case InputFieldObj.InputFieldType.Integer:
                    inputField.contentType = InputField.ContentType.IntegerNumber;
                    break;
                case InputFieldObj.InputFieldType.Password:
                    inputField.contentType = InputField.ContentType.Password;
                    break;
            }

            Callback = inputFieldObj.SetValue;
            this.settings = settings;

            initialized = true;
            ParentCtrl(inputFieldObj);
        }

        public void OnValueChange(string value)
        {
            // Edits that arrive before Init finishes are ignored; after that the text reaches
            // Callback only if BeforeValueChanged runs the action.
            if (initialized)
            {
                settings.BeforeValueChanged(key, value,
                () =>
                {
                    Callback(value);
                    settings.ValueChanged(key);
                });
            }
        }

        public void Cancel()
        {
            // Resets the visible text as well as the bound object, since the field itself holds
            // the current value.
            inputField.text = entryValue;
            Callback(entryValue);
            settings.ValueChanged(key);
        }

        public void Accept()
        {
            // The strings are compared by value, so ValueAccepted fires only when the text differs
            // from the last accepted one.
            if (entryValue != inputField.text)
            {
                settings.ValueAccepted(key);
            }
            entryValue = inputField.text;
        }


        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
