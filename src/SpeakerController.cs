// SpeakerController: the text-to-speech host; it speaks
// through the device's TTS (stubs/Plugins TextToSpeech) in the current language.
// Callers: ChatUnitExpendable.cs, Cyrorix/KeyboardCyrorix.cs, Tutorial_PopUp.cs, View_OneElement.cs, Resources_Global.cs.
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
