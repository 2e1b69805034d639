// Stands in for the app's own class Lang (missing from the first commit): UI texts by key in the chosen
// language ("English", "Polish", ...), saved in PlayerPrefs "Lang", with listeners told of a switch.
// The per-language texts ("dictionary") and the older per-language values such as "langCode" and "_DataLangID"
// ("old dictionary") come from the language files; until those are loaded a key stands for itself.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Lang
{
    public enum CaseType { original, lowercase, Firstletter }

    static Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
    static Dictionary<string, Dictionary<string, string>> oldDictionary = new Dictionary<string, Dictionary<string, string>>();
    static List<UnityAction> listeners = new List<UnityAction>();
    static string current;

    public static string Get(string key, CaseType caseType = CaseType.original, string language = null)
    {
        return ApplyCase(Find(dictionary, key, language), caseType);
    }

    public static string GetFromOldDictionary(string key, CaseType caseType, string language = null)
    {
        return ApplyCase(Find(oldDictionary, key, language), caseType);
    }

    public static string GetCurrentLanguage()
    {
        if (current == null)
            current = PlayerPrefs.GetString("Lang", "English");
        return current;
    }

    public static void SetLanguage(string language)
    {
        current = language;
        PlayerPrefs.SetString("Lang", language);
        foreach (UnityAction l in listeners.ToArray())
            l();
    }

    public static void AddListener(UnityAction listener)
    {
        listeners.Add(listener);
    }

    public static List<string> GetAvailableLanguages()
    {
        return new List<string>(dictionary.Keys);
    }

    static string Find(Dictionary<string, Dictionary<string, string>> texts, string key, string language)
    {
        Dictionary<string, string> words;
        string value;
        if (texts.TryGetValue(language ?? GetCurrentLanguage(), out words) && words.TryGetValue(key, out value))
            return value;
        return key;
    }

    static string ApplyCase(string s, CaseType caseType)
    {
        if (string.IsNullOrEmpty(s))
            return s;
        switch (caseType)
        {
            case CaseType.lowercase:
                return s.ToLower();
            case CaseType.Firstletter:
                return char.ToUpper(s[0]) + s.Substring(1);
            default:
                return s;
        }
    }
}
