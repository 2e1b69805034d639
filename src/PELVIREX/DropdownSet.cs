/*
 * Drives one dropdown-style setting row. Init binds it to a VariantsObj, translates the variant
 * keys into display names and shows the current one on the button. OpenList builds a popup list of
 * those names, and a pick comes back through Change into OnValueChange. OnValueChange passes the
 * new index to Settings.BeforeValueChanged and applies it only inside the action handed over
 * there. entryValue holds the last accepted index, so Cancel restores it and Accept makes
 * currentValue the new baseline.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class DropdownSet : InstanceSet, ISetMenuElement
    {
        public Text nameText;
        public Text buttonText;
        public IntMethod Callback;

        protected List<string> variants = new List<string>();
        private List<string> variantsNames = new List<string>();
        protected int currentValue;
        private int entryValue;
        private bool initialized;
        private string key;

        public void Init(VariantsObj variantObj, Settings settings)
        {
            key = variantObj.name;

            // Registered so a language switch rebuilds variantsNames and the button label through
            // ReNameVariants.
            Lang.AddListener(ReNameVariants);
            nameText.gameObject.AddComponent<LanguageTextUnit>().parameters.Add(new LanguageTextUnitParam(variantObj.name, Lang.CaseType.original));

            // Both indices start equal, so Accept reports no change until a pick differs;
            // currentValue must be set before ReNameVariants, which reads it.
            entryValue = variantObj.current;
            currentValue = variantObj.current;


            variants = variantObj.variants;
            ReNameVariants();
            Callback = variantObj.Set;
            this.settings = settings;

            initialized = true;
            // Runs once initialized is true and the Callback and settings are bound, giving
            // subclasses a hook on a fully set-up row.
            OnInit();

            ParentCtrl(variantObj);
        }

        public virtual void OnInit() { }

        public void ReNameVariants()
        {
            variantsNames.Clear();
            for (int i = 0; i < variants.Count; i++)
            {
                variantsNames.Add(Lang.Get(variants[i], Lang.CaseType.original, null));
            }
            // currentValue must be a valid index into variants; with an empty list this indexing
            // throws.
            buttonText.text = variantsNames[currentValue];
        }

        public void OpenList()
        {
            List<object> list = new List<object>();
            for (int i = 0; i < variantsNames.Count; i++)
            {
                GameObject newObject = Instantiate(StaticElements.Instance.listVerticalPrefab);
                // The row index i is stored as the element's data, which Change casts back to int
                // to know which variant was picked.
                newObject.GetComponent<ListVerticalTextElement>().Initialize(
                    TextTranslationModule.GetWord(variantsNames[i]),
                    null,
                    Change,
                    i,
                    null,
                    null,
                    null,
                    false);
                if (i == currentValue)
                {
                    newObject.GetComponent<Image>().color = ColorsController.Instance.selectedButton;
                }
                list.Add(newObject);
            }
            UI.ListController.Create(nameText.text, list, null, true, false, null, false, 6f);
        }

        void Change(object element)
        {
            // The list is cleared right after the value is handed on, so the popup closes after
            // one pick.
            OnValueChange((int)((ListVerticalTextElement)element).data);
            ((ListVerticalTextElement)element).listController.Clear();
        }

        public void OnValueChange(int value)
        {
            if (initialized)
            {
                // The index is stored, shown and sent to Callback only if BeforeValueChanged runs
                // this action; settings.ValueChanged is raised after Callback.
                settings.BeforeValueChanged(key, value,
                () =>
                {
                    currentValue = value;
                    buttonText.text = variantsNames[value];
                    Callback(value);
                    settings.ValueChanged(key);
                });
            }
        }

        public void Cancel()
        {
            // Reverts the label, the bound object and Settings listeners to the last accepted
            // index, whatever was picked since.
            currentValue = entryValue;
            buttonText.text = variantsNames[entryValue];
            Callback(entryValue);
            settings.ValueChanged(key);
        }

        public void Accept()
        {
            // ValueAccepted fires only for a real change: entry 1 with current 2 raises it, entry
            // 1 with current 1 does not.
            if (entryValue != currentValue)
            {
                settings.ValueAccepted(key);
            }
            entryValue = currentValue;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }
    }
}
