// Stands in for the app's own VirtualMouse (missing from the first commit): the pointer of switch access (one-button
// scanning), its dwell time and position. Switch access is off: nothing in the app turns it on.
// Callers: PELVIREX/GCScrollHelper.cs, MyKeyboard.cs.
using UnityEngine;

public static class VirtualMouse
{
    /// <summary>Seconds a pointer must dwell to select.</summary>
    public static float SelectTime = 2f;
    public static Vector3 VirtualPosition;

    static bool switchMode;

    public static bool IfSwitch()
    {
        return switchMode;
    }
}
