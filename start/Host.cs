// The host program's part: starts the backend stand-in (unless APP_SERVER is set), loads the first scene,
// runs frames and carries out typed commands as a user's input would reach the app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Starts the app: the demo flag, the backend, the Preload scene, then frames until the start's
    /// loading bar is done (the menu, the registration or a question shows).</summary>
    public static void Start(bool demo)
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("APP_SERVER")))
            Environment.SetEnvironmentVariable("APP_SERVER",
                Backend.BackendServer.Start(Path.Combine(Application.persistentDataPath, "..", Path.GetFileName(Application.persistentDataPath) + "_server")).TrimEnd('/'));
        Engine.Reset();
        Scenes.demo = demo;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadNow("Preload");
        Engine.RunFrames(30);
        Engine.RunUntil(() => !LoadBar.IsActive(), 900);
        Engine.RunFrames(60);
    }

    /// <summary>Carries out one typed command; returns what it prints.</summary>
    public static string Exec(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 3);
        switch (parts[0])
        {
            case "": return "";
            case "frames": Engine.RunFrames(int.Parse(parts[1])); return "";
            case "wait": Engine.RunFrames((int)Math.Ceiling(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) / Time.deltaTime)); return "";
            case "show": return Show();
            case "key": return PressKey(parts[1]);
            case "click": { var r = AsEngine(() => Click(line.Trim().Substring(6).Trim())); Engine.RunFrames(30); return r; }
            case "type": { var r = AsEngine(() => Type(parts[1], parts.Length > 2 ? parts[2] : "")); Engine.RunFrames(30); return r; }
            case "hold": case "drag": { var r = AsEngine(() => Press(parts[0] == "hold", parts[1], parts.Length > 2 ? parts[2] : "1")); Engine.RunFrames(30); return r; }
            default: return "unknown command: " + parts[0];
        }
    }

    /// <summary>Holds a key (a KeyCode name, e.g. RightArrow) down for one frame.</summary>
    static string PressKey(string name)
    {
        KeyCode key;
        if (!Enum.TryParse(name, out key)) return "no key " + name;
        Input.SetKey(key, true);
        Engine.RunFrame();
        Input.SetKey(key, false);
        Engine.RunFrames(29);
        return "";
    }

    /// <summary>Runs an input's handlers as the engine does: an exception is logged (Debug.exceptions), not thrown.</summary>
    static string AsEngine(Func<string> input)
    {
        try { return input(); }
        catch (Exception e)
        {
            if (e is TargetInvocationException) e = e.InnerException;
            Debug.LogException(e);
            return "exception: " + e.Message;
        }
    }

    /// <summary>A scene object by path ("Canvas/View_Menu/exitBtn"), or by name where the path has no slash;
    /// active objects first, then the one drawn on top (a dialog opened later lies above an earlier one).</summary>
    public static GameObject Find(string path)
    {
        var all = Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Where(OnScene).ToList();
        Func<GameObject, bool> match = g => path.Contains("/") ? PathOf(g).EndsWith(path) : g.name == path;
        return all.Where(match).OrderBy(g => g.activeInHierarchy ? 0 : 1).ThenByDescending(Layer).FirstOrDefault();
    }

    /// <summary>The sibling index of g's ancestor right under its root (the canvas): later ones are drawn on top.</summary>
    static int Layer(GameObject g)
    {
        var t = g.transform;
        while (t.parent != null && t.parent.parent != null) t = t.parent;
        return t.GetSiblingIndex();
    }

    /// <summary>Whether g is in the loaded scene (a prefab asset is not): what a pointer can reach.</summary>
    public static bool OnScene(GameObject g)
    {
        return Array.IndexOf(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(), g.transform.root.gameObject) >= 0;
    }

    public static string PathOf(GameObject g)
    {
        var s = g.name;
        for (var t = g.transform.parent; t != null; t = t.parent) s = t.name + "/" + s;
        return s;
    }

    /// <summary>Clicks a button (only when active and interactable, as a pointer would), or sends a pointer click.</summary>
    public static string Click(string target)
    {
        var go = Nth(target);
        if (go == null || !go.activeInHierarchy) return "not on screen: " + target;
        var b = go.GetComponent<Button>();
        if (b != null) return b.Press() ? "" : "not interactable: " + target;
        return PointerInput.Click(go) != null ? "" : "nothing to click: " + target;
    }

    /// <summary>hold: pointer down on path for arg seconds, then up; drag: down on path, enter the object at arg,
    /// up.</summary>
    static string Press(bool hold, string path, string arg)
    {
        var go = Nth(path);
        if (go == null || !go.activeInHierarchy) return "not on screen: " + path;
        var to = hold ? go : Nth(arg);
        PointerInput.Down(go);
        var ok = to != null && to.activeInHierarchy;
        if (ok) { if (hold) Exec("wait " + arg); else PointerInput.Enter(to); }
        PointerInput.Up(go);
        return ok ? "" : "not on screen: " + arg;
    }

    /// <summary>Find, where "path#n[/child]" names the n-th of the found object's same-named siblings (one tile
    /// of a grid, one row of a list), or that one's child.</summary>
    static GameObject Nth(string path)
    {
        var i = path.LastIndexOf('#');
        var go = Find(i < 0 ? path : path.Substring(0, i));
        if (i < 0 || go == null) return go;
        var rest = path.Substring(i + 1).Split(new[] { '/' }, 2);
        var t = go.transform.parent.Cast<Transform>().Where(c => c.name == go.name).ElementAtOrDefault(int.Parse(rest[0]));
        if (t != null && rest.Length > 1) t = t.Find(rest[1]);
        return t == null ? null : t.gameObject;
    }

    public static string Type(string path, string text)
    {
        var go = Find(path);
        var f = go != null && go.activeInHierarchy ? go.GetComponent<InputField>() : null;
        var slider = go != null && go.activeInHierarchy ? go.GetComponent<Slider>() : null;
        if (slider != null) { slider.value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture); return ""; }
        if (f == null) return "no input field on screen: " + path;
        f.ActivateInputField();
        f.text = text;
        f.DeactivateInputField();
        return "";
    }

    /// <summary>What is on screen: the active views, the open dialogs (oldest first), the texts of active Text and
    /// InputField components, and the buttons that a click reaches.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        var views = Resources.FindObjectsOfTypeAll(typeof(View)).Cast<View>().Where(v => v.gameObject.activeInHierarchy);
        sb.AppendLine("views: " + string.Join(", ", views.Select(v => v.GetType().Name)));
        var dialogs = Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
            .Where(c => c.gameObject.activeInHierarchy && OnScene(c.gameObject) && (c.GetType().Namespace == "PELVIREX.UI.Dialogs" || c is PELVIREX.UI.ListController));
        sb.AppendLine("dialogs: " + string.Join(", ", dialogs.Select(d => d.GetType().Name)));
        foreach (var t in Resources.FindObjectsOfTypeAll(typeof(Text)).Cast<Text>())
            if (t.gameObject.activeInHierarchy && OnScene(t.gameObject) && !string.IsNullOrEmpty(t.text)) sb.AppendLine(PathOf(t.gameObject) + ": " + t.text);
        foreach (var f in Resources.FindObjectsOfTypeAll(typeof(InputField)).Cast<InputField>())
            if (f.gameObject.activeInHierarchy && OnScene(f.gameObject)) sb.AppendLine(PathOf(f.gameObject) + " [" + f.text + "]");
        foreach (var t in Resources.FindObjectsOfTypeAll(typeof(Toggle)).Cast<Toggle>())
            if (t.gameObject.activeInHierarchy && OnScene(t.gameObject)) sb.AppendLine(PathOf(t.gameObject) + " (toggle " + (t.isOn ? "on)" : "off)"));
        foreach (var b in Resources.FindObjectsOfTypeAll(typeof(Button)).Cast<Button>())
            if (b.gameObject.activeInHierarchy && OnScene(b.gameObject) && b.interactable) sb.AppendLine(PathOf(b.gameObject) + " (button)");
        return sb.ToString();
    }
}
