/*
 * Outlines a UI graphic by drawing four copies of its mesh behind the original, offset by
 * effectDistance with each combination of signs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/ToJ Outline", 15)]
public class ToJOutline : Shadow
{                 
	protected ToJOutline()
	{}

	/// <summary>
	/// Modify the mesh to have an outline.
	/// </summary>
	
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!this.IsActive())
			return;

		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);
		
		// Room for the original plus four copies.
		var neededCapacity = verts.Count * 5;
		if (verts.Capacity < neededCapacity)
			verts.Capacity = neededCapacity;


		int start = 0;
		int end = verts.Count;

		int vertCount = verts.Count;
		
		// Each call recolours and offsets the given range and appends unchanged copies after it;
		// the next range is those copies, so the original ends up last.
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);
		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);
		
		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);
		
		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

		Text currentText = GetComponent<Text>();
		if (currentText != null && currentText.material.shader == Shader.Find("Text Effects/Fancy Text"))
		{
			// Only outline vertices lose uv1: with 60 original vertices the list holds 300, so
			// indices 0 to 239 change.
			for (int i = 0; i < verts.Count - vertCount; i++)
			{
				UIVertex v = verts[i];
				v.uv1 = new Vector2(0,0);
				verts[i] = v;
			}
		}

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
}
