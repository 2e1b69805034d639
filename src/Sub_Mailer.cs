/*
 * Stand-in for the app's Sub_Mailer (missing from src): the mail tab of View_Resources (on the
 * mailer object, beside its ChatController): received messages and contacts.
 */
using UnityEngine;

public class Sub_Mailer : MonoBehaviour
{
    public ChatController chat;

    public void GetReceived(bool arg1, string from)
    {
        throw new System.NotImplementedException();
    }

    public void RaiseNewReceived()
    {
        throw new System.NotImplementedException();
    }
}
