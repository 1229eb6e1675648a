using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// Simple 2D linear gradient that will interpolate between the vertex colors currently on the graphic and a specified target color (topColor value).
	/// Vertex colors set on the Graphic before the gradient will replace the bottom color. 
	[AddComponentMenu("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect {
		/// The color of the top vertex of the gradient.
		/// The color of the bottom vertex of the gradient.
		public UnityEngine.Color32 topColor = UnityEngine.Color.white;
		public UnityEngine.Color32 bottomColor = UnityEngine.Color.black;
		

		/// Modifies the mesh.
		public override void ModifyMesh(VertexHelper helper) {
			// Inactive effects and empty meshes are left untouched, which also keeps vertexList[0]
			// from being read on an empty stream.
			if (!this.IsActive() || helper.currentVertCount == 0) {
				return;
			}

			List<UIVertex> vertexList = new List<UIVertex>();
			helper.GetUIVertexStream (vertexList);

			var maxY = vertexList [0].position.y;
			var minY = vertexList [0].position.y;
			for (int i = 1; i < vertexList.Count; i++) 
			{
				float y = vertexList[i].position.y;
				if(y > maxY) 
				{
					maxY = y;
				}
				else if(y < minY) 
				{
					minY = y;
				}
			}

			// Zero when every vertex shares one y; the lerp factor then falls back to 0.
			float height = maxY - minY;

			UIVertex vertex = new UIVertex();
			for (int i = 0; i < helper.currentVertCount; i++) 
			{
				helper.PopulateUIVertex(ref vertex, i);
				// The factor runs from 0 at the lowest vertex to 1 at the highest, so a quad
				// spanning y 0..100 gets bottomColor at 0 and topColor at 100.
				vertex.color = Color32.Lerp(bottomColor, topColor, height > 0f ? (vertex.position.y - minY) / height : 0f);
				helper.SetUIVertex(vertex, i);
			}
		}
	}
}
