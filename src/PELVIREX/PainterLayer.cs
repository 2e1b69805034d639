/*
 * Creates a movable overlay layer by cloning a template object beside it. The clone can be dragged
 * by a shared PSR component or passed through to the painting sheet, and is later either committed
 * to the sheet or discarded. While a layer exists, painter.painterSheet.running is false, so
 * strokes stop. Done or Cancel sets it back to true and destroys the layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class PainterLayer : MonoBehaviour
    {
        /// <summary>
        /// psr is static, so every layer shares one PSR. The static id counter names clones "0",
        /// "1", and so on.
        /// </summary>
        public static PSR psr;
        public static int id = 0;
        List<Outline> outlines = new List<Outline>();
        Transform sheet;
        Transform element;
        public Painter painter;

        public PainterLayer Create(Painter painter)
        {
            // Clones this object as a template and gives the copy the same parent, position,
            // rotation and scale.
            GameObject go = Instantiate(gameObject);
            go.name = (id++).ToString();
            Transform copy = go.transform;
            copy.SetParent(transform.parent);
            copy.position = transform.position;
            copy.localEulerAngles = transform.localEulerAngles;
            copy.localScale = transform.localScale;

            painter.painterSheet.running = false;

            PainterLayer layer = go.GetComponent<PainterLayer>();
            layer.SetLayerParameters(painter);
      
            return layer;
        }

        public void SetLayerParameters(Painter painter)
        {
            this.painter = painter;
            // The painter's image transform is where Done reparents the layer.
            sheet = painter.img.transform;
            // The outlines are collected so Done and Cancel can remove them.
            foreach(Image img in GetComponentsInChildren<Image>())
            {
                Outline outline = img.GetComponent<Outline>();
                if(outline != null)
                {
                    outlines.Add(outline);
                }
            }

            // The shared PSR is created once, as a disabled object under the layer's parent, and
            // is driven with mouse button 0.
            if(psr == null)
            {
                GameObject go = new GameObject("PSR");
                go.transform.SetParent(transform.parent);
                psr = go.AddComponent<PSR>();
                psr.mouseBtnId = 0;
                psr.enabled = false;
            }
            AddEventTrigger();
        }

        public void AddEventTrigger()
        {
            UnityEngine.EventSystems.EventTrigger trigger = gameObject.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            UnityEngine.EventSystems.EventTrigger.Entry entry = new UnityEngine.EventSystems.EventTrigger.Entry();
            entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
            entry.callback.AddListener((eventData) =>
            {
                // Does nothing while the PSR or the sheet's ps is already active. Otherwise,
                // holding psr.mouseBtnId binds the PSR to this layer, while other presses are
                // passed to the sheet as an ordinary mouse down.
                if (!psr.enabled && !painter.painterSheet.ps.enabled)
                {
                    if (Input.GetMouseButton(psr.mouseBtnId))
                    {
                        psr.SetElement(transform, false);

                        // The sheet's trigger is disabled so that dragging the layer does not also
                        // paint.
                        painter.painterSheet.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
                        psr.enabled = true;
                    }
                    else
                    {
                        painter.painterSheet.OnMouseDown();
                    }
                }
            });
            // New UnityEvents replace the shared PSR's earlier ones, so only the most recently
            // set-up layer's start and stop handlers remain.
            psr.OnPSRStart = new UnityEngine.Events.UnityEvent();
            psr.OnPSRStart.AddListener(() =>
            {
                painter.painterSheet.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
                psr.enabled = true;
            });
            psr.OnPSRStop = new UnityEngine.Events.UnityEvent();
            psr.OnPSRStop.AddListener(() =>
            {
                psr.enabled = false;
                painter.painterSheet.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = true;
                // When a move ends, the layer becomes the last sibling and draws above the others.
                transform.SetAsLastSibling();
            });
            trigger.triggers.Add(entry);
        }

        public void Done()
        {
            outlines.ClearAndDestroy();
            // The outlines are destroyed before RenderCurrent is called, and then the layer is
            // reparented under the sheet's image before it is destroyed.
            painter.RenderCurrent();
            transform.SetParent(sheet);
            painter.painterSheet.running = true;
            Destroy(gameObject);
        }

        public void Cancel()
        {
            outlines.ClearAndDestroy();
            painter.painterSheet.running = true;
            Destroy(gameObject);
        }
    }
}
