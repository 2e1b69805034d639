// Stands in for the app's own component PELVIREX.RenderCanvas (missing from the first commit): renders its canvas
// (or a duplicate of a RectTransform) through its camera into a Texture2D. The rendering is filled in by a later issue.
using UnityEngine;
using UnityEngine.Events;

namespace PELVIREX
{
    public class RenderCanvas : MonoBehaviour
    {
        public enum Dimension { Width, Height }
        public enum Content { Duplicate }

        public Transform canvasTransform;
        public Camera cam;

        public void Render(Dimension dimension, int pixels, UnityAction<Texture2D> callback, Rect rect)
        {
            throw new System.NotImplementedException();
        }

        public void Render(Dimension dimension, int pixels, UnityAction<Texture2D> callback, RectTransform target, bool arg5, Content content, RenderCanvasOption option)
        {
            throw new System.NotImplementedException();
        }
    }
}
