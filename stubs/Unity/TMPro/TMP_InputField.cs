// Stand-in for TMPro.TMP_InputField: text, caret and focus (a click focuses it) with onValueChanged/onSubmit; the player types into the focused field.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerDownHandler
    {
        private static TMP_InputField s_Focused;

        [SerializeField] private string m_Text = "";
        private int m_CaretPosition;

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onSubmit = new UnityEvent<string>();

        // Player hook: the field that has the keyboard focus (null if none).
        public static TMP_InputField Focused => s_Focused != null && s_Focused.IsActive() ? s_Focused : null;

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
                onValueChanged.Invoke(m_Text);
            }
        }

        public int caretPosition
        {
            get => m_CaretPosition;
            set => m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            s_Focused = this;
            m_CaretPosition = m_Text.Length;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            ActivateInputField();
        }

        // Player hook: typed text goes in at the caret, firing onValueChanged.
        public void Type(string typed)
        {
            int caret = m_CaretPosition;
            text = m_Text.Insert(caret, typed);
            caretPosition = caret + typed.Length;
        }

        // Player hook: Return in a single-line field: onSubmit, then the field loses focus.
        public void Submit()
        {
            onSubmit.Invoke(m_Text);
            if (s_Focused == this)
            {
                s_Focused = null;
            }
        }

        protected override void OnDisable()
        {
            if (s_Focused == this)
            {
                s_Focused = null;
            }
            base.OnDisable();
        }
    }
}
