/*
 * Stand-in for the app's AuthorizedEntry (missing from src): the carer's gate; it runs action once
 * access is granted.
 */
using UnityEngine.Events;

public static class AuthorizedEntry
{
    public static void Knock(UnityAction action)
    {
        throw new System.NotImplementedException();
    }
}
