/*
 * Renders its canvas, or a duplicate of a RectTransform placed there, through its camera into a
 * Texture2D at the end of the frame, one canvas unit a pixel.
 */
using System.Collections;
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

        /// <summary>Renders the whole canvas (the other side follows the screen's aspect) and hands back the crop rectangle of it.</summary>
        public void Render(Dimension dimension, int pixels, UnityAction<Texture2D> callback, Rect rect)
        {
            float aspect = Screen.width / (float)Screen.height;
            int w = dimension == Dimension.Height ? Mathf.RoundToInt(pixels * aspect) : pixels;
            int h = dimension == Dimension.Height ? pixels : Mathf.RoundToInt(pixels / aspect);
            StartCoroutine(RenderCo(w, h, rect, callback, null, false));
        }

        /// <summary>Renders a duplicate of target (option: what to do to one of its children first) at target's aspect;
        /// destroyAfter destroys this renderer afterwards.</summary>
        public void Render(Dimension dimension, int pixels, UnityAction<Texture2D> callback, RectTransform target, bool destroyAfter, Content content, RenderCanvasOption option)
        {
            GameObject copy = Instantiate(target.gameObject, canvasTransform, false);
            if (option != null)
                foreach (Transform t in copy.GetComponentsInChildren<Transform>(true))
                    if (t.name == option.name && option.option == RenderCanvasOption.Option.destroyGameObject)
                        Destroy(t.gameObject);
            Rect r = target.rect;
            int w = dimension == Dimension.Height ? Mathf.RoundToInt(pixels * r.width / r.height) : pixels;
            int h = dimension == Dimension.Height ? pixels : Mathf.RoundToInt(pixels * r.height / r.width);
            StartCoroutine(RenderCo(w, h, new Rect(0, 0, w, h), callback, copy, destroyAfter));
        }

        IEnumerator RenderCo(int w, int h, Rect crop, UnityAction<Texture2D> callback, GameObject copy, bool destroyAfter)
        {
            yield return new WaitForEndOfFrame();
            RenderTexture rt = new RenderTexture(w, h, 24);
            cam.targetTexture = rt;
            cam.Render();
            RenderTexture.active = rt;
            Texture2D texture = new Texture2D((int)crop.width, (int)crop.height, TextureFormat.RGB24, false);
            texture.ReadPixels(crop, 0, 0);
            texture.Apply();
            RenderTexture.active = null;
            cam.targetTexture = null;
            rt.Release();
            if (copy != null)
                Destroy(copy);
            if (destroyAfter)
                Destroy(gameObject);
            callback(texture);
        }
    }
}
