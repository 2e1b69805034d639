// Stands in for the app's own component PELVIREX.PSR (missing from the first commit): moves/scales/rotates a painter layer
// with the mouse button mouseBtnId while enabled, raising OnPSRStart/OnPSRStop. The dragging itself is filled in by a later issue.
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    public class PSR : MonoBehaviour
    {
        public int mouseBtnId;
        public Transform element;
        public UnityEvent OnPSRStart;
        public UnityEvent OnPSRStop;

        public void SetElement(Transform element, bool arg2)
        {
            this.element = element;
        }
    }
}
