// A plain stand-in for an outside text effect: LimitVisibleCharacters from the text-effects package
// that BetterOutline, ToJOutline and SoftShadow come from. It shows only the first characters of a Text.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/ToJ Effects/Limit Visible Characters")]
public class LimitVisibleCharacters : BaseMeshEffect {
	[SerializeField] private int m_VisibleCharacterCount;

	public int visibleCharacterCount {
		get { return m_VisibleCharacterCount; }
		set { m_VisibleCharacterCount = value; if (graphic != null) graphic.SetVerticesDirty(); }
	}

	// Each character is a quad of six vertices; those past the count are dropped.
	public override void ModifyMesh(VertexHelper vh) {
		if (!IsActive())
			return;

		List<UIVertex> verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);
		int keep = Mathf.Clamp(m_VisibleCharacterCount * 6, 0, verts.Count);
		verts.RemoveRange(keep, verts.Count - keep);
		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
}
