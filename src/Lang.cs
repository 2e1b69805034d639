/*
 * The app's UI texts by key in the chosen language, kept in PlayerPrefs "Lang", with listeners told
 * of a switch; the texts come from Resources/Lang.json. A key missing in the language falls back to
 * English, then to itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Both text tables are read from the JSON file on the first lookup and kept for the app's life. A
/// lookup tries the given or current language, then English, then returns the key itself, and the
/// result is then recased. The chosen language is stored in PlayerPrefs, and SetLanguage calls the
/// registered listeners after storing it.
/// </summary>
public class Lang
{
    public enum CaseType { original, lowercase, Firstletter }

    public static readonly string[] Languages = { "Polish", "English", "German", "French", "Czech", "Portuguese", "Macedonian" };

    static Dictionary<string, Dictionary<string, string>> dictionary;
    static Dictionary<string, Dictionary<string, string>> oldDictionary;
    static List<UnityAction> listeners = new List<UnityAction>();

    public static string Get(string key, CaseType caseType = CaseType.original, string language = null)
    {
        Load();
        return ApplyCase(Find(dictionary, key, language), caseType);
    }

    public static string GetFromOldDictionary(string key, CaseType caseType, string language = null)
    {
        Load();
        return ApplyCase(Find(oldDictionary, key, language), caseType);
    }

    public static string GetCurrentLanguage()
    {
        string system = Application.systemLanguage.ToString();
        // A stored choice wins; otherwise the system language is used only when it is one of
        // Languages, else English.
        return PlayerPrefs.GetString("Lang", Array.IndexOf(Languages, system) >= 0 ? system : "English");
    }

    public static void SetLanguage(string language)
    {
        // Unknown names are ignored: nothing is stored and no listener runs.
        if (Array.IndexOf(Languages, language) < 0)
            return;
        PlayerPrefs.SetString("Lang", language);
        // Iterates a copy so listeners can be removed mid-loop; one whose target is a destroyed
        // Unity object is dropped instead of called.
        foreach (UnityAction l in listeners.ToArray())
        {
            if (l.Target is UnityEngine.Object && (UnityEngine.Object)l.Target == null)
                listeners.Remove(l);
            else
                l();
        }
    }

    public static void AddListener(UnityAction listener)
    {
        // Duplicates are not checked, so adding the same listener twice calls it twice per switch.
        listeners.Add(listener);
    }

    public static List<string> GetAvailableLanguages()
    {
        Load();
        // The languages in the file, which need not match Languages.
        return new List<string>(dictionary.Keys);
    }

    static void Load()
    {
        // Loaded once; later calls reuse both tables.
        if (dictionary != null)
            return;
        JSONObject json = new JSONObject(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Lang.json")));
        dictionary = Read(json["dictionary"]);
        oldDictionary = Read(json["oldDictionary"]);
    }

    static Dictionary<string, Dictionary<string, string>> Read(JSONObject json)
    {
        Dictionary<string, Dictionary<string, string>> all = new Dictionary<string, Dictionary<string, string>>();
        for (int i = 0; i < json.keys.Count; i++)
        {
            Dictionary<string, string> words = new Dictionary<string, string>();
            JSONObject lang = json.list[i];
            for (int j = 0; j < lang.keys.Count; j++)
                words[lang.keys[j]] = lang.list[j].str;
            // Keys and values pair by index; a repeated language name overwrites the earlier one.
            all[json.keys[i]] = words;
        }
        return all;
    }

    static string Find(Dictionary<string, Dictionary<string, string>> texts, string key, string language)
    {
        Dictionary<string, string> words;
        string value;
        if (texts.TryGetValue(language ?? GetCurrentLanguage(), out words) && words.TryGetValue(key, out value))
            return value;
        if (texts.TryGetValue("English", out words) && words.TryGetValue(key, out value))
            return value;
        // A key found in neither the current language nor English comes back unchanged, so a
        // missing text shows its key.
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
                // Only the first character is raised: "hello world" becomes "Hello world".
                return char.ToUpper(s[0]) + s.Substring(1);
            default:
                return s;
        }
    }
}
