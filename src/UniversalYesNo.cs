/*
 * Resource entry with accept and decline buttons: Initialize stores both callbacks and runs the
 * string-based Init with no click callback, so only Accept and Decline act, each skipping a null
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using PELVIREX;

public class UniversalYesNo : UniversalResource
{
    public void Initialize(string title, string size, VoidMethod acceptMethod, VoidMethod declineMethod, Sprite s = null)
    {
        this.acceptMethod = acceptMethod;
        this.declineMethod = declineMethod;
        Init(title, size, null, s);
    }

    private VoidMethod acceptMethod;
    private VoidMethod declineMethod;

    public void Accept()
    {
        if(acceptMethod!=null)
        {
            acceptMethod();
        }
    }

    public void Decline()
    {
        if (declineMethod != null)
        {
            declineMethod();
        }
    }
}
