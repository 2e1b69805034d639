/*
 * One communication table, a named list of commands, kept as {"name", "commands"} JSON.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class CommandView
{
    public string name;
    public List<CommandPictogram> commands = new List<CommandPictogram>();

    /// <summary>
    /// Fields missing from the JSON leave name null and the list empty; each command is read by
    /// JsonUtility from its own JSON text, so members absent there keep their defaults.
    /// </summary>
    public CommandView(JSONObject json)
    {
        if (json["name"] != null) name = json["name"].str;
        if (json["commands"] != null && json["commands"].list != null)
            foreach (JSONObject c in json["commands"].list)
                commands.Add(JsonUtility.FromJson<CommandPictogram>(c.ToString()));
    }

    /// <summary>
    /// The reverse of the constructor, so a table written here reads back the same; each command
    /// goes through JsonUtility, and audioPath is kept exactly as stored.
    /// </summary>
    public JSONObject GetJson()
    {
        JSONObject json = new JSONObject();
        json.AddField("name", name);
        JSONObject list = new JSONObject();
        foreach (CommandPictogram c in commands)
            list.Add(new JSONObject(JsonUtility.ToJson(c)));
        json.AddField("commands", list);
        return json;
    }

    /// <summary>Bytes of the table's JSON plus its recorded audio files.</summary>
    public long GetSize()
    {
        long size = Encoding.UTF8.GetByteCount(GetJson().ToString());
        // Commands without audio, or whose audio file no longer exists, add nothing to the size.
        foreach (CommandPictogram c in commands)
            if (!string.IsNullOrEmpty(c.audioPath) && File.Exists(c.audioPath))
                size += new FileInfo(c.audioPath).Length;
        return size;
    }
}
