/*
 * Draws a live rectangle preview spanning two points. The edge thickness is set from the brush
 * size when the preview turns on, and the rectangle is resized on every Set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class PainterRect : PainterShape
    {
        public RectTransform rect;
        public RectTransform lineR;
        public RectTransform lineL;
        public RectTransform lineU;
        public RectTransform lineB;
        public RectTransform lineRO;
        public RectTransform lineLO;

        public override void Set(Vector2 start, Vector2 end)
        {
            // The rectangle is centred on the midpoint of the two corners.
            rect.position = (start + end)/2;

            Vector2 rectSize = new Vector2(Mathf.Abs(start.x - end.x), Mathf.Abs(start.y - end.y));

            // The minimum size matches the brush thickness, so a near-zero drag still shows a
            // visible box. For example, start (10,10), end (12,40), radius 0 and ScaleFactor 4
            // give (4,30) before the scale division.
            float size;
            if (painter.ToolRadius == 0)
            {
                size = painter.ScaleFactor;
            }
            else
            {
                size = painter.ToolRadius * 2 * painter.ScaleFactor+1;
            }
            if (rectSize.x < size)
            {
                rectSize.x = size;
            }
            if (rectSize.y < size)
            {
                rectSize.y = size;
            }
            // Like the line, the size is divided by the canvas scale factor and the sheet's x
            // scale.
            rect.sizeDelta = rectSize / painter.canvas.scaleFactor / sheetScaleTrans.localScale.x;
        }

        public void On(Color color)
        {
            // On() saves the canvas pixelPerfect value before it is turned off here, so Off can
            // restore it.
            On();
            painter.canvas.pixelPerfect = false;
            float size;
            if (painter.ToolRadius == 0)
            {
                size = painter.ScaleFactor;
            }
            else
            {
                size = painter.ToolRadius * 2 * painter.ScaleFactor+1;
            }
            // Vertical edges get the thickness as their width and horizontal edges as their
            // height. The other dimension is left at 0.
            lineR.sizeDelta = new Vector2(size, 0);
            lineRO.sizeDelta = new Vector2(size, 0);
            lineL.sizeDelta = new Vector2(size,0);
            lineLO.sizeDelta = new Vector2(size,0);
            lineU.sizeDelta = new Vector2(0, size);
            lineB.sizeDelta = new Vector2(0, size);
            lineR.GetComponent<Image>().color = color;
            lineRO.GetComponent<Image>().color = color;
            lineL.GetComponent<Image>().color = color;
            lineLO.GetComponent<Image>().color = color;
            lineU.GetComponent<Image>().color = color;
            lineB.GetComponent<Image>().color = color;

            // The rectangle starts empty until the first Set.
            rect.sizeDelta = Vector2.zero;
        }
    }
}
