// Stand-in for the Unity engine's object model: UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour (lifecycle and coroutines), Transform and RectTransform.
// Lifecycle messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus)
// are found by reflection on any Behaviour, private or public, as the engine does; Engine (Engine.cs) drives frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal int m_Id = NewId();
        internal static int NewId() { return System.Threading.Interlocked.Increment(ref nextId); }

        public string name
        {
            get { var c = this as Component; return c != null && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_Id; }

        static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && (object)o == null) return false;
            return this == o;
        }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroys the object at the end of the current frame (at once when no frame runs later: see Engine).</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.QueueDestroy(obj); }
        /// <summary>Keeps a root GameObject (and what it holds) through scene loads, out of the scene's root objects.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // The GameObject is marked whether or not it is a root, unlike Unity, which keeps only
            // root objects and warns for a child. A target that is neither a GameObject nor a
            // Component throws on the cast.
            var go = target as GameObject ?? ((Component)target).m_GameObject;
            go.m_Kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays); }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) return (T)(Object)go;
                foreach (var c in go.m_Components)
                {
                    var b = c as Behaviour;
                    if (c is T && (b == null || b.enabled)) return (T)(Object)c;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true, m_Awoken, m_On, m_Started;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (m_GameObject != null) Engine.Sync(m_GameObject, false); }
        }
        public bool isActiveAndEnabled { get { return m_On; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartRoutine(m.Invoke(this, null) as IEnumerator, methodName);
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!m_GameObject.activeInHierarchy || m_Destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            m_Coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in m_Coroutines.ToArray()) if (c.methodName == methodName) c.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }
    }

    /// <summary>A running coroutine: a stack of IEnumerators (nested ones run inside) and what it waits for.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal int yieldFrame;
        internal float until;
        internal bool done, eofPhase;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; this.methodName = methodName; stack.Push(routine);
        }

        internal void Stop()
        {
            done = true; stack.Clear(); waiting = null;
            owner.m_Coroutines.Remove(this);
            Engine.coroutines.Remove(this);
        }

        /// <summary>True when what the coroutine waits for is over (in the end-of-frame phase only WaitForEndOfFrame).</summary>
        internal bool Ready(bool endOfFrame)
        {
            var w = waiting;
            if (w is WaitForEndOfFrame) return endOfFrame && (yieldFrame < Time.frameCount || !eofPhase);
            if (endOfFrame) return false;
            if (w == null) return yieldFrame < Time.frameCount;
            if (w is WaitForSeconds) return Time.time >= until && yieldFrame < Time.frameCount;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is WaitUntil) return yieldFrame < Time.frameCount && !((WaitUntil)w).keepWaiting;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return yieldFrame < Time.frameCount;
        }

        internal void Step()
        {
            while (stack.Count > 0 && !done)
            {
                var e = stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (done) return;
                if (!moved) { stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator && !(y is CustomYieldInstruction)) { stack.Push((IEnumerator)y); continue; }
                waiting = y;
                yieldFrame = Time.frameCount;
                eofPhase = Engine.inEndOfFrame;
                if (y is WaitForSeconds) until = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
            if (done) return;
            Stop();
            foreach (var c in Engine.coroutines.ToArray()) if (c.waiting == this && !c.done) c.Step();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>Waits until the predicate is true, from the next frame on. Each frame first waits (up to 60 s) for the
    /// pending ones to come true, as for HTTP requests, since the app waits with it on background work; so runs repeat.</summary>
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
        internal void Await() { System.Threading.SpinWait.SpinUntil(m_Predicate, TimeSpan.FromSeconds(60)); }
    }

    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Asset, m_Building, m_Kept;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        /// <summary>new GameObject(name, typeof(RectTransform)) makes a UI object with a RectTransform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.objects.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false; return true; }
        }
        /// <summary>Active in the scene: active in hierarchy and not a prefab asset or a clone being built.</summary>
        internal bool IsLive
        {
            get
            {
                if (m_Destroyed) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                {
                    var g = t.m_GameObject;
                    if (!g.m_ActiveSelf || g.m_Asset || g.m_Building) return false;
                }
                return true;
            }
        }
        internal bool IsAsset
        {
            get { for (var t = m_Transform; t != null; t = t.m_Parent) if (t.m_GameObject.m_Asset) return true; return false; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Engine.Sync(this, true);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (m_Transform is RectTransform) return m_Transform;
                var rt = new RectTransform();
                rt.m_GameObject = this;
                rt.Adopt(m_Transform);
                m_Transform = rt;
                m_Components[0] = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            if (!(c is Transform)) SerializerDefaults(c);
            // Only a Graphic pulls in another component here. [RequireComponent] on the added type
            // is not read, unlike Unity, which also adds the components that attribute names.
            if (c is UnityEngine.UI.Graphic && !(m_Transform is RectTransform)) AddComponent(typeof(RectTransform));
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour) Engine.behaviours.Add((Behaviour)c);
            Engine.Sync(this, false);
            return c;
        }

        // As the engine's serializer leaves them: serialized strings, lists, arrays and [Serializable] objects are never null.
        static void SerializerDefaults(object c)
        {
            for (var t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    if (f.IsNotSerialized || f.GetValue(c) != null || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in m_Components) if (c is T && !c.m_Destroyed) l.Add((T)(object)c);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> l)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (c is T && !c.m_Destroyed) l.Add((T)(object)c);
            foreach (var ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, includeInactive, l);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition, m_LocalEuler, m_LocalScale = Vector3.one;

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 position
        {
            // World position here is only the sum of the local positions up the chain, with parent
            // rotation and scale ignored; Unity applies both. For example, a parent at (10, 0, 0)
            // with scale 2 and a child at local (1, 0, 0) gives (11, 0, 0) here and (12, 0, 0) in
            // Unity.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        /// <summary>
        /// The angles are stored and returned as given, and no rotation is applied to anything.
        /// Unity derives them from the rotation, so a value set there can read back in another
        /// form, such as 370 as 10.
        /// </summary>
        public Vector3 localEulerAngles { get { return m_LocalEuler; } set { m_LocalEuler = value; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        /// <summary>
        /// A root gives 0 here, and the sibling setters below do nothing for a root. Unity instead
        /// orders root objects within the scene and reports and changes that order.
        /// </summary>
        public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        /// <summary>Child by name or "a/b" path, inactive ones too.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_Children) if (c.m_GameObject.m_Name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (var p = parent; p != null; p = p.m_Parent) if (p == this) return;
            var world = position;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null) parent.m_Children.Add(this);
            if (worldPositionStays) position = world;
            Engine.Sync(m_GameObject, true);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { if (m_Parent != null) SetSiblingIndex(m_Parent.m_Children.Count - 1); }
        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null) return;
            var l = m_Parent.m_Children;
            l.Remove(this);
            l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }

        internal virtual void CopyFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition; m_LocalEuler = src.m_LocalEuler; m_LocalScale = src.m_LocalScale;
        }

        /// <summary>Takes the place of the old transform (AddComponent&lt;RectTransform&gt;).</summary>
        internal void Adopt(Transform old)
        {
            CopyFrom(old);
            m_Parent = old.m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            m_Children = old.m_Children;
            foreach (var c in m_Children) c.m_Parent = this;
            old.m_Destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100, 100), m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        /// <summary>Size from the parent's rect (the screen for a root) and the anchors, plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                var p = m_Parent as RectTransform;
                Vector2 ps = p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = Vector2.Scale(ps, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(RectTransform.Axis axis, float size)
        {
            var p = m_Parent as RectTransform;
            Vector2 ps = p != null ? p.rect.size : new Vector2(Screen.width, Screen.height);
            int i = (int)axis;
            Vector2 sd = m_SizeDelta;
            sd[i] = size - ps[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = sd;
        }
        public enum Axis { Horizontal, Vertical }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            var r = src as RectTransform;
            if (r == null) return;
            m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition;
            m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot;
        }
    }
}
