/*
 * Draws an outline by adding eight offset, recolored copies of the text mesh behind the original.
 * Four copies are diagonal and four lie on the axes, all built in place in one vertex list that is
 * then written back to the VertexHelper.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Text))]
[AddComponentMenu("UI/ToJ Effects/Better Outline", 0)]
public class BetterOutline : Shadow {
    protected BetterOutline() {
    }

    public override void ModifyMesh(VertexHelper vh) {
        if(!IsActive()) {
            return;
        }

        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        int originalCount = verts.Count;

        int start = 0;
        int end = 0;

        for(int x = -1; x <= 1; x++) {
            for(int y = -1; y <= 1; y++) {
                if(x == 0 || y == 0) continue;
                start = end;
                end = verts.Count;
                // Each pass shifts and recolors the range from start to the current end, and
                // appends an unshifted copy after it. The original therefore always stays last,
                // behind eight copies. Diagonals are scaled by 0.707, about 1/√2, so a distance of
                // (1,1) puts each diagonal copy about 1 unit from the centre.
                ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, x * effectDistance.x * 0.707f, y * effectDistance.y * 0.707f);
            }
        }
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, 0);
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, 0);
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance.y);
        start = end;
        end = verts.Count;
        ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance.y);

        // Fix for fancy text
        if(GetComponent<Text>().material.shader == Shader.Find("Text Effects/Fancy Text")) {
            // The first verts.Count - originalCount vertices, 8N for N original ones, are the
            // outline copies. Only their uv1 is zeroed.
            for(int i = 0; i < verts.Count - originalCount; i++) {
                var vert = verts[i];
                vert.uv1 = new Vector2(0, 0);
                verts[i] = vert;
            }
        }

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
