// Stand-in for UnityEngine.UI's controls (Selectable, Button, Toggle, ToggleGroup, Slider,
// InputField): they hold their state and raise their events; a pointer click acts on a control
// while it and the canvas groups above it are interactable.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        bool m_interactable = true;
        Graphic m_targetGraphic;

        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }

        // Unless set, the graphic on the control's own object, as the editor sets it up.
        public Graphic targetGraphic
        {
            get { return m_targetGraphic != null ? m_targetGraphic : GetComponent<Graphic>(); }
            set { m_targetGraphic = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { m_targetGraphic = value; } }

        public virtual bool IsInteractable()
        {
            // Every ancestor's canvas group counts here. Unity stops climbing at a group that
            // ignores parent groups.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable) return false;
            }
            return m_interactable;
        }

        // Automatic navigation: of the interactable controls below, the one closest to straight
        // down, nearer ones first.
        public Selectable FindSelectableOnDown()
        {
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable other in FindObjectsOfType<Selectable>())
            {
                if (other == this || !other.IsActive() || !other.IsInteractable()) continue;
                // Distances are measured from the two controls' positions here. Unity measures
                // from the downward edge of this control's rect. Unity also returns the explicitly
                // set selectOnDown when navigation is explicit.
                Vector3 toOther = other.transform.position - transform.position;
                float dot = Vector3.Dot(Vector3.down, toOther);
                if (dot <= 0f || dot / toOther.sqrMagnitude <= bestScore) continue;
                bestScore = dot / toOther.sqrMagnitude;
                best = other;
            }
            return best;
        }

        internal bool Clickable(PointerEventData eventData)
        {
            return eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable();
        }
    }

    // With its Image, as the editor's UI menu makes a button.
    [RequireComponent(typeof(Image))]
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_onClick; } set { m_onClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) m_onClick.Invoke();
        }
    }

    // isOn raises onValueChanged when it changes. In a group, a toggle turned on turns the others
    // off, and unless the group allows switching off, its last toggle on stays on.
    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition { None, Fade }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup m_group;
        bool m_isOn;

        public ToggleGroup group
        {
            get { return m_group; }
            set
            {
                if (m_group != null) m_group.m_toggles.Remove(this);
                m_group = value;
                if (m_group == null || !IsActive()) return;
                m_group.Register(this);
                if (m_isOn) m_group.NotifyToggleOn(this);
            }
        }

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                // The group's own active and enabled state goes unchecked here. Unity leaves the
                // group out when the group is inactive or disabled, and also plays the toggle's
                // graphic transition.
                if (m_group != null && IsActive() && (m_isOn || !m_group.AnyTogglesOn() && !m_group.allowSwitchOff))
                {
                    m_isOn = true;
                    m_group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_isOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (Clickable(eventData)) isOn = !isOn;
        }

        void OnEnable() { if (m_group != null) m_group.Register(this); }
        void OnDisable() { if (m_group != null) m_group.m_toggles.Remove(this); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal List<Toggle> m_toggles = new List<Toggle>();

        internal void Register(Toggle toggle) { if (!m_toggles.Contains(toggle)) m_toggles.Add(toggle); }
        internal bool AnyTogglesOn() { return m_toggles.Exists(t => t.isOn); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            // There is no check that the toggle belongs to the group here. Unity throws an
            // ArgumentException when it does not.
            foreach (Toggle other in m_toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }
    }

    // value stays within its range and raises onValueChanged when it changes.
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        RectTransform m_fillRect;
        float m_minValue;
        float m_maxValue = 1f;
        float m_value;
        SliderEvent m_onValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_fillRect; } set { m_fillRect = value; } }
        public float maxValue { get { return m_maxValue; } set { m_maxValue = value; Set(m_value); } }
        public virtual float value { get { return m_value; } set { Set(value); } }
        public SliderEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }

        void Set(float input)
        {
            // Values are not rounded to whole numbers and the fill rect is not resized here.
            // Unity's slider does both when wholeNumbers is set and on each change.
            float newValue = Mathf.Clamp(input, m_minValue, m_maxValue);
            if (m_value == newValue) return;
            m_value = newValue;
            m_onValueChanged.Invoke(newValue);
        }
    }

    // text, set as if typed, passes each character through onValidateInput ('\0' drops it) and
    // raises onValueChanged; the Player ends an edit with onEndEdit.
    public class InputField : Selectable, IPointerClickHandler
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string m_text = "";
        char m_asteriskChar = '*';
        SubmitEvent m_onEndEdit = new SubmitEvent();
        OnChangeEvent m_onValueChanged = new OnChangeEvent();

        public OnValidateInput onValidateInput { get; set; }
        public char asteriskChar { get { return m_asteriskChar; } set { m_asteriskChar = value; } }
        public SubmitEvent onEndEdit { get { return m_onEndEdit; } set { m_onEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }

        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                // Only onValidateInput filters the text in this stub. Unity's field also applies
                // its character validation setting and its character limit.
                if (onValidateInput != null)
                {
                    string typed = value;
                    value = "";
                    foreach (char c in typed)
                    {
                        char accepted = onValidateInput(value, value.Length, c);
                        if (accepted != '\0') value += accepted;
                    }
                }
                if (m_text == value) return;
                m_text = value;
                m_onValueChanged.Invoke(m_text);
            }
        }

        // A click selects the field for editing.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
    }
}
