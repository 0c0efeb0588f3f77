// A plain stand-in for Unity's engine: Transform, a local position, rotation and scale under a parent,
// with the world pose composed through the parents, children found by name, and foreach over the children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		// The world scale along this transform's own axes, as Unity approximates it.
		public Vector3 lossyScale {
			get {
				Quaternion inverse = Quaternion.Inverse(rotation);
				return new Vector3((inverse * WorldScaled(Vector3.right)).x, (inverse * WorldScaled(Vector3.up)).y,
					(inverse * WorldScaled(Vector3.forward)).z);
			}
		}

		public Transform parent {
			get { return parentT; }
			set { SetParent(value); }
		}

		// Keeps the world position, rotation and scale.
		public void SetParent(Transform newParent) {
			if (ReferenceEquals(newParent, parentT)) return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 x = WorldScaled(Vector3.right), y = WorldScaled(Vector3.up), z = WorldScaled(Vector3.forward);
			parentT?.children.Remove(this);
			parentT = null;
			if ((object)newParent != null) Attach(newParent);
			rotation = worldRotation;
			position = worldPosition;
			Quaternion inverse = Quaternion.Inverse(localRotation);
			localScale = new Vector3((inverse * ParentUnscaled(x)).x, (inverse * ParentUnscaled(y)).y, (inverse * ParentUnscaled(z)).z);
			EngineHost.Wake(gameObject);
		}

		// Links under a parent, keeping the local values.
		internal void Attach(Transform newParent) {
			parentT = newParent;
			newParent.children.Add(this);
		}

		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		// A direct child by name, or a path "a/b" one level per name; inactive children too.
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		Vector3 TransformPoint(Vector3 p) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? inParent : parentT.TransformPoint(inParent);
		}

		Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 inParent = parentT == null ? p : parentT.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(localRotation) * (inParent - localPosition), localScale);
		}

		// A local direction rotated and scaled into the world (no translation).
		Vector3 WorldScaled(Vector3 v) {
			Vector3 inParent = localRotation * Vector3.Scale(localScale, v);
			return parentT == null ? inParent : parentT.WorldScaled(inParent);
		}

		// A world direction brought back into this transform's parent's space, undoing the parents' rotation and scale.
		Vector3 ParentUnscaled(Vector3 v) {
			if (parentT == null) return v;
			return Divide(Quaternion.Inverse(parentT.localRotation) * parentT.ParentUnscaled(v), parentT.localScale);
		}

		static Vector3 Divide(Vector3 v, Vector3 by) =>
			new Vector3(by.x == 0 ? 0 : v.x / by.x, by.y == 0 ? 0 : v.y / by.y, by.z == 0 ? 0 : v.z / by.z);
	}
}
