// Stands in for the app's own component PELVIREX.Painter (missing from the first commit): the drawing tool's state
// (tool radius, scale, sheet, undo/redo buttons). The painting bodies are filled in by a later issue.
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX
{
    public class Painter : MonoBehaviour
    {
        public static Painter self;
        public Button next;
        public Button prev;
        public Canvas canvas;
        public Image img;
        public PainterSheet painterSheet;
        public GameObject layerAcceptBtn;
        public int ToolRadius;
        public float ScaleFactor;

        void Awake()
        {
            self = this;
        }

        public void ChangeSize(int size)
        {
            ToolRadius = size;
        }

        public void Adjust()
        {
            throw new System.NotImplementedException();
        }

        public void RenderCurrent()
        {
            throw new System.NotImplementedException();
        }

        public void Painting()
        {
            throw new System.NotImplementedException();
        }

        public void StopPainting()
        {
            throw new System.NotImplementedException();
        }

        public void CalcCorners()
        {
            throw new System.NotImplementedException();
        }

        public void CancelCurrentMove()
        {
            throw new System.NotImplementedException();
        }
    }
}
