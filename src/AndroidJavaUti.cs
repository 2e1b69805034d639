/*
 * AndroidJavaUti: Android facts read through the JNI
 * bridge.
 */
using UnityEngine;

public static class AndroidJavaUti
{
    public static int GetSDKInt()
    {
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
        {
            return version.GetStatic<int>("SDK_INT");
        }
    }
}
