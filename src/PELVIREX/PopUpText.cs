// Stands in for the app's own dialog PELVIREX.UI.Dialogs.PopUpText (missing from the first commit): a text prompt
// (title, placeholder, initial text, length limits, content type) with cancel and accept callbacks.
// The dialog's UI is filled in by a later issue.
using UnityEngine.UI;

namespace PELVIREX.UI.Dialogs
{
    public class PopUpText
    {
        public static void Create(string title, string placeholder, VoidMethod onCancel, StringMethod onAccept, string initialText = "", int arg6 = 0, int arg7 = 0, InputField.ContentType contentType = InputField.ContentType.Standard)
        {
            throw new System.NotImplementedException();
        }
    }
}
