// The host program's part: starts the backend stand-in (unless APP_SERVER is set), loads the first scene,
// runs frames and carries out typed commands as a user's input would reach the app.
using System;
using System.Collections.Generic;
using System.Globalization;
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
            case "hold": { var r = AsEngine(() => Press(parts[1], parts.Length > 2 ? parts[2] : "1")); Engine.RunFrames(30); return r; }
            case "drag": { var r = AsEngine(() => Drag(parts[1], (parts.Length > 2 ? parts[2] : "").Split(' '))); Engine.RunFrames(30); return r; }
            case "wheel": return Wheel(parts[1], parts.Length > 2 ? parts[2] : "1");
            case "swipe": return Swipe(parts[1], parts.Length > 2 ? parts[2] : "0.5");
            case "scroll": { var r = AsEngine(() => Scroll(parts[1], parts[2])); Engine.RunFrames(30); return r; }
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

    /// <summary>hold: pointer down on path for arg seconds, then up.</summary>
    static string Press(string path, string arg)
    {
        var go = Nth(path);
        if (go == null || !go.activeInHierarchy) return "not on screen: " + path;
        PointerInput.Down(go);
        Exec("wait " + arg);
        PointerInput.Up(go);
        return "";
    }

    /// <summary>A drag with mouse button a[1] (0 unless given) from one place to another (a[0]), as the input module
    /// sends it: enter and down, a frame, then ten steps of a frame each (begin-drag at the first, a drag at each,
    /// exit and enter where the object under the pointer changes), then up and end-drag. A place is an object path
    /// (at its position) or a screen point "x,y" (at the object drawn there, if any).</summary>
    static string Drag(string from, string[] a)
    {
        Vector2 p0, p1;
        GameObject go, to;
        if (!Place(from, out p0, out go)) return "not on screen: " + from;
        var button = a.Length > 1 ? int.Parse(a[1]) : 0;
        var data = new PointerEventData { position = p0, button = (PointerEventData.InputButton)button };
        Input.mousePosition = p0;
        Input.SetMouseButton(button, true);
        PointerInput.Enter(go, data);
        PointerInput.Down(go, data);
        Engine.RunFrame();
        var ok = Place(a[0], out p1, out to);
        var over = go;
        for (int i = 1; ok && i <= 10; i++)
        {
            Vector2 p = p0 + (p1 - p0) * (i / 10f);
            data.delta = p - data.position;
            Input.mousePosition = data.position = p;
            if (i == 1) PointerInput.BeginDrag(go, data);
            var now = i == 10 ? to : a[0].Contains(",") ? Raycast(p) : over;
            if (now != over) { PointerInput.Exit(over, data); PointerInput.Enter(now, data); over = now; }
            PointerInput.Drag(go, data);
            Engine.RunFrame();
        }
        Input.SetMouseButton(button, false);
        PointerInput.Up(go, data);
        PointerInput.EndDrag(go, data);
        return ok ? "" : "not on screen: " + a[0];
    }

    /// <summary>A place of a drag: a screen point "x,y" and the object drawn there, or an on-screen object and its position.</summary>
    static bool Place(string s, out Vector2 p, out GameObject go)
    {
        var xy = s.Split(',');
        if (xy.Length == 2)
        {
            p = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
            go = Raycast(p);
            return true;
        }
        go = Nth(s);
        p = go != null ? go.transform.position : Vector3.zero;
        return go != null && go.activeInHierarchy;
    }

    /// <summary>What a pointer at screen point p reaches: the last drawn object with a Graphic or a pointer handler
    /// whose rect (at its position, scaled with its parents) holds p.</summary>
    static GameObject Raycast(Vector2 p)
    {
        return Drawn().LastOrDefault(g =>
        {
            var rt = g.transform as RectTransform;
            if (rt == null || (g.GetComponent<Graphic>() == null && g.GetComponent<IEventSystemHandler>() == null)) return false;
            var s = Vector2.one;
            for (var t = g.transform; t != null; t = t.parent) s = Vector2.Scale(s, t.localScale);
            Vector2 d = p - (Vector2)g.transform.position - Vector2.Scale(rt.rect.position, s), size = Vector2.Scale(rt.rect.size, s);
            return d.x >= 0 && d.y >= 0 && d.x <= size.x && d.y <= size.y;
        });
    }

    /// <summary>The active scene objects in drawing order: each root, then its children in sibling order.</summary>
    static IEnumerable<GameObject> Drawn(IEnumerable<GameObject> from = null)
    {
        foreach (var g in from ?? UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
            if (g.activeInHierarchy)
            {
                yield return g;
                foreach (var c in Drawn(g.transform.Cast<Transform>().Select(t => t.gameObject))) yield return c;
            }
    }

    /// <summary>Turns the mouse wheel n notches (one a frame; negative: towards the user) with the pointer at "x,y".</summary>
    static string Wheel(string at, string n)
    {
        Vector2 p; GameObject go;
        Place(at, out p, out go);
        Input.mousePosition = p;
        for (int i = 0, k = int.Parse(n); i < Math.Abs(k); i++) { Input.mouseScrollDelta = new Vector2(0, Math.Sign(k)); Engine.RunFrame(); }
        Input.mouseScrollDelta = Vector2.zero;
        Engine.RunFrames(30);
        return "";
    }

    /// <summary>A one-finger swipe left or right across the middle of the screen over part of its width: the touch
    /// begins, moves and ends, a frame each.</summary>
    static string Swipe(string dir, string part)
    {
        var w = new Vector2(Screen.width * float.Parse(part, CultureInfo.InvariantCulture) * (dir == "left" ? -1 : 1), 0);
        var start = new Vector2(Screen.width / 2, Screen.height / 2) - w / 2;
        var phases = new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Ended };
        for (int i = 0; i < 3; i++)
        {
            Input.touches = new[] { new Touch { position = start + w * (i / 2f), deltaPosition = i == 0 ? Vector2.zero : w / 2, phase = phases[i] } };
            Engine.RunFrame();
        }
        Input.touches = new Touch[0];
        Engine.RunFrames(30);
        return "";
    }

    /// <summary>Scrolls the scroll view at path to a vertical normalised position (1 top, 0 bottom).</summary>
    static string Scroll(string path, string v)
    {
        var go = Find(path);
        var s = go != null && go.activeInHierarchy ? go.GetComponent<ScrollRect>() : null;
        if (s == null) return "no scroll view on screen: " + path;
        s.verticalNormalizedPosition = float.Parse(v, CultureInfo.InvariantCulture);
        return "";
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

    /// <summary>What is on screen: the active views, the open dialogs (oldest first), then in screen (sibling) order the
    /// texts of active Text and InputField components, the toggles and the buttons that a click reaches.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        var views = Resources.FindObjectsOfTypeAll(typeof(View)).Cast<View>().Where(v => v.gameObject.activeInHierarchy);
        sb.AppendLine("views: " + string.Join(", ", views.Select(v => v.GetType().Name)));
        var dialogs = Resources.FindObjectsOfTypeAll(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
            .Where(c => c.gameObject.activeInHierarchy && OnScene(c.gameObject) && (c.GetType().Namespace == "PELVIREX.UI.Dialogs" || c is PELVIREX.UI.ListController));
        sb.AppendLine("dialogs: " + string.Join(", ", dialogs.Select(d => d.GetType().Name)));
        var drawn = Drawn().ToList();
        foreach (var t in drawn.SelectMany(g => g.GetComponents<Text>()))
            if (!string.IsNullOrEmpty(t.text)) sb.AppendLine(PathOf(t.gameObject) + ": " + t.text);
        foreach (var f in drawn.SelectMany(g => g.GetComponents<InputField>()))
            sb.AppendLine(PathOf(f.gameObject) + " [" + f.text + "]");
        foreach (var t in drawn.SelectMany(g => g.GetComponents<Toggle>()))
            sb.AppendLine(PathOf(t.gameObject) + " (toggle " + (t.isOn ? "on)" : "off)"));
        foreach (var b in drawn.SelectMany(g => g.GetComponents<Button>()))
            if (b.interactable) sb.AppendLine(PathOf(b.gameObject) + " (button)");
        return sb.ToString();
    }
}
