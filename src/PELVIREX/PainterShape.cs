/*
 * Base for live shape previews. It turns a preview on and off around a drag and converts screen
 * positions before the subclass's Set.
 */
using UnityEngine;

namespace PELVIREX
{
    public class PainterShape : PainterLayer
    {
        public Transform sheetScaleTrans;

        bool wasPixelPerf;

        /// <summary>
        /// Both points are converted from screen to UI positions before the subclass's Set runs.
        /// </summary>
        public void SetWithScreenPos(Vector2 start, Vector2 end)
        {
            Set(UICalc.ScreenToUIposition(start, painter.canvas), UICalc.ScreenToUIposition(end, painter.canvas));
        }
        public virtual void Set(Vector2 start, Vector2 end)
        {

        }

        public void Off()
        {
            // Restores the pixelPerfect value recorded by On, so On must have run first.
            painter.canvas.pixelPerfect = wasPixelPerf;
            gameObject.SetActive(false);
        }
        public void On()
        {
            // Records the canvas state before a subclass changes it, and resets rotation and scale
            // left over from earlier use.
            wasPixelPerf = painter.canvas.pixelPerfect;
            transform.localEulerAngles = Vector3.zero;
            transform.localScale = Vector3.one;
            gameObject.SetActive(true);
        }
    }
}
