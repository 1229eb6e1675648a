/*
 * UI Graphic that builds an empty mesh and ignores dirty marks, so it takes part in raycasts
 * without drawing.
 */
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
    public NonDrawingGraphic()
    {
    }

    public override void SetMaterialDirty()
    {
    }

    public override void SetVerticesDirty()
    {
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
} // class NonDrawingGraphic
