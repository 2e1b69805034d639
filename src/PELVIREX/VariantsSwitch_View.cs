/*
 * A switch that shows one of several named values; its button moves to the next one.
 * GridContainerSettings sets and reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class VariantsSwitch_View : MonoBehaviour
    {
        public List<string> values = new List<string>();
        public string currentValue;
        public Text valueTxt;

        public void SetByValue(string value)
        {
            currentValue = value;
            if (valueTxt != null)
                valueTxt.text = Lang.Get(value);
        }

        public string GetCurrentValue()
        {
            return currentValue;
        }

        public void Next()
        {
            SetByValue(values[(values.IndexOf(currentValue) + 1) % values.Count]);
        }
    }
}
