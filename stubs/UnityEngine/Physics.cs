// A plain stand-in for Unity's engine: 2D physics without simulation. Bodies keep their velocities and
// forces only change them; contacts come from the host through Physics2D.SendContact.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		const float step = 0.02f; // Unity's fixed time step

		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; } // degrees per second
		public float mass { get; set; } = 1;
		public float gravityScale { get; set; } = 1;
		public bool isKinematic { get; set; }

		/// <summary>The body's angle in degrees: its transform's z rotation.</summary>
		public float rotation {
			get => transform.eulerAngles.z;
			set { Vector3 e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}
		public Vector2 position {
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}

		// A kinematic body ignores forces, as in Unity.
		public void AddForce(Vector2 force) { if (!isKinematic) velocity += force * (step / mass); }
		public void AddTorque(float torque) { if (!isKinematic) angularVelocity += torque * (step / mass) * Mathf.Rad2Deg; } // mass as inertia
		public void AddForceAtPosition(Vector2 force, Vector2 position) {
			AddForce(force);
			Vector2 r = position - this.position;
			AddTorque(r.x * force.y - r.y * force.x);
		}
	}

	public class Collider2D : Behaviour {
		/// <summary>Its object's SpriteRenderer bounds when that shows a sprite, else a unit box at its position scaled by lossyScale.</summary>
		public Bounds bounds {
			get {
				SpriteRenderer sr = GetComponent<SpriteRenderer>();
				if (sr != null && sr.sprite != null) return sr.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), 0));
			}
		}
		/// <summary>The Rigidbody2D on its object, else on its nearest parent that has one.</summary>
		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		internal bool live => this != null && enabled && gameObject.activeInHierarchy;
	}

	public class BoxCollider2D : Collider2D { }

	public struct ContactPoint2D {
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
	}

	/// <summary>What one side of a contact is told about the other side.</summary>
	public class Collision2D {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get; internal set; }
		public Rigidbody2D rigidbody { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
	}

	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody { get; set; }
	}
	public class AnchoredJoint2D : Joint2D {
		public Vector2 anchor { get; set; }
		public Vector2 connectedAnchor { get; set; }
	}
	public class HingeJoint2D : AnchoredJoint2D {
		public JointAngleLimits2D limits { get; set; }
	}
	public class SpringJoint2D : AnchoredJoint2D {
		public float distance { get; set; } = 1;
	}
	public class FixedJoint2D : AnchoredJoint2D { }

	public struct JointAngleLimits2D {
		public float min { get; set; }
		public float max { get; set; }
	}

	public class ConstantForce2D : Behaviour {
		public Vector2 force { get; set; }
	}

	public static class Physics2D {
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

		public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) {
			if (ignore) ignored.Add((a, b));
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}
		static bool isIgnored(Collider2D a, Collider2D b) => ignored.Contains((a, b)) || ignored.Contains((b, a));

		/// <summary>Enabled colliders on active objects whose bounds overlap the box with corners a and b.</summary>
		public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b) {
			Vector2 lo = new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
			Vector2 hi = new Vector2(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
			return EngineHost.Live<Collider2D>().Where(c => c.live && overlaps(c.bounds, lo, hi)).ToArray();
		}

		/// <summary>Stand-in-only: enabled colliders on active objects whose bounds hold the point, newest first.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point) =>
			EngineHost.Live<Collider2D>().Where(c => c.live && overlaps(c.bounds, point, point)).Reverse().ToArray();

		static bool overlaps(Bounds b, Vector2 lo, Vector2 hi) {
			Vector3 min = b.min, max = b.max;
			return min.x <= hi.x && max.x >= lo.x && min.y <= hi.y && max.y >= lo.y;
		}

		/// <summary>
		/// Stand-in-only: the host reports a contact between two colliders. Unless the pair is ignored, either
		/// collider is disabled or inactive, or one side is on layer Debris and the other not on Wall, each side's
		/// scripts get OnCollisionEnter2D with a Collision2D about the other side (relativeVelocity as given for a,
		/// negated for b).
		/// </summary>
		public static void SendContact(Collider2D a, Collider2D b, Vector2 relativeVelocity) {
			if (a == null || b == null || !a.live || !b.live || isIgnored(a, b)) return;
			int debris = LayerMask.NameToLayer("Debris"), wall = LayerMask.NameToLayer("Wall");
			int la = a.gameObject.layer, lb = b.gameObject.layer;
			if ((la == debris && lb != wall) || (lb == debris && la != wall)) return;

			Vector2 ca = a.bounds.center, cb = b.bounds.center;
			Vector2 point = (ca + cb) * 0.5f;
			Vector2 normal = (ca - cb).normalized;
			if (normal == Vector2.zero) normal = Vector2.up;
			Collision2D toA = about(b, point, normal, relativeVelocity);
			Collision2D toB = about(a, point, -normal, -relativeVelocity);
			a.gameObject.SendMessage("OnCollisionEnter2D", toA);
			b.gameObject.SendMessage("OnCollisionEnter2D", toB);
		}

		static Collision2D about(Collider2D other, Vector2 point, Vector2 normal, Vector2 relativeVelocity) =>
			new Collision2D {
				gameObject = other.gameObject, transform = other.transform, rigidbody = other.attachedRigidbody,
				relativeVelocity = relativeVelocity,
				contacts = new[] { new ContactPoint2D { point = point, normal = normal } },
			};

		internal static void Reset() {
			gravity = new Vector2(0, -9.81f);
			ignored.Clear();
		}
	}
}
