// Stands in for the app's own TextTranslationModule (missing from the first commit): translates the app's Polish
// UI texts into a language. No translation table ships yet, so every text comes back in Polish.
// Callers: many views (GetWord), Resources_Mine.cs (GetWordInLanguage), View_Login.cs (ChangeLanguage).
public static class TextTranslationModule
{
    public static string GetWord(string word)
    {
        return GetWordInLanguage(word, Lang.GetCurrentLanguage());
    }

    public static string GetWordInLanguage(string word, string language)
    {
        return word;
    }

    /// <summary>Re-translates the live texts after a language change (nothing to do without a table).</summary>
    public static void ChangeLanguage()
    {
    }
}
