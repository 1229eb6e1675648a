// Stand-in for UnityEngine.UI's layout and canvas components (LayoutElement, GridLayoutGroup,
// CanvasScaler, Mask): they hold their settings; nothing is laid out, scaled or clipped.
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

        public Vector2 cellSize { get { return m_cellSize; } set { m_cellSize = value; } }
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
