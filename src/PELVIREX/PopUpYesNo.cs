/*
 * The dialog PELVIREX.UI.Dialogs.PopUpYesNo: a question with "no" and "yes" buttons; either closes
 * the dialog and then runs its callback.
 */
using UnityEngine;

namespace PELVIREX.UI.Dialogs
{
    public class PopUpYesNo : MonoBehaviour
    {
        public static void Create(string question, VoidMethod onNo, VoidMethod onYes, int arg4 = 0)
        {
            PopUpYesNo p = Information.Open<PopUpYesNo>("PopUpYesNo");
            Information.Label(p.transform, "question", question);
            Information.AddButton(p.transform, "yes", "Tak", () => p.Answer(onYes));
            Information.AddButton(p.transform, "no", "Nie", () => p.Answer(onNo));
        }

        void Answer(VoidMethod callback)
        {
            Information.Close(gameObject);
            if (callback != null)
                callback();
        }
    }
}
