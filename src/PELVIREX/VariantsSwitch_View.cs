// Stands in for the app's own component PELVIREX.VariantsSwitch_View (missing from the first commit): a switch that shows
// one of several named values; GridContainerSettings sets and reads the current one.
using UnityEngine;

namespace PELVIREX
{
    public class VariantsSwitch_View : MonoBehaviour
    {
        public string currentValue;

        public void SetByValue(string value)
        {
            currentValue = value;
        }

        public string GetCurrentValue()
        {
            return currentValue;
        }
    }
}
