/*
 * Translates the app's Polish UI phrases into a language from Resources/Translations.json; a phrase
 * or language not in the file stays Polish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class TextTranslationModule
{
    /// <summary>
    /// Loaded once, on first use, by Words(), and kept for the rest of the run.
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> words;

    public static string GetWord(string word)
    {
        return GetWordInLanguage(word, Lang.GetCurrentLanguage());
    }

    public static string GetWordInLanguage(string word, string language)
    {
        Dictionary<string, string> translations;
        string translated;
        // A null word, an unknown phrase or a missing language returns the word unchanged.
        if (word != null && Words().TryGetValue(word, out translations) && translations.TryGetValue(language, out translated))
            return translated;
        return word;
    }

    /// <summary>Re-translates the live texts that show a known phrase (in any language) into the current language.</summary>
    public static void ChangeLanguage()
    {
        // Each Text takes the first phrase whose Polish key or any translation matches it exactly,
        // so a text shown in another language is still re-translated.
        foreach (Text t in Resources.FindObjectsOfTypeAll(typeof(Text)))
            foreach (KeyValuePair<string, Dictionary<string, string>> w in Words())
                if (t.text == w.Key || w.Value.ContainsValue(t.text))
                {
                    t.text = GetWord(w.Key);
                    break;
                }
    }

    static Dictionary<string, Dictionary<string, string>> Words()
    {
        if (words != null)
            return words;
        words = new Dictionary<string, Dictionary<string, string>>();
        JSONObject json = new JSONObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Translations.json")));
        // JSONObject keeps keys and list in step, so keys[i] names list[i]; for example,
        // {"Tak":{"english":"Yes"}} gives words["Tak"]["english"] = "Yes".
        for (int i = 0; i < json.keys.Count; i++)
        {
            Dictionary<string, string> translations = new Dictionary<string, string>();
            for (int j = 0; j < json.list[i].keys.Count; j++)
                translations[json.list[i].keys[j]] = json.list[i].list[j].str;
            words[json.keys[i]] = translations;
        }
        return words;
    }
}
