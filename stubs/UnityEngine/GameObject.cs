// A plain stand-in for Unity's engine: GameObject, a named, tagged, layered object with an active flag,
// a Transform and components, found by name or path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept, isPrefab;

		public GameObject(string name) {
			this.name = name;
			EngineHost.objects.Add(this);
			transform = (Transform)Attach(new Transform());
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf => active;
		// Active only if every parent is.
		public bool activeInHierarchy {
			get {
				for (Transform t = transform; (object)t != null; t = t.parentT)
					if (!t.gameObject.active) return false;
				return true;
			}
		}

		// An object that becomes active for the first time wakes its scripts.
		public void SetActive(bool value) {
			active = value;
			if (value) EngineHost.Wake(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (c is MonoBehaviour mb && activeInHierarchy) EngineHost.Awake(mb);
			return c;
		}

		// Adds a component without waking it.
		internal Component Attach(Component c) {
			c.go = this;
			components.Add(c);
			EngineHost.components.Add(c);
			return c;
		}

		// Looked up by class or interface; a real null when there is none.
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		// This object's components, then its active children's, depth first.
		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found) {
			found.AddRange(go.components.OfType<T>());
			foreach (Transform child in go.transform.children)
				if (child.gameObject.active) Collect(child.gameObject, found);
		}

		// Calls the named method on each script of this (active) object, with the value when it takes one.
		public void SendMessage(string methodName) => Send(methodName, EngineHost.none);
		public void SendMessage(string methodName, object value) => Send(methodName, new[] { value });

		void Send(string methodName, object[] args) {
			if (!activeInHierarchy) return;
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
				EngineHost.Call(mb, methodName, args);
		}

		// An active object by name, or by path "a/b/c" whose first name may be any active object.
		public static GameObject Find(string name) {
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject go in EngineHost.objects) {
				if (go.destroyed || go.isPrefab || go.name != first || !go.activeInHierarchy) continue;
				Transform t = slash < 0 ? go.transform : go.transform.Find(name.Substring(slash + 1));
				if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
