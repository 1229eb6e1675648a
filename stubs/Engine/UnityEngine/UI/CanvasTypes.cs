// Stands in for the UI types that Unity keeps in namespace UnityEngine: CanvasGroup, CanvasRenderer,
// UIVertex, TextGenerator and TextGenerationSettings. Nothing is drawn: they hold their values.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }

    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;

        public float GetAlpha()
        {
            return m_Alpha;
        }

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }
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

    // Text is not measured: it fits its extents at the font size asked for.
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
