/*
 * The non-modal indicator of the data synchronisation (files downloaded of all), shown beside the
 * app rather than over it; it keeps the current line and writes it to the log.
 */
using UnityEngine;

public static class SynchLoaderCtrl
{
    /// <summary>The line shown, or null when the indicator is off.</summary>
    public static string text;

    public static void Stop()
    {
        text = null;
    }

    public static void Log(string message, int current, int all)
    {
        text = current < all ? message : null;
        Debug.Log(message);
    }
}
