/*
 * Pan and zoom of a UI element, the painter's sheet: dragging moves it and the wheel or a
 * two-finger pinch zooms it around the pointer. When the gesture ends it disables itself and raises
 * OnPSStop.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    public class PS : MonoBehaviour
    {
        public int mouseBtnId;
        public Transform element;
        public UnityEvent OnPSStop = new UnityEvent();
        Vector2 last;

        public void SetElement(Transform element, bool arg2)
        {
            this.element = element;
        }

        void OnEnable()
        {
            last = Input.mousePosition;
        }

        void Update()
        {
            Vector2 m = Input.mousePosition;
            if (Input.touchCount == 2) Pinch(Input.GetTouch(0), Input.GetTouch(1));
            else if (Input.GetMouseButton(mouseBtnId)) element.position += (Vector3)(m - last);
            else if (Input.mouseScrollDelta.y != 0) Zoom(1 + Input.mouseScrollDelta.y * 0.1f, m);
            else Stop();
            last = m;
        }

        void Pinch(Touch a, Touch b)
        {
            Vector2 pa = a.position - a.deltaPosition, pb = b.position - b.deltaPosition, v = a.position - b.position, pv = pa - pb;
            Zoom(v.magnitude / pv.magnitude, (a.position + b.position) / 2);
            element.position += (Vector3)((a.position + b.position - pa - pb) / 2);
            Rotate((float)((Math.Atan2(v.y, v.x) - Math.Atan2(pv.y, pv.x)) * 180 / Math.PI));
        }

        void Zoom(float f, Vector2 pivot)
        {
            element.localScale = element.localScale * f;
            element.position = pivot + ((Vector2)element.position - pivot) * f;
        }

        protected virtual void Rotate(float angle)
        {
        }

        protected virtual void Stop()
        {
            enabled = false;
            OnPSStop.Invoke();
        }
    }
}
