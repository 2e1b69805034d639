/*
 * Forwards pointer input on the drawing sheet to the painter. It paints only while running is
 * true, and hands control to the ps component on scroll or on a press of its own mouse button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELVIREX
{
    public class PainterSheet : MonoBehaviour
    {
        public Painter painter;
        public bool running;
        public PS ps;
        public GameObject[] E;
         IEnumerator Start()
        {
            // Waits one frame before binding ps to the parent, so the parent is fully set up
            // first.
            yield return null;
            ps.SetElement(transform.parent, false);
            StartCoroutine("UpdateCo");
        }
        void OnEnable()
        {
            StartCoroutine("UpdateCo");
        }
        bool updateEnabled;

        IEnumerator UpdateCo()
        {
            updateEnabled = true;
            while (updateEnabled)
            {
                if (Input.mouseScrollDelta.y != 0)
                {
                    // A scroll enables ps unless a layer accept button exists and a mouse button
                    // is held.
                    if (painter.layerAcceptBtn == null || (!Input.GetMouseButton(0) && !Input.GetMouseButton(1)))
                    {
                        ps.enabled = true;
                    }
                }
                yield return null;
            }
        }

        public void OnMouseDrag()
        {
            if (running)
            {
                painter.Painting();
            }
        }

        /// <summary>
        /// A press with ps's button gives control to ps and stops painting, while any other press
        /// starts a stroke only if running is true.
        /// </summary>
        public void OnMouseDown()
        {
            if (Input.GetMouseButton(ps.mouseBtnId))
            {
                ps.enabled = true;
                DisableTools();
            }
            else
            {
                if (running)
                {
                    painter.Painting();
                }
            }
        }

        public void OnMouseUp()
        {
            if (running)
            {
                // A final Painting call records the release position before the stroke ends.
                painter.Painting();
                painter.StopPainting();
            }
        }

        public void EnableTools()
        {
            // Painting stays off while the layer accept button is visible, that is, while a layer
            // is waiting to be accepted.
            if (painter.layerAcceptBtn.activeSelf == false)
            {
                running = true;
                painter.CalcCorners();
            }
        }

        public void DisableTools()
        {
            // Also cancels any move in progress.
            running = false;
            painter.CancelCurrentMove();
        }
    }
}
