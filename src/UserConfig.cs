/*
 * Who the user is, the content server's base address and the user's local file places.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class UserConfig
{
    public static int USER_ID;
    public static string USER_NAME;
    public static string USER_LOGIN;
    public static string USER_FRIEND_KEY;
    /// <summary>
    /// Base address for api calls and server file urls (ends with "/").
    /// </summary>
    public static string serverURL = "http://server.example/app/";

    /// <summary>
    /// Folder of avatar images "&lt;user id&gt;.png" (ends with a separator).
    /// </summary>
    public static string avatarPath
    {
        get { return Path.Combine(Application.persistentDataPath, "Avatars") + "/"; }
    }

    /// <summary>
    /// File with the messages already received.
    /// </summary>
    public static string receivedMessagesPath
    {
        get { return Path.Combine(Application.persistentDataPath, "receivedMessages"); }
    }

    public static string GetMyDeviceID()
    {
        return string.Format("Model: {0}; Name: {1}; System: {2}", SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.operatingSystem);
    }

    /// <summary>
    /// The user's preferences for the pictograms, persistentDataPath/UserConfig:
    /// {"Suggestions":[{"pictogramID":n,"suggestion":n}], "Hidden":[ids]} (optional).
    /// </summary>
    static JSONObject Preferences(string field)
    {
        JSONObject json = new JSONObject(PELVIREX.IO.ReadFromFile(Path.Combine(Application.persistentDataPath, "UserConfig")));
        return json[field] != null && json[field].list != null ? json[field] : new JSONObject("[]");
    }

    /// <summary>
    /// Adds the user's own suggestions to the loaded pictograms.
    /// </summary>
    public static void LoadSuggestions()
    {
        Pictogram p;
        foreach (JSONObject o in Preferences("Suggestions").list)
            if (Data.pictograms.TryGetValue((int)o["pictogramID"].n, out p))
                p.Suggestions[(int)o["suggestion"].n] = 1;
    }

    /// <summary>
    /// Hides the pictograms the user hid.
    /// </summary>
    public static void LoadVisibles()
    {
        Pictogram p;
        foreach (JSONObject o in Preferences("Hidden").list)
            if (Data.pictograms.TryGetValue((int)o.n, out p))
                p.visible = false;
    }

    /// <summary>
    /// The user's communication tables, read from persistentDataPath/CommunicationTables (a JSON array of
    /// CommandView JSON); none when the file is missing.
    /// </summary>
    public static List<CommandView> GetCommunicationTables()
    {
        List<CommandView> list = new List<CommandView>();
        string path = Path.Combine(Application.persistentDataPath, "CommunicationTables");
        if (File.Exists(path))
        {
            JSONObject json = new JSONObject(File.ReadAllText(path));
            if (json.list != null)
                foreach (JSONObject o in json.list)
                    list.Add(new CommandView(o));
        }
        return list;
    }
}
