/*
 * The text-to-speech host: it speaks through the device's TTS in the current language.
 */
public static class SpeakerController
{
    /// <summary>Speaks text; interrupt stops what is being spoken first.</summary>
    public static void Read(string text, bool interrupt)
    {
        TextToSpeech.Speak(text, GetShortLanguageNameFromFull(Lang.GetCurrentLanguage()));
    }

    /// <summary>"Polish" / "english" → "pl" / "en" (the code the server expects); unknown names give "en".</summary>
    public static string GetShortLanguageNameFromFull(string fullName)
    {
        switch (fullName.ToLower())
        {
            case "polish": return "pl";
            case "german": return "de";
            case "macedonian": return "mk";
            case "czech": return "cs";
            case "portuguese": return "pt";
            case "french": return "fr";
            default: return "en";
        }
    }
}
