// Stands in for the app's own dialog PELVIREX.UI.Dialogs.PopUpYesNo (missing from the first commit): a question with
// "no" (2nd argument) and "yes" (3rd argument) callbacks. The dialog's UI is filled in by a later issue.
namespace PELVIREX.UI.Dialogs
{
    public class PopUpYesNo
    {
        public static void Create(string question, VoidMethod onNo, VoidMethod onYes, int arg4 = 0)
        {
            throw new System.NotImplementedException();
        }
    }
}
