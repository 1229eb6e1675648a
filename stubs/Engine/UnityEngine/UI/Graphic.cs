// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Text, Image, RawImage): they
// hold what they would show; nothing is drawn.
using System;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        Color m_color = Color.white;
        Material m_material;

        public virtual Color color { get { return m_color; } set { m_color = value; } }
        public virtual Material material { get { return m_material; } set { m_material = value; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

        // The fade ends at once: nothing is drawn in between.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            GetComponent<CanvasRenderer>().SetAlpha(alpha);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";
        int m_fontSize = 14;
        bool m_bestFit;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = m_fontSize, resizeTextForBestFit = m_bestFit, generationExtents = extents };
        }
    }

    public class Image : MaskableGraphic
    {
        Sprite m_sprite;
        [NonSerialized] Sprite m_overrideSprite;

        public Sprite sprite { get { return m_sprite; } set { m_sprite = value; } }

        // Read back, it is the sprite shown: the override when set, else sprite.
        public Sprite overrideSprite
        {
            get { return m_overrideSprite != null ? m_overrideSprite : m_sprite; }
            set { m_overrideSprite = value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_texture;
        Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_texture; } set { m_texture = value; } }
        public Rect uvRect { get { return m_uvRect; } set { m_uvRect = value; } }
    }
}
