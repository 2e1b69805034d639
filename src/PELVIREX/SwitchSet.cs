using UnityEngine;
using UnityEngine.UI;
namespace PELVIREX
{
    /// <summary>
    /// An element in the settings panel element that contains a switch
    /// </summary>
    public class SwitchSet : DropdownSet
    {
        /// <summary>
        /// The Click element of the settings panel element
        /// </summary>
        public RectTransform clicker;
        /// <summary>
        /// The image component of the settings panel element
        /// </summary>
        public Image switchImg;
        /// <summary>
        /// The color of the switch when it is on
        /// </summary>
        public Color onColor;
        /// <summary>
        /// The color of the switch when it is off
        /// </summary>
        public Color offColor;
            
        private int yesID;
        private int noID;

        /// <summary>
        /// The offset of the click element
        /// </summary>
        public float offset;

        /// <summary>
        /// This will handle the click event and toggle the switch
        /// </summary>
        public void OnClick()
        {
            if(currentValue == noID)
            {
                On();
                OnValueChange(yesID);
            }
            else
            {
                Off();
                OnValueChange(noID);
            }
        }

        /// <summary>
        /// Sets the initial state of the switch from the current variant and remembers which variant means yes and which means no.
        /// </summary>
        public override void OnInit()
        {
            if (variants[currentValue] == "no")
            {
                Off();
                noID = currentValue;
                yesID = currentValue == 0 ? 1 : 0;
            }
            else
            {
                On();
                yesID = currentValue;
                noID = currentValue == 0 ? 1 : 0;
            }
        }

        /// <summary>
        /// Turn on the switch
        /// </summary>
        private void On()
        {
            clicker.anchorMin = new Vector2(1f - offset, 0f);
            clicker.anchorMax = new Vector2(1f, 1f);
            clicker.offsetMin = Vector2.zero;
            clicker.offsetMax = Vector2.zero;

            switchImg.color = onColor;
        }
        /// <summary>
        /// Turn off the switch
        /// </summary>
        private void Off()
        {
            clicker.anchorMin = new Vector2(0f, 0f);
            clicker.anchorMax = new Vector2(offset, 1f);
            clicker.offsetMin = Vector2.zero;
            clicker.offsetMax = Vector2.zero;

            switchImg.color = offColor;
        }
    }
}
