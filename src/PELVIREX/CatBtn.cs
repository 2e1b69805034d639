/*
 * A category button in the settings list: it stores a category name, shows a translated label for
 * it, and opens that category in Settings when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

namespace PELVIREX
{
    public class CatBtn : MonoBehaviour
    {
        public string category;

        public Text text;

        /// <summary>
        /// Each call adds another LanguageTextUnit to the label. Init should run before Click, or
        /// Click uses the category value set in the inspector.
        /// </summary>
        public void Init(string catName)
        {
            category = catName;
            LanguageTextUnit ltu = text.gameObject.AddComponent<LanguageTextUnit>();
            ltu.debugMode = true;
            ltu.parameters.Add(new LanguageTextUnitParam(catName));
        }

        public void Click()
        {
            Settings.ShowCategory(category);
        }

        public void SetImageColor(Color color)
        {
            GetComponent<Image>().color = color;
        }

        public void SetTextColor(Color color)
        {
            text.color = color;
        }
    }

}
