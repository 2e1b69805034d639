// Stands in for the app's own dialog PELVIREX.UI.Dialogs.FastInfo (missing from the first commit): a coloured notice shown
// for some seconds, running onClick when clicked. The dialog's UI is filled in by a later issue.
using UnityEngine;

namespace PELVIREX.UI.Dialogs
{
    public class FastInfo
    {
        public static void Create(string text, Color color, float seconds, VoidMethod onClick = null)
        {
            throw new System.NotImplementedException();
        }
    }
}
