/*
 * The dialog PELVIREX.UI.Dialogs.Information: a message with a title and an OK button that runs
 * onClose. The helpers here (Open, Label, AddButton) build the parts of every dialog under the
 * scene's main canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PELVIREX.UI.Dialogs
{
    public class Information : MonoBehaviour
    {
        public enum InfoType { Info, Warning, Error }

        public InfoType type;
        VoidMethod onClose;

        public static void Create(string title, string message, VoidMethod onClose = null, InfoType type = InfoType.Info)
        {
            Information info = Open<Information>("Information");
            info.type = type;
            info.onClose = onClose;
            Label(info.transform, "title", title);
            Label(info.transform, "message", message);
            // The OK button runs the instance Close, which removes the dialog and then calls
            // onClose.
            AddButton(info.transform, "ok", "OK", info.Close);
        }

        public void Close()
        {
            // Destroy waits until the end of the frame, so onClose still runs after this call.
            Close(gameObject);
            if (onClose != null)
                onClose();
        }

        internal static T Open<T>(string name) where T : Component
        {
            // A RectTransform lets the object take part in the canvas UI layout.
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(StaticElements.Instance.mainCanvas.transform, false);
            // The last sibling draws over earlier children, so the newest dialog sits on top.
            go.transform.SetAsLastSibling();
            return go.AddComponent<T>();
        }

        internal static void Close(GameObject dialog)
        {
            // Hiding takes effect at once, while Destroy only removes the object at the end of the
            // frame.
            dialog.SetActive(false);
            Destroy(dialog);
        }

        internal static Text Label(Transform parent, string name, string text)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            Text t = go.AddComponent<Text>();
            t.text = text;
            return t;
        }

        internal static Button AddButton(Transform parent, string name, string label, UnityAction action)
        {
            // The button is built on a label with no text; its visible caption is a child Text
            // named "Text".
            Button b = Label(parent, name, null).gameObject.AddComponent<Button>();
            Label(b.transform, "Text", label);
            b.onClick.AddListener(action);
            return b;
        }
    }
}
