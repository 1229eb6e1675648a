// Stands in for UnityEngine.UI.ScrollRect: a drag or scroll moves the content on the enabled axes;
// normalizedPosition reads and sets where the content stands within its scrollable range (0 at
// the left and at the bottom, 1 at the right and at the top); a move raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField]
        private bool m_Inertia = true;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_Velocity;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public bool inertia
        {
            get { return m_Inertia; }
            set { m_Inertia = value; }
        }

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            Move(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }

        // A wheel turned up moves the content down.
        public virtual void OnScroll(PointerEventData data)
        {
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            Move(delta);
        }

        void Move(Vector2 delta)
        {
            if (m_Content == null)
                return;
            Vector2 position = m_Content.anchoredPosition;
            if (m_Horizontal)
                position.x += delta.x;
            if (m_Vertical)
                position.y += delta.y;
            if (m_MovementType != MovementType.Unrestricted)
            {
                Vector2 hidden = HiddenSize();
                position.x = Mathf.Clamp(position.x, -hidden.x, 0f);
                position.y = Mathf.Clamp(position.y, 0f, hidden.y);
            }
            SetContentPosition(position);
        }

        // The content is pinned at the top left of the view: x runs from 0 to -hidden.x as it
        // scrolls right, y from hidden.y (bottom shown) to 0 (top shown).
        Vector2 HiddenSize()
        {
            Vector2 view = ((RectTransform)transform).rect.size;
            Vector2 size = m_Content.rect.size;
            return new Vector2(Mathf.Max(0f, size.x - view.x), Mathf.Max(0f, size.y - view.y));
        }

        float GetNormalized(int axis)
        {
            if (m_Content == null)
                return 0f;
            Vector2 hiddenSize = HiddenSize();
            float hidden = axis == 0 ? hiddenSize.x : hiddenSize.y;
            if (hidden <= 0f)
                return 0f;
            Vector2 position = m_Content.anchoredPosition;
            return axis == 0 ? -position.x / hidden : 1f - position.y / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (m_Content == null)
                return;
            Vector2 position = m_Content.anchoredPosition;
            Vector2 hiddenSize = HiddenSize();
            float hidden = axis == 0 ? hiddenSize.x : hiddenSize.y;
            if (axis == 0)
                position.x = -value * hidden;
            else
                position.y = (1f - value) * hidden;
            SetContentPosition(position);
        }

        void SetContentPosition(Vector2 position)
        {
            if (position == m_Content.anchoredPosition)
                return;
            m_Content.anchoredPosition = position;
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
