// A plain stand-in for Unity's engine: Component (a part of a GameObject), Behaviour (one that can be
// enabled) and MonoBehaviour (a script, whose message methods the frame loop finds by name).
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag => go.tag;

		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		// Calls the named parameterless method (private ones too) at once; the scripts only pass a delay of 0.
		public void Invoke(string methodName, float time) {
			if (!EngineHost.Call(this, methodName, EngineHost.none))
				print("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
		}

		public static void print(object message) => Console.Error.WriteLine(message);
	}
}
