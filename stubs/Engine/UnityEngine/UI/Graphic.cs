// Stand-in for UnityEngine.UI's graphics (Graphic, MaskableGraphic, Text, Image, RawImage): they
// hold what they would show; nothing is drawn. As the canvas does before it draws, a graphic whose
// vertices are dirty builds its mesh once a frame (a quad for its rect; a Text, a quad for each
// character on one line) and hands it to the mesh effects on its object.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : EventSystems.UIBehaviour
    {
        static readonly List<Graphic> s_dirty = new List<Graphic>();

        static Graphic()
        {
            EngineLoop.Frame += Rebuild;
            EngineLoop.Resetting += s_dirty.Clear;
        }

        Color m_color = Color.white;
        Material m_material;

        public virtual Color color { get { return m_color; } set { m_color = value; } }
        public virtual Material material { get { return m_material; } set { m_material = value; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void SetVerticesDirty() { if (!s_dirty.Contains(this)) s_dirty.Add(this); }
        public virtual void SetMaterialDirty() { }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.Clear();
            vh.AddUIVertexQuad(Quad(r.xMin, r.yMin, r.xMax, r.yMax));
        }

        protected UIVertex[] Quad(float xMin, float yMin, float xMax, float yMax)
        {
            Color32 c = m_color;
            return new[]
            {
                new UIVertex { position = new Vector3(xMin, yMin), color = c }, new UIVertex { position = new Vector3(xMin, yMax), color = c },
                new UIVertex { position = new Vector3(xMax, yMax), color = c }, new UIVertex { position = new Vector3(xMax, yMin), color = c }
            };
        }

        // An inactive graphic waits until it is active; an effect's exception is logged.
        static void Rebuild()
        {
            s_dirty.RemoveAll(g => g == null);
            foreach (Graphic g in s_dirty.ToArray())
            {
                if (!g.IsActive()) continue;
                s_dirty.Remove(g);
                var vh = new VertexHelper();
                try
                {
                    g.OnPopulateMesh(vh);
                    foreach (BaseMeshEffect effect in g.GetComponents<BaseMeshEffect>()) effect.ModifyMesh(vh);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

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

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == (value ?? "")) return;
                m_text = value ?? "";
                SetVerticesDirty();
            }
        }

        public int fontSize { get { return m_fontSize; } set { m_fontSize = value; } }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            vh.Clear();
            for (int i = 0; i < m_text.Length; i++)
                vh.AddUIVertexQuad(Quad(r.xMin + i * m_fontSize, r.yMax - m_fontSize, r.xMin + (i + 1) * m_fontSize, r.yMax));
        }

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
