// Stands in for the app's own dialog PELVIREX.UI.Dialogs.Information (missing from the first commit): a message with a
// title and an OK button that runs onClose. The dialog's UI is filled in by a later issue.
namespace PELVIREX.UI.Dialogs
{
    public class Information
    {
        public enum InfoType { Info, Warning, Error }

        public static void Create(string title, string message, VoidMethod onClose = null, InfoType type = InfoType.Info)
        {
            throw new System.NotImplementedException();
        }
    }
}
