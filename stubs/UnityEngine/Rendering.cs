// A plain stand-in for Unity's engine: renderers, sprites, text meshes, cameras, shaders and materials.
// Nothing is drawn; renderers keep their settings and report bounds, cameras map screen and world points.
using System.Linq;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// A box of the given size centred at the transform, scaled by |lossyScale|.
		internal Bounds boxAtTransform(Vector3 size) {
			Vector3 s = transform.lossyScale;
			return new Bounds(transform.position, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), size.z * Mathf.Abs(s.z)));
		}
	}

	public class SpriteRenderer : Renderer {
		public Color color { get; set; } = Color.white;
		public Sprite sprite { get; set; }
		/// <summary>The sprite's bounds placed at the transform; zero-sized without a sprite.</summary>
		public override Bounds bounds => boxAtTransform(sprite != null ? sprite.bounds.size : Vector3.zero);
	}

	public class MeshRenderer : Renderer {
		internal const float charWidth = 0.25f, charHeight = 0.5f;
		/// <summary>With a TextMesh on its object: as wide as its text at a fixed width per character; else zero-sized.</summary>
		public override Bounds bounds {
			get {
				TextMesh tm = GetComponent<TextMesh>();
				int chars = tm != null && tm.text != null ? tm.text.Length : 0;
				return boxAtTransform(chars > 0 ? new Vector3(chars * charWidth, charHeight, 0) : Vector3.zero);
			}
		}
	}

	/// <summary>A blank placeholder image of a given size, centred at 0.</summary>
	public class Sprite : Object {
		public Bounds bounds { get; private set; }
		/// <summary>Stand-in-only: makes a blank sprite of this size (the host's stand-in for an image asset).</summary>
		public static Sprite Create(float width, float height) =>
			new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(width, height, 0)) };
	}

	public class TextMesh : Component {
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	/// <summary>An orthographic camera looking along +z; its view is centred on its position.</summary>
	public class Camera : Behaviour {
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main => EngineHost.Live<Camera>()
			.FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f,
				(p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}
	}

	public class Shader : Object {
		static readonly System.Collections.Generic.Dictionary<string, Shader> shaders = new System.Collections.Generic.Dictionary<string, Shader>();
		/// <summary>The shader of that name (one shared instance per name).</summary>
		public static Shader Find(string name) {
			if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
		public static void WarmupAllShaders() { }
	}

	public class Material : Object {
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
	}
}
