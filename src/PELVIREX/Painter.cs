/*
 * The painter: opens a picture from the gallery and paints on it with the brush, the eraser, a line
 * or a rectangle, places pictures from the gallery on it as layers, and keeps the undo and redo
 * history behind the prev and next buttons.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    /// <summary>
    /// Opens a gallery picture into tex, shows it in img sized to the panel, and paints on its
    /// pixels. CalcCorners turns img's placement into corner and pxScale, which ToTex uses to map
    /// screen positions to texture pixels, so Adjust must run after any change of img's size and
    /// before painting. Painting runs on each call while drawing and StopPainting ends the stroke;
    /// brush and eraser write into tex at once, while line and rect show a preview and write only
    /// on stop. Each finished change, including a rendered layer, is handed to events through
    /// AddEvent, behind Undo and Redo.
    /// </summary>
    public class Painter : MonoBehaviour
    {
        public enum Tool { Brush, Eraser, Line, Rect }

        public static Painter self;
        public Button next;
        public Button prev;
        public Canvas canvas;
        public Image img;
        public PainterSheet painterSheet;
        public GameObject layerAcceptBtn;
        public GameObject panel;
        public PainterLine line;
        public PainterRect rect;
        public PainterLayer layer;
        public Color color = Color.black;
        public Color eraserColor = Color.white;
        public Tool tool;
        public Texture2D tex;
        public PainterEvents events = new PainterEvents();

        /// <summary>
        /// Radius in texture pixels of each stamp Stroke draws; 0 sets a single pixel.
        /// </summary>
        int toolRadius = 1;
        /// <summary>
        /// scaleFactor is img's local units per texture pixel; pxScale also takes in the scale of
        /// img and all its parents, giving the world units per texture pixel that ToTex compares
        /// with mouse positions.
        /// </summary>
        float scaleFactor = 1, pxScale = 1;
        Vector2 corner, startPos, lastPos;
        bool painting;
        PainterLayer current;

        public int ToolRadius { get { return toolRadius; } }
        public float ScaleFactor { get { return scaleFactor; } }

        void Awake()
        {
            self = this;
        }

        public void Open()
        {
            Native.LoadImage.FromGallery(Open);
        }

        /// <summary>
        /// A null picture leaves the painter as it was. The history is cleared and restarted from
        /// the new texture before it is shown.
        /// </summary>
        void Open(Texture2D picture)
        {
            if (picture == null) return;
            tex = picture;
            panel.SetActive(true);
            events.Clear();
            events.Set(tex, this);
            Adjust();
            painterSheet.running = true;
        }

        /// <summary>
        /// An unfinished shape of the old tool is dropped first so it is not committed under the
        /// new one; t follows the enum order, e.g. 2 is Line.
        /// </summary>
        public void SetTool(int t)
        {
            CancelCurrentMove();
            tool = (Tool)t;
        }

        public void ChangeSize(int size)
        {
            toolRadius = size;
        }

        public void Undo()
        {
            events.Undo();
        }

        public void Redo()
        {
            events.Redo();
        }

        public void Adjust()
        {
            img.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            Rect area = ((RectTransform)panel.transform).rect;
            ((RectTransform)img.transform).sizeDelta = UICalc.MatchAspectUpTo(tex.width, tex.height, area.width, area.height);
            CalcCorners();
        }

        /// <summary>
        /// Multiplies localScale.x from t up to the root, e.g. 0.5 under a parent of 2 gives 1; the
        /// y axis is not read.
        /// </summary>
        static float WorldScale(Transform t)
        {
            float s = 1;
            for (; t != null; t = t.parent) s *= t.localScale.x;
            return s;
        }

        public void CalcCorners()
        {
            RectTransform rt = (RectTransform)img.transform;
            scaleFactor = rt.rect.width / tex.width;
            pxScale = scaleFactor * WorldScale(rt);
            // rect.position is the lower-left corner relative to the pivot, so this is the world
            // position of img's lower-left corner; a centre pivot on a 400-wide rect at scale 1
            // puts corner.x 200 left of the pivot.
            corner = (Vector2)rt.position + rt.rect.position * WorldScale(rt);
        }

        Vector2 ToTex(Vector2 screen)
        {
            // E.g. an 800-pixel texture in a 400-unit img at scale 1 gives pxScale 0.5, so a point
            // 100 units right of corner is texture x 200.
            return (screen - corner) / pxScale;
        }

        public void Painting()
        {
            Vector2 m = Input.mousePosition;
            // The first call after a stop fixes startPos; a brush stroke then starts with a single
            // stamp, since lastPos equals m.
            if (!painting)
            {
                painting = true;
                startPos = lastPos = m;
                if (tool == Tool.Line) line.On(color, m);
                else if (tool == Tool.Rect) rect.On(color);
            }
            if (tool == Tool.Line) line.SetWithScreenPos(startPos, m);
            else if (tool == Tool.Rect) rect.SetWithScreenPos(startPos, m);
            else
            {
                // The eraser paints eraserColor rather than clearing alpha; Apply uploads the
                // changed pixels so they show at once.
                Stroke(ToTex(lastPos), ToTex(m), tool == Tool.Brush ? color : eraserColor);
                tex.Apply();
            }
            lastPos = m;
        }

        public void StopPainting()
        {
            if (!painting) return;
            painting = false;
            // Brush and eraser pixels are already in tex, so only line and rect still draw here,
            // between texture-space endpoints.
            Vector2 a = ToTex(startPos), b = ToTex(lastPos);
            if (tool == Tool.Line)
            {
                line.Off();
                Stroke(a, b, color);
            }
            else if (tool == Tool.Rect)
            {
                rect.Off();
                // The other two corners: a (10,10) and b (50,30) give c (50,10) and d (10,30), and
                // the four strokes close the outline.
                Vector2 c = new Vector2(b.x, a.y), d = new Vector2(a.x, b.y);
                Stroke(a, c, color); Stroke(c, b, color); Stroke(b, d, color); Stroke(d, a, color);
            }
            tex.Apply();
            // AddEvent is called once per finished stroke or shape.
            events.AddEvent();
        }

        public void CancelCurrentMove()
        {
            if (!painting) return;
            painting = false;
            if (tool == Tool.Line) line.Off();
            else if (tool == Tool.Rect) rect.Off();
            // No AddEvent is made for a cancelled stroke.
            events.ResetCurrent();
        }

        void Stroke(Vector2 a, Vector2 b, Color c)
        {
            // n is the length rounded up, so stamps lie at most one texture pixel apart; (0,0) to
            // (3,4) gives n 5 and six stamps. With n 0 it stamps once at a without dividing by
            // zero.
            int n = Mathf.CeilToInt((b - a).magnitude);
            for (int i = 0; i <= n; i++)
            {
                Vector2 p = n == 0 ? a : a + (b - a) * ((float)i / n);
                int px = Mathf.FloorToInt(p.x), py = Mathf.FloorToInt(p.y), r = toolRadius;
                for (int y = -r; y <= r; y++)
                    for (int x = -r; x <= r; x++)
                        if (x * x + y * y <= r * r) tex.SetPixel(px + x, py + y, c);
            }
        }

        public void AddLayer()
        {
            Native.LoadImage.FromGallery(AddLayer);
        }

        void AddLayer(Texture2D t)
        {
            if (t == null) return;
            current = layer.Create(this);
            current.gameObject.SetActive(true);
            current.GetComponent<Image>().CreateSprite(t);
            // The layer is fitted within half of img's size, and current keeps it until
            // AcceptLayer or CancelLayer.
            Rect r = ((RectTransform)img.transform).rect;
            ((RectTransform)current.transform).sizeDelta = UICalc.MatchAspectUpTo(t.width, t.height, r.width / 2, r.height / 2);
            layerAcceptBtn.SetActive(true);
        }

        public void AcceptLayer()
        {
            current.Done();
        }

        public void CancelLayer()
        {
            current.Cancel();
            layerAcceptBtn.SetActive(false);
        }

        public void RenderCurrent()
        {
            RectTransform rt = (RectTransform)current.transform;
            Texture2D src = current.GetComponent<Image>().sprite.texture;
            // size is the layer's world size and c its world position, which the sampling below
            // takes as the layer's centre.
            Vector2 size = rt.rect.size * WorldScale(rt), c = rt.position;
            double a = rt.localEulerAngles.z * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            for (int y = 0; y < tex.height; y++)
                for (int x = 0; x < tex.width; x++)
                {
                    // World position of the centre of texture pixel (x,y), relative to the layer.
                    Vector2 d = corner + new Vector2(x + 0.5f, y + 0.5f) * pxScale - c;
                    // Rotating by minus the layer's z angle and dividing by size gives u and v in
                    // [0,1) inside the layer; pixels outside it are skipped.
                    float u = (d.x * cos + d.y * sin) / size.x + 0.5f, v = (d.y * cos - d.x * sin) / size.y + 0.5f;
                    if (u < 0 || v < 0 || u >= 1 || v >= 1) continue;
                    Color s = src.GetPixel((int)(u * src.width), (int)(v * src.height)), o = tex.GetPixel(x, y);
                    // The nearest layer pixel is blended by its alpha onto an opaque result, e.g.
                    // s.a 0.5, s.r 0 and o.r 1 give 0.5.
                    tex.SetPixel(x, y, new Color(o.r + (s.r - o.r) * s.a, o.g + (s.g - o.g) * s.a, o.b + (s.b - o.b) * s.a, 1));
                }
            tex.Apply();
            events.AddEvent();
            layerAcceptBtn.SetActive(false);
        }
    }
}
