// Stand-in for UnityEngine.UI's controls: Selectable, Button, Toggle, Slider, Scrollbar and InputField.
// Values and events work as in the engine (clamping, whole numbers, change events, caret and
// selection); nothing is drawn. A host presses a button or a toggle through PointerInput.Click (or
// Button.Press), which only acts when the control is active and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// Host helper (the engine does this on a click): runs onClick if the button's GameObject is
        /// active in the hierarchy and the button is enabled and interactable. Returns whether it ran.
        /// </summary>
        public bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            m_OnClick.Invoke();
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Changing a limit or wholeNumbers brings the value back into range (sending onValueChanged if it moves).
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        /// <summary>Clamped to minValue..maxValue (minValue wins if they cross), rounded when wholeNumbers.</summary>
        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value, MidpointRounding.ToEven) : m_Value; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float v = input;
            if (v < m_MinValue) v = m_MinValue;
            else if (v > m_MaxValue) v = m_MaxValue;
            if (m_WholeNumbers) v = (float)Math.Round(v, MidpointRounding.ToEven);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Kept between 0 and 1.</summary>
        public float size
        {
            get { return m_Size; }
            set { m_Size = Clamp01(value); }
        }

        /// <summary>Kept between 0 and 1; sends onValueChanged when it changes.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Clamp01(value);
                if (v == m_Value) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        static float Clamp01(float v)
        {
            return v < 0f ? 0f : (v > 1f ? 1f : v);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom
        }

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] Text m_TextComponent;
        [SerializeField] Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] bool m_ReadOnly;
        [SerializeField] string m_Text = String.Empty;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        // Set while the field takes input (focused); the app's keyboard sets it by reflection.
        bool m_AllowInput;
        bool m_CaretVisible;
        int m_CaretPosition;
        int m_CaretSelectPosition;

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; ForceLabelUpdate(); } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; ForceLabelUpdate(); } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public bool isFocused { get { return m_AllowInput; } }

        /// <summary>Setting it filters the text the way the new type allows (e.g. digits only).</summary>
        public ContentType contentType
        {
            get { return m_ContentType; }
            set { m_ContentType = value; text = m_Text; }
        }

        /// <summary>
        /// Characters the content type does not allow are dropped; the caret and selection are kept
        /// within the text; onValueChanged is sent when the text changes.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = Filter(value ?? String.Empty);
                if (v == m_Text) return;
                m_Text = v;
                if (m_CaretPosition > v.Length) m_CaretPosition = v.Length;
                if (m_CaretSelectPosition > v.Length) m_CaretSelectPosition = v.Length;
                ForceLabelUpdate();
                m_OnValueChanged.Invoke(v);
            }
        }

        /// <summary>The caret (the moving end of the selection); setting it clears the selection.</summary>
        public int caretPosition
        {
            get { return m_CaretSelectPosition; }
            set { selectionAnchorPosition = value; selectionFocusPosition = value; }
        }

        public int selectionAnchorPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = ClampPos(value); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretSelectPosition; }
            set { m_CaretSelectPosition = ClampPos(value); }
        }

        /// <summary>Focuses the field (when active): it takes input, the caret shows at the end.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_AllowInput = true;
            caretPosition = m_Text.Length;
            SetCaretVisible();
        }

        /// <summary>Ends an edit that is in progress: the field loses focus and onEndEdit is sent.</summary>
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            m_CaretVisible = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>Shows the text in textComponent (stars for a password) and the placeholder while empty.</summary>
        public void ForceLabelUpdate()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        void SetCaretVisible()
        {
            if (!m_AllowInput) return;
            m_CaretVisible = true;
        }

        int ClampPos(int pos)
        {
            return pos < 0 ? 0 : (pos > m_Text.Length ? m_Text.Length : pos);
        }

        string Filter(string s)
        {
            if (m_ContentType != ContentType.IntegerNumber && m_ContentType != ContentType.DecimalNumber
                && m_ContentType != ContentType.EmailAddress)
                return s;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in s)
            {
                bool ok;
                string done = sb.ToString();
                switch (m_ContentType)
                {
                    case ContentType.IntegerNumber:
                        ok = char.IsDigit(c) || (c == '-' && done.Length == 0);
                        break;
                    case ContentType.DecimalNumber:
                        ok = char.IsDigit(c) || (c == '-' && done.Length == 0) || (c == '.' && done.IndexOf('.') < 0);
                        break;
                    default: // EmailAddress
                        ok = (c < 128 && char.IsLetterOrDigit(c)) || "!#$%&'*+-/=?^_`{|}~.".IndexOf(c) >= 0
                            || (c == '@' && done.IndexOf('@') < 0);
                        break;
                }
                if (ok) sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
