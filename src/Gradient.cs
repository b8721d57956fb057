using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect {
	public Color32 topColor = Color.white;
	public Color32 bottomColor = Color.black;

	public override void ModifyMesh(VertexHelper vh) {
		if (!IsActive())
			return;

		//顶点的数目
		int vertexCount = vh.currentVertCount;
		// Empty meshes have no vertices to read, and reading vertexList[0] below would fail.
		if (vertexCount == 0)
			return;

		//将vh中的顶点读出来放进List<UIVertex>,后面直接修改这个List就好
		List<UIVertex> vertexList = new List<UIVertex>();
		for (int i = 0; i < vertexCount; i++) {
			UIVertex vertex=new UIVertex();

			vh.PopulateUIVertex(ref vertex, i);
			vertexList.Add(vertex);
		}

		//找出最上方和最下方的Y轴点
		//用作之后的颜色插值
		float topY = vertexList[0].position.y;
		float bottomY = vertexList[0].position.y;
		for (int i = 1; i < vertexCount; i++) {
			float y = vertexList[i].position.y;
			// The 'else if' is safe because both bounds start at the first vertex, so a value
			// cannot be above topY and below bottomY at once.
			if (y > topY) {
				topY = y;
			} else if (y < bottomY) {
				bottomY = y;
			}
		}

		// A zero height (all vertices at the same y) would make the lerp factor 0/0, so it takes the
		// bottom colour.
		float height = topY - bottomY;

		//修改List vertexList裡的颜色
		for (int i = 0; i < vertexCount; i++) {
			UIVertex uiVertex=vertexList[i];
			//按顶点高度在最下方(0)到最上方(1)之间插值 bottomColor 到 topColor
			uiVertex.color=Color32.Lerp(bottomColor, topColor, height > 0 ? (uiVertex.position.y - bottomY) / height : 0f);
			vh.SetUIVertex(uiVertex,i);
		}
	}
}
