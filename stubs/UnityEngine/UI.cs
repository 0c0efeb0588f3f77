// A plain stand-in for Unity's engine: UI graphics and mesh effects. Nothing is drawn, but a Text builds
// a simple mesh (one quad of six vertices per character) at the end of a frame in which it changed, and
// the mesh effects on its object modify it, as Unity's canvas rebuild does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public struct UIVertex {
		public Vector3 position;
		public Color32 color;
		public Vector2 uv0;
		public Vector2 uv1;
	}

	public class TextGenerator {
		public int characterCountVisible { get; internal set; }
	}
}

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
	}
}

namespace UnityEngine.UI {
	public abstract class Graphic : UIBehaviour {
		static Material defaultMaterial;
		Material _material;
		bool dirty = true;

		public virtual Material material {
			get => _material ?? (defaultMaterial ??= new Material(Shader.Find("UI/Default")));
			set { _material = value; SetVerticesDirty(); }
		}
		/// <summary>Stand-in-only: the mesh built at the end of the last frame in which this graphic changed.</summary>
		public List<UIVertex> builtMesh { get; private set; } = new List<UIVertex>();

		public virtual void SetVerticesDirty() => dirty = true;

		// The graphic's own mesh before the effects run.
		internal virtual void populateMesh(List<UIVertex> verts) { }

		/// <summary>Rebuilds every changed graphic on an active object: its mesh, then each enabled mesh effect on its object in order.</summary>
		internal static void RebuildDirty() {
			foreach (Graphic g in EngineHost.Live<Graphic>()) {
				if (!g.dirty || !g.IsActive()) continue;
				g.dirty = false;
				List<UIVertex> verts = new List<UIVertex>();
				g.populateMesh(verts);
				VertexHelper vh = new VertexHelper(verts);
				foreach (BaseMeshEffect effect in g.GetComponents<BaseMeshEffect>())
					if (effect.enabled) effect.ModifyMesh(vh);
				g.builtMesh = vh.stream;
			}
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		internal const float charWidth = 1, charHeight = 1;
		string _text = "";

		public string text {
			get => _text;
			set { if (_text != (value ?? "")) { _text = value ?? ""; SetVerticesDirty(); } }
		}
		public TextGenerator cachedTextGenerator => new TextGenerator { characterCountVisible = _text.Length };

		// Two triangles per character, characters side by side from x = 0.
		internal override void populateMesh(List<UIVertex> verts) {
			for (int i = 0; i < _text.Length; i++) {
				float x0 = i * charWidth, x1 = x0 + charWidth;
				foreach ((float x, float y) in new[] { (x0, 0f), (x0, charHeight), (x1, charHeight), (x1, charHeight), (x1, 0f), (x0, 0f) })
					verts.Add(new UIVertex { position = new Vector3(x, y, 0), color = Color.white, uv0 = new Vector2(x - x0, y / charHeight) });
			}
		}
	}

	public class Image : MaskableGraphic {
		public float fillAmount { get; set; } = 1;
	}

	/// <summary>A mesh under construction, kept as a triangle list.</summary>
	public class VertexHelper {
		internal List<UIVertex> stream;
		internal VertexHelper(List<UIVertex> stream) { this.stream = stream; }

		public void GetUIVertexStream(List<UIVertex> output) { output.Clear(); output.AddRange(stream); }
		public void Clear() => stream = new List<UIVertex>();
		public void AddUIVertexTriangleStream(List<UIVertex> verts) => stream.AddRange(verts);
	}

	public abstract class BaseMeshEffect : UIBehaviour {
		protected Graphic graphic => GetComponent<Graphic>();
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect {
		Color _effectColor = new Color(0, 0, 0, 0.5f);
		Vector2 _effectDistance = new Vector2(1, -1);

		protected Shadow() { }

		public Color effectColor {
			get => _effectColor;
			set { _effectColor = value; if (graphic != null) graphic.SetVerticesDirty(); }
		}
		public Vector2 effectDistance {
			get => _effectDistance;
			set { _effectDistance = value; if (graphic != null) graphic.SetVerticesDirty(); }
		}

		/// <summary>One shadow copy of the mesh, drawn behind it.</summary>
		public override void ModifyMesh(VertexHelper vh) {
			if (!IsActive()) return;
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}

		/// <summary>
		/// Each vertex from start to end is appended again unchanged, and the one in place is moved by (x, y)
		/// and takes the colour. So the shadow copy stays in front (drawn first) and the clean copy follows.
		/// </summary>
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y) {
			for (int i = start; i < end; i++) {
				UIVertex v = verts[i];
				verts.Add(v);
				v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
				v.color = color;
				verts[i] = v;
			}
		}
	}
}
