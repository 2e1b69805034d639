// Test helpers: each test runs the app from the start on a fresh data folder and a fresh backend stand-in.
using System;
using System.IO;
using System.Linq;
using PELVIREX;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class App
{
    /// <summary>A fresh, empty APP_DATA folder (the engine and the device stand-ins read it).</summary>
    public static string NewData()
    {
        var d = Path.Combine(Path.GetTempPath(), "pict-" + Guid.NewGuid().ToString("N"), "appdata");
        Directory.CreateDirectory(d);
        Environment.SetEnvironmentVariable("APP_DATA", d);
        Debug.exceptions.Clear();
        return d;
    }

    /// <summary>Starts the app as start/ does, on a new backend stand-in; prepare (if given) lays down files
    /// in APP_DATA before the start.</summary>
    public static void Start(bool demo, Action<string> prepare = null)
    {
        var d = NewData();
        if (prepare != null) prepare(d);
        Backend.BackendServer.Stop();
        Environment.SetEnvironmentVariable("APP_SERVER", null);
        Host.Start(demo);
    }

    /// <summary>Lays down a registered install's files in the data folder d: the settings file with the hidden
    /// "serial" (encrypted unless serialType says otherwise) and "name" (none when null), and PlayerPrefs USER_ID
    /// (none when null) with USER_FK, jan's friend key. The seed's users: 1 jan, 2 anna.</summary>
    public static void Registered(string d, string key = "PL-1234-5678-9ABC", string userId = "1", string name = "Jan",
        InputFieldObj.InputFieldType serialType = InputFieldObj.InputFieldType.Password)
    {
        Directory.CreateDirectory(Path.Combine(d, "Config"));
        File.WriteAllText(Path.Combine(d, "Config", "settings.json"), "{\"InputFields\":[" + new InputFieldObj("serial", key, serialType).GetJson()
            + (name == null ? "" : "," + new InputFieldObj("name", name, InputFieldObj.InputFieldType.Name).GetJson()) + "]}");
        if (userId != null) File.WriteAllText(Path.Combine(d, "PlayerPrefs.json"), "{\"USER_ID\":\"" + userId + "\",\"USER_FK\":\"JAN-1111-AAAA\"}");
    }

    /// <summary>Runs typed commands; returns what they print.</summary>
    public static string Do(params string[] commands)
    {
        return string.Join("\n", commands.Select(Host.Exec));
    }
}
