/*
 * Base for mesh effects that rewrite a UI graphic's vertices. The subclass edits a vertex list and
 * says whether it holds triangles or quads, and ModifyMesh rebuilds the mesh from that list. The
 * mesh is read as a triangle stream, passed to ModifyVertices and then written back; an empty
 * result clears the mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class MeshEffect : UnityEngine.UI.BaseMeshEffect
{
    #region 属性
    public enum MeshMode
    {
        Triangles,
        Quads
    }

    public abstract MeshMode GetMode();
    public abstract void ModifyVertices(List<UIVertex> verts);
    #endregion

    #region public method
    public override void ModifyMesh(Mesh mesh)
    {
        if (!IsActive())
            return;

        var verts = new System.Collections.Generic.List<UIVertex>();
        using (var helper = new VertexHelper(mesh))
        {
            helper.GetUIVertexStream(verts);
        }

        ModifyVertices(verts);

        //It is a Mesh effect under Mask causing problem 
        if (verts.Count == 0)
        {
            mesh.Clear();
            return;
        }

        try
        {
            using (var helper = new VertexHelper())
            {
                switch (GetMode())
                {
                    case MeshMode.Triangles: helper.AddUIVertexTriangleStream(verts); break;
                    case MeshMode.Quads:
                        {
                            // Quad mode takes the vertices in groups of four and ignores any left
                            // over beyond a multiple of four; each quad is added in reverse order,
                            // so eight vertices give two quads.
                            var count = verts.Count / 4;
                            for (var i = 0; i < count; ++i)
                            {
                                var vi = i * 4;
                                helper.AddUIVertexQuad(new UIVertex[]
                                {
                            verts[vi + 3],
                            verts[vi + 2],
                            verts[vi + 1],
                            verts[vi + 0]
                                });
                            }
                            break;
                        }
                }
                helper.FillMesh(mesh);
            }
        }
        catch (System.ArgumentOutOfRangeException e)
        {
            // An index out of range during the rebuild is logged as a warning, and FillMesh is
            // never reached.
            Debug.LogWarning("Out of range??? " + e.ToString());
        }
    }
    #endregion
}
