/*
 * Colors a UI graphic's vertices with a vertical gradient. It finds the highest and lowest vertex
 * Y, then blends each vertex from bottomColor to topColor by how high it sits in that span.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// 最上色 / 最下色
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseVertexEffect
{
	[SerializeField]
	private Color32 topColor = Color.white;
	[SerializeField]
	private Color32 bottomColor = Color.black;

	public override void ModifyVertices(List<UIVertex> vertexList)
	{
		if (!IsActive())
			return;

		var count = vertexList.Count;
		if (count > 0)
		{  
			// 求出最高点与最低点
			float bottomY, topY;
			bottomY = topY = vertexList[0].position.y;
			for (int i = 1; i < count; i++)
			{
				float y = vertexList[i].position.y;
				if (y > topY)
				{
					topY = y;
				}
				else if (y < bottomY)
				{
					bottomY = y;
				}
			}

			// For vertices from Y −10 to 30 the height is 40, so a vertex at Y 10 is rated 20 out
			// of 40.
			float height = topY - bottomY;
			for (int i = 0; i < count; i++)
			{
				UIVertex uiVertex = vertexList[i];

				// 每个顶点按比例计算颜色
				float lerpFactor = GD.GetInterRate(uiVertex.position.y - bottomY, height,1);

				// 计算加权值
				uiVertex.color = Color32.Lerp(bottomColor, topColor, lerpFactor);
				vertexList[i] = uiVertex;
			}
		}
	}
}
