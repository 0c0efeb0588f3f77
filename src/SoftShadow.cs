using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[AddComponentMenu("UI/ToJ Effects/Soft Shadow", 3)]
public class SoftShadow : Shadow
{
	[SerializeField] private float m_BlurSpread = 1f;
	[SerializeField] bool m_OnlyInitialCharactersDropShadow = true;

	protected SoftShadow()
	{}

	#region Properties

	public float blurSpread
	{ 
		get { return m_BlurSpread; }
		set { m_BlurSpread = value; if (graphic != null) graphic.SetVerticesDirty(); }
	}

	public bool onlyInitialCharactersDropShadow
	{ 
		get { return m_OnlyInitialCharactersDropShadow; }
		set { m_OnlyInitialCharactersDropShadow = value; if (graphic != null) graphic.SetVerticesDirty(); }
	}

	#endregion
	
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!this.IsActive())
			return;
		
		// Shadow copies end up at the front of the list and the original text at the back, so the
		// text draws on top.
		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);
		
		int vertCount = verts.Count;
		Text currentText = GetComponent<Text>();
		
		//Get vertices for the shadow
		List<UIVertex> shadowVerts = new List<UIVertex>();
		if (onlyInitialCharactersDropShadow)
		{
			// Six vertices per visible character, so this takes the last characterCountVisible*6
			// vertices and shadows only those characters.
			shadowVerts = verts.GetRange(vertCount - currentText.cachedTextGenerator.characterCountVisible*6,  currentText.cachedTextGenerator.characterCountVisible*6);
		} else {
			// This aliases verts, so the shadow passes also grow verts.
			shadowVerts = verts;
		}
		
		//Get shadow color
		Color shadowColor = effectColor;
		// Nine shadow layers overlap, so each gets a quarter of the alpha.
		shadowColor.a /= 4;
		
		//Apply main shadow
		int currentStartCount = 0;
		int currentEndCount = shadowVerts.Count;
		ApplyShadowZeroAlloc(shadowVerts, shadowColor, currentStartCount, shadowVerts.Count, effectDistance.x, effectDistance.y);
		
		//Add more shadow to give a blur effect
		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				// Offset (0,0) would repeat the main shadow.
				if (i != 0 || j != 0)
				{
					// Each pass offsets only the block added by the previous pass. With
					// effectDistance (1,-1) and blurSpread 1, the offsets run from (0,-2) to
					// (2,0).
					currentStartCount = currentEndCount;
					currentEndCount = shadowVerts.Count;
					ApplyShadowZeroAlloc(shadowVerts, shadowColor, currentStartCount, shadowVerts.Count, effectDistance.x + i * blurSpread, effectDistance.y + j * blurSpread);
				}
			}
		}
		
		//Remove shadow non related to initialCharacters
		if (onlyInitialCharactersDropShadow)
		{
			//Remove elements from the list to keep only the newly generate shadow
			shadowVerts.RemoveRange(shadowVerts.Count - currentText.cachedTextGenerator.characterCountVisible*6,  currentText.cachedTextGenerator.characterCountVisible*6);
			
			//Put back verts to make the orignal text appear
			shadowVerts.AddRange(verts);
			
		}

		//If the shader is the Text Effect shader, remove uv2 from the fake characters
		if (currentText.material.shader == Shader.Find("Text Effects/Fancy Text"))
		{
			// Only the leading shadow vertices are cleared; the original text keeps its uv1.
			for (int i = 0; i < shadowVerts.Count - vertCount; i++)
			{
				UIVertex v = shadowVerts[i];
				v.uv1 = new Vector2(0,0);
				shadowVerts[i] = v;
			}
		}
		
		
		vh.Clear();
		vh.AddUIVertexTriangleStream(shadowVerts);
	}

}
