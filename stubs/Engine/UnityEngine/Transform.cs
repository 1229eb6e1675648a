// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy (parent, ordered
// children), local and world position, rotation and scale, and the RectTransform's anchors,
// pivot, size and rect as Unity computes them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        #region Hierarchy

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_parent) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
                m_localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (isActive && !wasActive) Messages.Activate(gameObject);
            else if (wasActive && !isActive) Messages.Deactivate(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place in this stub, unlike Unity, where a root transform
            // is reordered among the scene's root objects.
            if (m_parent == null) return;
            m_parent.m_children.Remove(this);
            m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // A child by name, or a path of names separated by '/'.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.m_children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        #endregion

        #region Position, rotation, scale

        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
        internal virtual Vector3 GetLocalPosition() { return m_localPosition; }
        internal virtual void SetLocalPosition(Vector3 value) { m_localPosition = value; }

        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Scales multiply axis by axis here. Unity's lossyScale also allows for rotation under a
        /// non-uniformly scaled parent, so the two can differ there.
        /// </summary>
        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition) + m_parent.position; }
            set
            {
                if (m_parent == null) { localPosition = value; return; }
                Vector3 local = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
                Vector3 scale = m_parent.lossyScale;
                localPosition = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
            }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void Rotate(Vector3 eulers) { m_localRotation = m_localRotation * Quaternion.Euler(eulers); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

        #endregion
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_sizeDelta = new Vector2(100f, 100f);
        Vector2 m_anchoredPosition;

        // Takes the place of a plain Transform in the hierarchy, as AddComponent<RectTransform> does.
        internal void TakeOver(Transform old)
        {
            m_parent = old.m_parent;
            m_children = old.m_children;
            foreach (Transform child in m_children) child.m_parent = this;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            m_localRotation = old.m_localRotation;
            m_localScale = old.m_localScale;
            m_gameObject = old.m_gameObject;
            SetLocalPosition(old.m_localPosition);
            old.m_destroyed = true;
        }

        public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
        public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
        public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
        public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
        public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }

        /// <summary>
        /// This is read-only in this stub. Unity's offsetMin and offsetMax also have setters that
        /// move anchoredPosition and change sizeDelta.
        /// </summary>
        public Vector2 offsetMin { get { return m_anchoredPosition - Vector2.Scale(m_sizeDelta, m_pivot); } }
        public Vector2 offsetMax { get { return m_anchoredPosition + Vector2.Scale(m_sizeDelta, Vector2.one - m_pivot); } }

        Rect ParentRect { get { return m_parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0); } }

        public Rect rect
        {
            get
            {
                Vector2 size = m_sizeDelta + Vector2.Scale(m_anchorMax - m_anchorMin, ParentRect.size);
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        // Where anchoredPosition (0, 0) lies in the parent: the anchors' point under the pivot.
        Vector2 AnchorReference
        {
            get
            {
                Rect p = ParentRect;
                Vector2 anchor = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
                return p.position + Vector2.Scale(p.size, anchor);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = m_anchoredPosition + AnchorReference;
            return new Vector3(p.x, p.y, m_localPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_anchoredPosition = (Vector2)value - AnchorReference;
            m_localPosition.z = value.z;
        }
    }
}
