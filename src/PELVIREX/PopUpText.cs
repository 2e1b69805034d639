/*
 * The dialog PELVIREX.UI.Dialogs.PopUpText: a text prompt whose "ok" hands the text to onAccept
 * when its length is within [minLength, maxLength] (0: no maximum), and whose "cancel" closes it
 * and runs onCancel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELVIREX.UI.Dialogs
{
    /// <summary>
    /// Builds a text dialog through Information: a title, an InputField made on the "input" label
    /// with its placeholder and text labels, and OK and cancel buttons. Both buttons close the
    /// dialog before running their callback.
    /// </summary>
    public class PopUpText : MonoBehaviour
    {
        public InputField input;

        public static void Create(string title, string placeholder, VoidMethod onCancel, StringMethod onAccept, string initialText = "", int minLength = 0, int maxLength = 0, InputField.ContentType contentType = InputField.ContentType.Standard)
        {
            PopUpText p = Information.Open<PopUpText>("PopUpText");
            Information.Label(p.transform, "title", title);
            p.input = Information.Label(p.transform, "input", null).gameObject.AddComponent<InputField>();
            p.input.placeholder = Information.Label(p.input.transform, "placeholder", placeholder);
            p.input.textComponent = Information.Label(p.input.transform, "text", null);
            p.input.contentType = contentType;
            // A null initialText starts the field empty.
            p.input.text = initialText ?? "";
            Information.AddButton(p.transform, "ok", "OK", () =>
            {
                string text = p.input.text;
                // Text outside the bounds keeps the dialog open with no message; with minLength 3
                // and maxLength 0, "ab" is refused and any longer text accepted.
                if (text.Length < minLength || (maxLength > 0 && text.Length > maxLength))
                    return;
                Information.Close(p.gameObject);
                onAccept(text);
            });
            Information.AddButton(p.transform, "cancel", "Anuluj", () =>
            {
                Information.Close(p.gameObject);
                // onCancel may be null.
                if (onCancel != null)
                    onCancel();
            });
        }
    }
}
