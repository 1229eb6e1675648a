// Stand-in for UnityEngine.UI's mesh effects (BaseMeshEffect, Shadow) and VertexHelper, the
// vertices and triangles of a graphic's mesh that an effect rewrites. A Mesh keeps positions only.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }

        public abstract void ModifyMesh(VertexHelper vh);

        public virtual void ModifyMesh(Mesh mesh)
        {
            using (var vh = new VertexHelper(mesh))
            {
                ModifyMesh(vh);
                vh.FillMesh(mesh);
            }
        }
    }

    public class Shadow : BaseMeshEffect
    {
        Color m_effectColor = new Color(0f, 0f, 0f, 0.5f);
        Vector2 m_effectDistance = new Vector2(1f, -1f);

        public Color effectColor { get { return m_effectColor; } set { m_effectColor = value; } }
        public Vector2 effectDistance { get { return m_effectDistance; } set { m_effectDistance = value; } }

        // The shadow's copy of the vertices would only be drawn.
        public override void ModifyMesh(VertexHelper vh) { }
    }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_vertices = new List<UIVertex>();
        readonly List<int> m_indices = new List<int>();

        public VertexHelper() { }

        public VertexHelper(Mesh m)
        {
            // Only positions come across here. Unity's VertexHelper also copies the mesh's colors,
            // UVs, normals and tangents.
            foreach (Vector3 position in m.vertices) m_vertices.Add(new UIVertex { position = position });
            m_indices.AddRange(m.triangles);
        }

        public int currentVertCount { get { return m_vertices.Count; } }

        public void Clear() { m_vertices.Clear(); m_indices.Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_vertices[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_vertices[i] = vertex; }

        // Four corners in order: triangles 0-1-2 and 2-3-0.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_vertices.Count;
            m_vertices.AddRange(verts);
            m_indices.AddRange(new[] { start, start + 1, start + 2, start + 2, start + 3, start });
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            for (int i = 0; i < verts.Count; i++) m_indices.Add(m_vertices.Count + i);
            m_vertices.AddRange(verts);
        }

        // Three vertices for each triangle.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in m_indices) stream.Add(m_vertices[index]);
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            mesh.vertices = m_vertices.ConvertAll(v => v.position).ToArray();
            mesh.triangles = m_indices.ToArray();
        }

        /// <summary>
        /// Releases nothing in this stub. Unity's returns its pooled lists.
        /// </summary>
        public void Dispose() { }
    }
}
