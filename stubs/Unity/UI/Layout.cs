// Stand-in for UnityEngine.UI's ScrollRect and layout components. Layout groups, LayoutElement and
// AspectRatioFitter hold their settings only (no layout pass runs; LayoutRebuilder does nothing).
// ScrollRect keeps its normalized position as a value in 0..1 (1 = top, 0 = left), moved by code or
// by a drag of the pointer, and sends onValueChanged when it changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        Vector2 m_Position = new Vector2(0f, 1f);
        Vector2 m_Velocity;
        bool m_Dragging;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        /// <summary>
        /// The velocity is only stored and no frame moves the content by it, while in Unity it
        /// carries the content on after a drag when inertia is on.
        /// </summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Vector2 normalizedPosition
        {
            get { return m_Position; }
            set { SetPosition(value.x, value.y); }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_Position.x; }
            set { SetPosition(value, m_Position.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Position.y; }
            set { SetPosition(m_Position.x, value); }
        }

        public void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
            StopMovement();
        }

        /// <summary>Moves the content with the pointer: the position shifts by the drag's delta over the part of the content that does not fit the viewport.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || m_Content == null) return;
            RectTransform view = m_Viewport != null ? m_Viewport : GetComponent<RectTransform>();
            if (view == null) return;
            float hiddenX = m_Content.rect.width - view.rect.width;
            float hiddenY = m_Content.rect.height - view.rect.height;
            float x = m_Position.x, y = m_Position.y;
            // Example: content 500 tall in a 300 viewport hides 200, so a drag of 50 upward lowers
            // y by 0.25. SetPosition then stops it at 0 or 1, where Unity's default elastic
            // movement lets the content overshoot.
            if (m_Horizontal && hiddenX > 0f) x -= eventData.delta.x / hiddenX;
            if (m_Vertical && hiddenY > 0f) y -= eventData.delta.y / hiddenY;
            SetPosition(x, y);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }

        void SetPosition(float x, float y)
        {
            Vector2 p = new Vector2(x < 0f ? 0f : (x > 1f ? 1f : x), y < 0f ? 0f : (y > 1f ? 1f : y));
            if (p.x == m_Position.x && p.y == m_Position.y) return;
            m_Position = p;
            // Sent at once, inside the setter or the drag, while Unity sends onValueChanged from
            // LateUpdate after the content has moved.
            m_OnValueChanged.Invoke(p);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] RectOffset m_Padding = new RectOffset();
        [SerializeField] TextAnchor m_ChildAlignment;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;
        [SerializeField] int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        /// <summary>
        /// Any value is stored here, including zero or less, while Unity raises it to at least 1.
        /// </summary>
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = value; } }
    }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] bool m_IgnoreLayout;
        [SerializeField] float m_PreferredWidth = -1f;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        [SerializeField] float m_AspectRatio = 1f;

        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
