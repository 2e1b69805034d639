/*
 * Stand-in for the app's MailComposer (missing from src): the panel that writes a message to the
 * chat's current address.
 */
using UnityEngine;

public class MailComposer : MonoBehaviour
{
    public void EnableWrite(JSONObject address)
    {
        throw new System.NotImplementedException();
    }
}
