// Stand-in for UnityEngine.UI.ScrollRect: a drag or a scroll moves the content on the enabled
// axes; normalizedPosition reads and sets where the content stands within its scrollable range
// (x: 0 left, 1 right; y: 0 bottom, 1 top); a move raises onValueChanged. The content is taken to
// hang from the view's top left, as a scroll view's content does.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        RectTransform m_content;
        bool m_horizontal = true;
        bool m_vertical = true;
        MovementType m_movementType = MovementType.Elastic;
        bool m_inertia = true;
        Vector2 m_velocity;
        ScrollRectEvent m_onValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_content; } set { m_content = value; } }
        public bool horizontal { get { return m_horizontal; } set { m_horizontal = value; } }
        public bool vertical { get { return m_vertical; } set { m_vertical = value; } }
        public MovementType movementType { get { return m_movementType; } set { m_movementType = value; } }
        public bool inertia { get { return m_inertia; } set { m_inertia = value; } }
        public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }
        public ScrollRectEvent onValueChanged { get { return m_onValueChanged; } set { m_onValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { Move(eventData.delta); }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        // A wheel turned up moves the content down.
        public virtual void OnScroll(PointerEventData data) { Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y)); }

        void Move(Vector2 delta)
        {
            if (m_content == null) return;
            Vector2 position = m_content.anchoredPosition;
            if (m_horizontal) position.x += delta.x;
            if (m_vertical) position.y += delta.y;
            if (m_movementType != MovementType.Unrestricted)
            {
                Vector2 hidden = Hidden();
                position = new Vector2(Mathf.Clamp(position.x, -hidden.x, 0f), Mathf.Clamp(position.y, 0f, hidden.y));
            }
            MoveTo(position);
        }

        // How far the content reaches past the view: x scrolls from 0 to -hidden.x, y from
        // hidden.y (bottom shown) to 0 (top shown).
        Vector2 Hidden()
        {
            Vector2 view = ((RectTransform)transform).rect.size, size = m_content.rect.size;
            return new Vector2(Mathf.Max(0f, size.x - view.x), Mathf.Max(0f, size.y - view.y));
        }

        float GetNormalized(int axis)
        {
            if (m_content == null) return 0f;
            Vector2 hidden = Hidden(), position = m_content.anchoredPosition;
            if (axis == 0) return hidden.x > 0f ? -position.x / hidden.x : 0f;
            return hidden.y > 0f ? 1f - position.y / hidden.y : 0f;
        }

        void SetNormalized(float value, int axis)
        {
            if (m_content == null) return;
            Vector2 hidden = Hidden(), position = m_content.anchoredPosition;
            if (axis == 0) position.x = -value * hidden.x;
            else position.y = (1f - value) * hidden.y;
            MoveTo(position);
        }

        void MoveTo(Vector2 position)
        {
            if (position == m_content.anchoredPosition) return;
            m_content.anchoredPosition = position;
            m_onValueChanged.Invoke(normalizedPosition);
        }
    }
}
