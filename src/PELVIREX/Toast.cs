// Stands in for the app's own dialog PELVIREX.UI.Dialogs.Toast (missing from the first commit): a short notice
// (notifications). The dialog's UI is filled in by a later issue.
namespace PELVIREX.UI.Dialogs
{
    public class Toast
    {
        public static void Create(string text, bool arg2)
        {
            throw new System.NotImplementedException();
        }
    }
}
