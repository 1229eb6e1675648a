// Stands in for UnityEngine.UI.InputField: text set (as typed) passes each character through
// onValidateInput and raises onValueChanged; the Player ends an edit with onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = string.Empty;
        [SerializeField]
        private char m_AsteriskChar = '*';
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnValidateInput onValidateInput { get; set; }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set { m_AsteriskChar = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // A character for which onValidateInput returns '\0' is dropped.
        public string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == value)
                    return;
                value = value ?? string.Empty;
                if (onValidateInput != null)
                {
                    string validated = string.Empty;
                    foreach (char c in value)
                    {
                        char accepted = onValidateInput(validated, validated.Length, c);
                        if (accepted != '\0')
                            validated += accepted;
                    }
                    value = validated;
                }
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // A click selects the field for editing.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || EventSystem.current == null)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }
}
