// Stand-in for the Unity engine's player loop, scene loading and Resources, driven by the host (start/, tests).
//
// Host API (UnityEngine.Engine):
//   Engine.RunFrame()                              one frame: pending WaitUntil, posted actions, Start, Update, coroutines, LateUpdate,
//                                                  end-of-frame coroutines, pending Destroy calls, pending scene load
//   Engine.RunFrames(int n)                        n frames
//   Engine.RunUntil(Func<bool> cond, int maxFrames) frames until cond() is true (checked before each frame); returns cond()
//   Engine.Post(Action a)                          thread-safe: run a on the main thread at the start of the next frame
//   Engine.MakeAsset(GameObject go)                makes go a prefab asset: out of the scene, no lifecycle calls,
//                                                  survives scene loads; build it (parent children, add components) after
//   Engine.Reset()                                 destroys every object, coroutine, Resources entry; time back to 0
//   Engine.quitting                                set by Application.Quit (the host then ends); Reset clears it
// Time: every frame advances Time.time by Time.deltaTime = 1/30 s (virtual time), so runs repeat.
// HTTP (WWW) requests in flight are awaited at the start of each frame, so a request is done one frame after it starts.
// Scenes: SceneManager.Register(name, buildIndex, build); Resources: Resources.Register(path, asset).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Host-side player loop with no counterpart among Unity's public classes: RunFrame drives a
    /// frame (posted actions, Start, Update, coroutines, LateUpdate, end-of-frame coroutines,
    /// queued Destroy, then any queued scene load) in the order it lists, while Unity's own engine
    /// runs that loop with no call from scripts.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static bool inEndOfFrame;
        public static bool quitting;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        public static void Post(Action action) { posted.Enqueue(action); }

        public static GameObject MakeAsset(GameObject go) { go.m_Asset = true; Sync(go, true); return go; }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !cond(); i++) RunFrame();
            return cond();
        }

        public static void RunFrame()
        {
            WWW.AwaitPending();
            foreach (var c in coroutines.ToArray()) if (!c.done && c.waiting is WaitUntil) ((WaitUntil)c.waiting).Await();
            Action a;
            while (posted.TryDequeue(out a)) Guard(a);
            Time.frameCount++;
            // Time.time is recomputed as frameCount times deltaTime rather than summed frame by
            // frame as in Unity, so a change to deltaTime also rescales past time: at 1/30 s,
            // frame 30 gives 1.0, and after deltaTime is set to 1/60 s, frame 31 gives about 0.52.
            Time.time = (float)(Time.frameCount * (double)Time.deltaTime);
            foreach (var b in behaviours.ToArray())
                if (b.m_On && !b.m_Started && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    var r = Call(b, "Start");
                    if (r is System.Collections.IEnumerator && b is MonoBehaviour) ((MonoBehaviour)b).StartCoroutine((System.Collections.IEnumerator)r);
                }
            CallAll("Update");
            foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready(false)) c.Step();
            CallAll("LateUpdate");
            inEndOfFrame = true;
            foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready(true)) c.Step();
            inEndOfFrame = false;
            DestroyPending();
            SceneManagement.SceneManager.LoadPending();
        }

        public static void Reset()
        {
            toDestroy.Clear();
            foreach (var go in objects.ToArray()) if (go.m_Transform.m_Parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear();
            Action a;
            while (posted.TryDequeue(out a)) { }
            Resources.assets.Clear();
            Time.time = 0; Time.frameCount = 0;
            quitting = false;
            SceneManagement.SceneManager.ResetState();
        }

        static void CallAll(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.m_On && b.m_Started && !b.m_Destroyed) Call(b, message);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            lock (methods)
            {
                if (methods.TryGetValue(key, out m)) return m;
                for (var t = type; t != null && t != typeof(Behaviour) && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.ContainsGenericParameters) { m = mi; break; }
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a lifecycle message if the component has it; exceptions are logged as the engine does.</summary>
        internal static object Call(Behaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        /// <summary>Brings Awake/OnEnable/OnDisable state of go's components (and its children's when deep) in line.</summary>
        internal static void Sync(GameObject go, bool deep)
        {
            bool live = go.IsLive;
            foreach (var c in go.m_Components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || b.m_Destroyed) continue;
                if (live && !b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake"); live = go.IsLive; }
                bool want = live && b.m_Enabled && !b.m_Destroyed;
                if (want && !b.m_On) { b.m_On = true; Call(b, "OnEnable"); live = go.IsLive; }
                else if (!want && b.m_On) { b.m_On = false; Call(b, "OnDisable"); live = go.IsLive; }
            }
            if (!go.activeInHierarchy || go.m_Destroyed) StopCoroutines(go);
            if (deep) foreach (var ch in go.m_Transform.m_Children.ToArray()) Sync(ch.m_GameObject, true);
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (var c in go.m_Components)
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.m_Coroutines.Count > 0) mb.StopAllCoroutines();
            }
        }

        internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            var go = o as GameObject;
            var c = o as Component;
            if (go != null)
            {
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                go.m_Transform.m_Parent = null;
                DestroyTree(go);
            }
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (c != null)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else o.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) DestroyComponent(c);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
            go.m_Destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.m_On) { b.m_On = false; Call(b, "OnDisable"); }
                var mb = b as MonoBehaviour;
                if (mb != null) mb.StopAllCoroutines();
                if (b.m_Awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
            }
            c.m_Destroyed = true;
        }

        /// <summary>Live scene GameObjects (inactive too), in creation order; no assets.</summary>
        internal static List<GameObject> SceneObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in objects) if (!go.m_Destroyed && !go.IsAsset && !go.m_Building) l.Add(go);
            return l;
        }

        /// <summary>Sends OnApplicationFocus(bool) to every active component that has it.</summary>
        public static void SendApplicationFocus(bool focus)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.m_On) continue;
                for (var t = b.GetType(); t != null && t != typeof(Behaviour); t = t.BaseType)
                {
                    var m = t.GetMethod("OnApplicationFocus", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(bool) }, null);
                    if (m == null) continue;
                    try { m.Invoke(b, new object[] { focus }); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    break;
                }
            }
        }
    }

    /// <summary>Object.Instantiate: clones a GameObject tree with its components' serialized fields; references to
    /// objects inside the tree point at the clone. Serialized: public or [SerializeField] fields of serializable types
    /// (primitives, enums, strings, Objects, [Serializable] classes/structs, arrays and List&lt;T&gt; of those); for
    /// types of this engine assembly (the UI stand-ins) every field except [NonSerialized] ones, delegates included
    /// (re-bound to the clone when their target is in the tree).</summary>
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject;
            var comp = original as Component;
            if (go == null && comp == null)
            {
                // A non-GameObject, non-Component original (a ScriptableObject, say) is copied
                // field by field with every field value taken as is, so arrays, lists and class
                // instances stay shared with the original (only Texture pixels are cloned below),
                // whereas Unity clones such objects through serialization and gives the copy its
                // own collections.
                var copy = (Object)CopyValue(original, new Dictionary<Object, Object>(), 0, true);
                copy.m_Id = Object.NewId();
                var tex = copy as Texture;
                if (tex != null && tex.m_Pixels != null) tex.m_Pixels = (Color32[])tex.m_Pixels.Clone();
                return copy;
            }
            if (go == null) go = comp.m_GameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(go, map);
            root.m_Name = go.m_Name + "(Clone)";
            root.m_Building = true;
            foreach (var kv in map)
            {
                var src = kv.Key as Component;
                if (src == null || src is Transform) continue;
                var b = src as Behaviour;
                if (b != null) ((Behaviour)kv.Value).m_Enabled = b.m_Enabled;
                CopyFields(src, kv.Value, src.GetType(), map, 0);
            }
            if (parent != null) root.m_Transform.SetParent(parent, worldPositionStays);
            root.m_Building = false;
            Engine.Sync(root, true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.m_Name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            dst.m_Building = true;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            dst.m_Transform.CopyFrom(src.m_Transform);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = dst;
                dst.m_Components.Add(n);
                if (n is Behaviour) Engine.behaviours.Add((Behaviour)n);
                map[c] = n;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cc = CloneTree(ch.m_GameObject, map);
                cc.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(cc.m_Transform);
                cc.m_Building = false;
            }
            return dst;
        }

        static bool Stop(Type t)
        {
            return t == null || t == typeof(object) || t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);
        }

        /// <summary>The fields the engine serializes for a type (skipping the engine's own bases).</summary>
        internal static List<FieldInfo> Fields(Type type, bool withDelegates)
        {
            var l = new List<FieldInfo>();
            var chain = new List<Type>();
            for (var t = type; !Stop(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool eng = t.Assembly == engine;
                    if (!eng && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    if (Serializable(f.FieldType, eng && withDelegates)) l.Add(f);
                }
            return l;
        }

        internal static bool Serializable(Type t, bool eng)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return eng;
            // Arrays of arrays and lists of lists pass this check, so Instantiate copies them,
            // unlike Unity's serializer, which does not serialize jagged arrays or nested
            // containers.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), eng);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], eng);
            if (t.IsInterface || t.IsAbstract || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
            return t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(type, true))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, false));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool top)
        {
            if (v == null) return null;
            var o = v as Object;
            if (o != null && !top) { Object n; return map.TryGetValue(o, out n) ? n : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            var d = v as Delegate;
            if (d != null)
            {
                Delegate r = null;
                foreach (var x in d.GetInvocationList())
                {
                    var target = x.Target as Object;
                    Object nt;
                    r = Delegate.Combine(r, target != null && map.TryGetValue(target, out nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
                }
                return r;
            }
            if (t.IsValueType && t.Assembly == engine) return v;
            if (depth > 10) return null;
            var a = v as Array;
            if (a != null)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, false), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (System.Collections.IList)v;
                var nl = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (var x in src) nl.Add(CopyValue(x, map, depth + 1, false));
                return nl;
            }
            object copy;
            try { copy = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
            if (top)
            {
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, f.GetValue(v));
                return copy;
            }
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed, writable field here, unlike Unity, where deltaTime is a read-only property
        /// measured for each frame.
        /// </summary>
        public static float deltaTime = 1f / 30f;
        public static float time;
        public static int frameCount;
        public static float unscaledDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// Virtual time equal to Time.time here, unlike Unity, which gives real seconds since
        /// startup, unaffected by timeScale.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 here, unlike Unity, which reports fractions while an operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host: registers what Resources.Load(path) returns. A GameObject becomes an asset (Engine.MakeAsset).</summary>
        public static void Register(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null && !go.m_Asset) Engine.MakeAsset(go);
            assets[path] = asset;
        }

        public static Object Load(string path)
        {
            Object o;
            return assets.TryGetValue(path, out o) && o ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { var o = Load(path); return o != null && type.IsInstanceOfType(o) ? o : null; }

        /// <summary>Scene objects of the type (GameObjects or components, inactive too), then assets.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var l = new List<Object>();
            var assetsToo = new List<GameObject>();
            foreach (var go in Engine.objects)
            {
                if (go.m_Destroyed) continue;
                if (go.IsAsset) { assetsToo.Add(go); continue; }
                Add(go, type, l);
            }
            foreach (var go in assetsToo) Add(go, type, l);
            foreach (var a in assets.Values) if (a && type.IsInstanceOfType(a) && !l.Contains(a)) l.Add(a);
            return l.ToArray();
        }
        static void Add(GameObject go, Type type, List<Object> l)
        {
            if (type.IsInstanceOfType(go)) l.Add(go);
            foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var a = FindObjectsOfTypeAll(typeof(T));
            var r = new T[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = (T)a[i];
            return r;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        /// <summary>The scene's root objects (inactive too), in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            // Ignores which Scene value it is called on and returns every live root that is not
            // kept, unlike Unity, which returns the roots of that scene only.
            var l = new List<GameObject>();
            foreach (var go in Engine.SceneObjects()) if (go.m_Transform.m_Parent == null && !go.m_Kept) l.Add(go);
            return l.ToArray();
        }
    }

    public static class SceneManager
    {
        class Entry { public string name; public int index; public Action build; }
        static List<Entry> scenes = new List<Entry>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static Entry pending;
        static AsyncOperation pendingOp;

        /// <summary>Host: registers the code that builds a scene's objects (replaces one with the same name).</summary>
        public static void Register(string name, int buildIndex, Action build)
        {
            scenes.RemoveAll(e => e.name == name);
            scenes.Add(new Entry { name = name, index = buildIndex, build = build });
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { Queue(scenes.Find(e => e.name == sceneName), sceneName); }
        public static void LoadScene(int sceneBuildIndex) { Queue(scenes.Find(e => e.index == sceneBuildIndex), "#" + sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return pendingOp; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); return pendingOp; }

        static void Queue(Entry e, string what)
        {
            if (e == null) { Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings"); return; }
            pending = e;
            if (pendingOp == null) pendingOp = new AsyncOperation();
        }

        /// <summary>Host: loads a registered scene now (destroying the current one), e.g. the first scene.</summary>
        public static void LoadNow(string sceneName) { LoadScene(sceneName); LoadPending(); }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var e = pending; var op = pendingOp;
            pending = null; pendingOp = null;
            Engine.DestroyPending();
            foreach (var go in Engine.SceneObjects()) if (go.m_Transform.m_Parent == null && !go.m_Kept) Engine.DestroyNow(go);
            active = new Scene { name = e.name, buildIndex = e.index };
            e.build();
            op.isDone = true;
        }

        internal static void ResetState() { pending = null; pendingOp = null; active = new Scene { name = "", buildIndex = -1 }; }
    }
}
