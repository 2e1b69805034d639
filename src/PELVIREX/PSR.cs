/*
 * Move, scale and rotate of a pending painter layer: PS's gestures plus rotation by a two-finger
 * twist, raising OnPSRStart and OnPSRStop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    public class PSR : PS
    {
        public UnityEvent OnPSRStart;
        public UnityEvent OnPSRStop;

        void Awake()
        {
            StartCoroutine(Watch());
        }

        IEnumerator Watch()
        {
            while (true)
            {
                if (!enabled && element != null && Input.touchCount == 2) OnPSRStart.Invoke();
                yield return null;
            }
        }

        protected override void Rotate(float angle)
        {
            element.localEulerAngles += new Vector3(0, 0, angle);
        }

        protected override void Stop()
        {
            enabled = false;
            OnPSRStop.Invoke();
        }
    }
}
