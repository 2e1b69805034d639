/*
 * Draws a live line preview between two points: one rotated bar sized by distance, with two end
 * nodes and a connecting part as thick as the current brush.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class PainterLine : PainterShape
    {
        public RectTransform node1;
        public RectTransform node2;
        public RectTransform inter;
        public RectTransform obj;

        public override void Set(Vector2 start, Vector2 end)
        {
            Vector2 delta = end - start;
            // Vector2.Angle is unsigned (0 to 180), so the sign comes from delta.y. For example,
            // delta (0, -10) gives an angle of 90 and a rotation of -90.
            if (delta.y > 0)
            {
                obj.localEulerAngles = new Vector3(0, 0, Vector2.Angle(delta, Vector2.right));
            }
            else
            {
                obj.localEulerAngles = new Vector3(0, 0, -Vector2.Angle(delta, Vector2.right));
            }

            // The length is converted into the sheet's local units by dividing by the canvas scale
            // factor and the sheet's x scale. The bar's own height stays at 20.
            obj.sizeDelta = new Vector2(delta.magnitude / painter.canvas.scaleFactor / sheetScaleTrans.localScale.x,
                20);


            float size;
            // Thickness is 2 * radius * ScaleFactor + 1. For example, radius 3 with ScaleFactor 1
            // gives 7. Radius 0 gives ScaleFactor alone.
            if (painter.ToolRadius == 0)
            {
                size = painter.ScaleFactor;
            }
            else
            {
                size = painter.ToolRadius * 2 * painter.ScaleFactor + 1;
            }


            Vector2 nodeSize = new Vector2(size, size);
            node1.sizeDelta = nodeSize;
            node2.sizeDelta = nodeSize;

            // The connecting part keeps its width and takes only the brush thickness as its
            // height.
            inter.sizeDelta = new Vector2(inter.sizeDelta.x, size);
        }

        public void On(Color color,Vector2 start)
        {
            On();
            // All parts start at zero size, so nothing shows until the first Set, and the bar is
            // anchored at the start point converted to UI coordinates.
            obj.sizeDelta = Vector2.zero;
            obj.position = UICalc.ScreenToUIposition(start, painter.canvas);
            node1.sizeDelta = Vector2.zero;
            node2.sizeDelta = Vector2.zero;
            inter.sizeDelta = Vector2.zero;
            node1.GetComponent<Image>().color = color;
            node2.GetComponent<Image>().color = color;
            inter.GetComponent<Image>().color = color;
        }
    }
}
