// Stand-in for uGUI's InputField (UnityEngine.UI): text (limited, shown in textComponent, masked for passwords) firing onValueChanged, focus and caret.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";
        ContentType m_ContentType;
        int m_CharacterLimit;
        int m_Anchor;
        int m_Focus;
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent;
        public Graphic placeholder;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public LineType lineType { get; set; }
        public bool isFocused { get; private set; }

        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; UpdateLabel(); } }

        // 0 means no limit; a new limit cuts the current text.
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Mathf.Max(0, value); Set(m_Text); } }

        public string text { get { return m_Text; } set { Set(value); } }

        public int selectionAnchorPosition { get { return m_Anchor; } set { m_Anchor = Mathf.Clamp(value, 0, m_Text.Length); } }
        public int selectionFocusPosition { get { return m_Focus; } set { m_Focus = Mathf.Clamp(value, 0, m_Text.Length); } }

        void Set(string value)
        {
            value = value ?? "";
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (value == m_Text) return;
            m_Text = value;
            m_Anchor = Mathf.Min(m_Anchor, m_Text.Length);
            m_Focus = Mathf.Min(m_Focus, m_Text.Length);
            UpdateLabel();
            m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (textComponent != null)
                textComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
            if (placeholder != null)
                placeholder.enabled = m_Text.Length == 0;
        }

        public void MoveTextEnd(bool shift)
        {
            m_Focus = m_Text.Length;
            if (!shift) m_Anchor = m_Focus;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (IsActive() && IsInteractable())
            {
                isFocused = true;
                MoveTextEnd(false);
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            isFocused = false;
            base.OnDeselect(eventData);
        }
    }
}
