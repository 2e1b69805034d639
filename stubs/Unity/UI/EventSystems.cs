// Stand-in for UnityEngine.EventSystems: UIBehaviour, the pointer event data, the pointer and drag
// handler interfaces and EventTrigger. There is no input module or raycaster: the host (start/, tests)
// sends pointer events to a GameObject through the static PointerInput class below, which delivers them
// the way the engine's ExecuteEvents does.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4,
        Drag = 5, BeginDrag = 13, EndDrag = 14
    }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
            set { m_Delegates = value; }
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == id && entry.callback != null)
                    entry.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }

    /// <summary>
    /// Host-side pointer (not engine API). Each call builds a PointerEventData (or takes the given one)
    /// and delivers it like ExecuteEvents: to every component of the receiving GameObject that
    /// implements the handler and is active and enabled (a prefab asset gets nothing). Down, Up and Click go to the GameObject or,
    /// if it has no such handler, to its nearest ancestor that has one. Enter and Exit go to the
    /// GameObject and each of its ancestors. BeginDrag, Drag and EndDrag go to the nearest GameObject
    /// (itself or an ancestor) that has an IDragHandler, as the engine picks its drag target.
    /// Each returns the GameObject that received the event, or null.
    /// </summary>
    public static class PointerInput
    {
        public static GameObject Down(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            data.pressPosition = data.position;
            return Bubble<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        public static GameObject Up(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Bubble<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        }

        public static GameObject Click(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Bubble<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        /// <summary>Down, Up and Click at one position, as a tap does.</summary>
        public static GameObject Tap(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            Down(go, data);
            Up(go, data);
            return Click(go, data);
        }

        public static GameObject Enter(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Chain<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
        }

        public static GameObject Exit(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Chain<IPointerExitHandler>(go, h => h.OnPointerExit(data));
        }

        public static GameObject BeginDrag(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Send<IBeginDragHandler>(Find<IDragHandler>(go), h => h.OnBeginDrag(data));
        }

        public static GameObject Drag(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Send<IDragHandler>(Find<IDragHandler>(go), h => h.OnDrag(data));
        }

        public static GameObject EndDrag(GameObject go, PointerEventData data = null)
        {
            data = Data(data);
            return Send<IEndDragHandler>(Find<IDragHandler>(go), h => h.OnEndDrag(data));
        }

        static PointerEventData Data(PointerEventData data)
        {
            return data ?? new PointerEventData();
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (Component c in go.GetComponents<Component>())
            {
                T h = c as T;
                if (h == null) continue;
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                list.Add(h);
            }
            return list;
        }

        static GameObject Send<T>(GameObject go, Action<T> call) where T : class
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers) call(h);
            return handlers.Count > 0 ? go : null;
        }

        static GameObject Find<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject Bubble<T>(GameObject go, Action<T> call) where T : class
        {
            return Send(Find<T>(go), call);
        }

        static GameObject Chain<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject first = null;
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                GameObject got = Send(t.gameObject, call);
                if (first == null) first = got;
            }
            return first;
        }
    }
}
