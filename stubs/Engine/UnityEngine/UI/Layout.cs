// Stand-in for UnityEngine.UI's layout and canvas components (LayoutElement, GridLayoutGroup,
// CanvasScaler, Mask): they hold their settings. GridLayoutGroup places its active children in
// cells from the upper left, row by row, when they change; nothing is scaled or clipped.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        bool m_ignoreLayout;
        float m_preferredWidth = -1f;
        float m_preferredHeight = -1f;

        public virtual bool ignoreLayout { get { return m_ignoreLayout; } set { m_ignoreLayout = value; } }
        public virtual float preferredWidth { get { return m_preferredWidth; } set { m_preferredWidth = value; } }
        public virtual float preferredHeight { get { return m_preferredHeight; } set { m_preferredHeight = value; } }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        Vector2 m_cellSize = new Vector2(100f, 100f);
        Vector2 m_spacing = Vector2.zero;
        readonly List<Transform> m_laidOut = new List<Transform>();

        public Vector2 cellSize { get { return m_cellSize; } set { m_cellSize = value; m_laidOut.Clear(); } }
        public Vector2 spacing { get { return m_spacing; } set { m_spacing = value; m_laidOut.Clear(); } }

        // As the canvas rebuilds a dirty layout before drawing: only when the children changed, so
        // a tween that moves a child is not undone.
        void LateUpdate()
        {
            var children = new List<Transform>();
            foreach (Transform child in transform)
            {
                LayoutElement element = child.GetComponent<LayoutElement>();
                if (child.gameObject.activeSelf && (element == null || !element.ignoreLayout)) children.Add(child);
            }
            if (children.Count == m_laidOut.Count && children.TrueForAll(c => m_laidOut.Contains(c))) return;
            m_laidOut.Clear();
            m_laidOut.AddRange(children);
            float width = ((RectTransform)transform).rect.width;
            int columns = Mathf.Max(1, Mathf.FloorToInt((width + m_spacing.x + 0.001f) / (m_cellSize.x + m_spacing.x)));
            for (int i = 0; i < children.Count; i++)
            {
                RectTransform cell = children[i] as RectTransform;
                if (cell == null) continue;
                cell.anchorMin = cell.anchorMax = new Vector2(0f, 1f);
                cell.sizeDelta = m_cellSize;
                cell.anchoredPosition = new Vector2((m_cellSize.x + m_spacing.x) * (i % columns) + m_cellSize.x * cell.pivot.x,
                    -(m_cellSize.y + m_spacing.y) * (i / columns) - m_cellSize.y * (1f - cell.pivot.y));
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        Vector2 m_referenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution { get { return m_referenceResolution; } set { m_referenceResolution = value; } }
    }

    public class Mask : UIBehaviour
    {
    }
}
