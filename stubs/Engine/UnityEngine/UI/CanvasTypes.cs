// Stand-in for the UI types that Unity keeps in namespace UnityEngine (CanvasGroup, CanvasRenderer,
// UIVertex, TextGenerator, TextGenerationSettings). Nothing is drawn: they hold their values.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        float m_alpha = 1f;
        bool m_interactable = true;
        bool m_blocksRaycasts = true;

        public float alpha { get { return m_alpha; } set { m_alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_interactable; } set { m_interactable = value; } }
        public bool blocksRaycasts { get { return m_blocksRaycasts; } set { m_blocksRaycasts = value; } }
    }

    public sealed class CanvasRenderer : Component
    {
        float m_alpha = 1f;

        public float GetAlpha() { return m_alpha; }
        public void SetAlpha(float alpha) { m_alpha = alpha; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public bool resizeTextForBestFit;
        public Vector2 generationExtents;
    }

    // Text is not measured: it fits its extents at the size asked for.
    public sealed class TextGenerator
    {
        public Rect rectExtents { get; private set; }
        public int fontSizeUsedForBestFit { get; private set; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            rectExtents = new Rect(0f, 0f, settings.generationExtents.x, settings.generationExtents.y);
            fontSizeUsedForBestFit = settings.fontSize;
            return true;
        }
    }
}
