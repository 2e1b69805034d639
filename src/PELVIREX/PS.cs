// Stands in for the app's own component PELVIREX.PS (missing from the first commit): moves/scales the painter sheet
// with the mouse button mouseBtnId while enabled. The dragging itself is filled in by a later issue.
using UnityEngine;

namespace PELVIREX
{
    public class PS : MonoBehaviour
    {
        public int mouseBtnId;
        public Transform element;

        public void SetElement(Transform element, bool arg2)
        {
            this.element = element;
        }
    }
}
