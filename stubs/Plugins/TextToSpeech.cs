// Stands in for the device's text-to-speech engine: it prints what it would say and keeps the last text.
using UnityEngine;

public static class TextToSpeech
{
    /// <summary>The last text spoken (for tests).</summary>
    public static string LastSpoken;

    public static void Speak(string text, string language)
    {
        LastSpoken = text;
        Debug.Log("TTS[" + language + "]: " + text);
    }
}
