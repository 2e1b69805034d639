// The host's part of the scenes: the engine would load "Preload" and "Main" from scene files; here they are
// built in code. Each object gets the components the app needs; every serialized field that is still null
// after building is wired as the engine would load it (Wire): a child object with that component, the scene's
// own object where one of that type exists, a blank sprite. Prefabs are registered assets (Prefab).
// The parts of the app add their objects in partial files (Scenes.<Part>.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    public static bool demo;
    public static Transform canvas;
    static readonly List<KeyValuePair<GameObject, bool>> built = new List<KeyValuePair<GameObject, bool>>();

    public static void Register()
    {
        SceneManager.Register("Preload", 0, BuildPreload);
        SceneManager.Register("Main", 1, BuildMain);
    }

    static void BuildPreload()
    {
        Begin();
        BuildPreloadCore(Add<PermissionsAN>("PermissionsAN", canvas));
        End();
    }

    static void BuildMain()
    {
        Begin();
        BuildCore(); BuildBackups(); BuildKeyboard(); BuildGrids(); BuildCloud(); BuildPainter(); BuildDevice();
        End();
    }

    static partial void BuildCore();
    static partial void BuildBackups();
    static partial void BuildKeyboard();
    static partial void BuildGrids();
    static partial void BuildCloud();
    static partial void BuildPainter();
    static partial void BuildDevice();

    static void Begin()
    {
        built.Clear();
        var go = new GameObject("Canvas", typeof(RectTransform));
        go.SetActive(false);
        go.AddComponent<Canvas>();
        canvas = go.transform;
        built.Add(new KeyValuePair<GameObject, bool>(go, true));
    }

    static void End()
    {
        foreach (var p in built.ToArray()) foreach (var c in p.Key.GetComponents<Component>()) Wire(c, 0);
        foreach (var p in built) p.Key.SetActive(p.Value);
    }

    /// <summary>A scene object named name under parent (null: the canvas) with component T; active as given
    /// once the whole scene is built.</summary>
    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(parent != null ? parent : canvas, false);
        built.Add(new KeyValuePair<GameObject, bool>(go, active));
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A prefab asset registered for Resources.Load under path (when given), with component T.</summary>
    public static T Prefab<T>(string name, string path = null) where T : Component
    {
        var go = Engine.MakeAsset(new GameObject(name, typeof(RectTransform)));
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (path != null) Resources.Register(path, go);
        return c;
    }

    /// <summary>Sets every serialized field of c that is still null, as the engine would load it.</summary>
    public static void Wire(Component c, int depth)
    {
        if (c == null || c.GetType().Assembly == typeof(GameObject).Assembly) return;
        for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                if (f.GetValue(c) as object != null && !(f.GetValue(c) is UnityEngine.Object && (UnityEngine.Object)f.GetValue(c) == null)) continue;
                var v = Make(f.FieldType, f.Name, c.transform, depth);
                if (v != null) f.SetValue(c, v);
            }
    }

    static object Make(Type type, string name, Transform parent, int depth)
    {
        if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        if (type == typeof(GameObject)) return Child(name, parent).gameObject;
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || depth > 2) return null;
        if (type == typeof(PELVIREX.UI.ListController)) return null; // a row's list: set by ListController.Create
        if (type.Assembly != typeof(GameObject).Assembly)
        {
            var found = Resources.FindObjectsOfTypeAll(type);
            if (found.Length > 0) return found[0];
        }
        var child = Child(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform)) return child;
        var comp = child.gameObject.GetComponent(type) ?? child.gameObject.AddComponent(type);
        Wire(comp, depth + 1);
        return comp;
    }

    static Transform Child(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.transform;
    }
}
