// A plain stand-in for Unity's engine: Object, the base of everything the engine owns, with Unity's
// "fake null" (a destroyed Object compares == null), deferred Destroy, DontDestroyOnLoad and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName;

		// A component's name is its GameObject's.
		public string name {
			get { return this is Component c ? c.gameObject.objName : objName; }
			set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;
		public override int GetHashCode() => base.GetHashCode();

		// Removes a GameObject (with its children) or a single component at the end of the frame.
		public static void Destroy(Object obj) {
			if (obj != null) EngineHost.pendingDestroys.Add(obj);
		}
		// The same after this many seconds of scaled time.
		public static void Destroy(Object obj, float t) {
			if (t <= 0) Destroy(obj);
			else if (obj != null) EngineHost.timedDestroys.Add((obj, Time.time + t));
		}

		// Keeps a root object (and its children) across scene loads.
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.kept = true;
		}

		// A deep copy of the object with its children and components, placed at position/rotation and
		// woken at once. References into the copied tree point at the copies; others stay as they are.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(source, null, map);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			EngineHost.Wake(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.active = source.active;
			Transform from = source.transform, to = copy.transform;
			map[source] = copy;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			if (parent != null) to.Attach(parent);
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in from.children) CloneTree(child.gameObject, to, map);
			return copy;
		}

		// Engine types (declared in this assembly) keep all their fields; scripts their public and
		// [SerializeField] ones. The engine's own bookkeeping in Object, Component and MonoBehaviour is not copied.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (value is Array array) {
				var copy = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
				return copy;
			}
			return value;
		}
	}
}
