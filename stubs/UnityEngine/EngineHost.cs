// A plain stand-in for Unity's engine: EngineHost is a stand-in-only class (Unity has none) for the host
// program and the tests. It holds every object, runs the frame loop and the scene loads that Unity's
// player runs, and makes prefab assets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine {
	public static class EngineHost {
		internal static readonly List<GameObject> objects = new List<GameObject>();       // in creation order
		internal static readonly List<Component> components = new List<Component>();     // in creation order
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<(Object obj, float time)> timedDestroys = new List<(Object, float)>();
		internal static readonly object[] none = new object[0];
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The host's builder: creates the named scene's objects.
		public static Action<string> SceneBuilder;
		// True while SceneBuilder runs: AddComponent, SetActive and Instantiate do not wake scripts then.
		public static bool IsBuilding { get; private set; }

		// The boot scene, loaded the same way as a LoadScene at the end of a frame.
		public static void LoadFirstScene(string name) => Load(name);

		// inputEvents runs where Unity sends its mouse events: after the Starts, before the Updates.
		public static void RunFrame(float seconds = 1f / 60f, Action inputEvents = null) {
			Time.Advance(seconds);
			foreach (MonoBehaviour mb in Scripts())
				if (mb.awoken && !mb.started && Runs(mb)) { mb.started = true; Logged(mb, "Start"); }
			inputEvents?.Invoke();
			// as Unity does, what the mouse events made starts before the Updates, unless it is being destroyed;
			// a script made from here on starts only next frame, so this one list serves the Updates too
			MonoBehaviour[] scripts = Scripts();
			foreach (MonoBehaviour mb in scripts)
				if (mb.awoken && !mb.started && Runs(mb) && !Doomed(mb)) { mb.started = true; Logged(mb, "Start"); }
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && Runs(mb)) Logged(mb, "Update");
			foreach (MonoBehaviour mb in scripts)
				if (mb.started && Runs(mb)) Logged(mb, "LateUpdate");
			foreach (var due in timedDestroys.Where(d => d.time <= Time.time).ToArray()) {
				timedDestroys.Remove(due);
				Object.Destroy(due.obj);
			}
			ParticleSystem.AdvanceAll(Time.deltaTime);
			while (pendingDestroys.Count > 0) {
				Object[] list = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object obj in list) DestroyNow(obj);
			}
			Purge();
			Graphic.RebuildDirty();
			if (SceneManager.pending != null) Load(SceneManager.pending);
			Input.EndFrame();
		}

		// Turns a root object (and its children) into a prefab asset: never found, updated, woken or
		// removed by a scene load. Its copies are ordinary objects.
		public static GameObject MakePrefab(GameObject go) {
			go.isPrefab = true;
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
			return go;
		}

		// Wipes every object and prefab, input, time, physics, the scene name and the quit flag (for tests).
		// PlayerPrefs are read again from their file, as after a restart.
		public static void Reset() {
			foreach (GameObject go in objects) go.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			objects.Clear();
			components.Clear();
			pendingDestroys.Clear();
			timedDestroys.Clear();
			IsBuilding = false;
			SceneManager.activeName = "";
			SceneManager.pending = null;
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Application.quitRequested = false;
			PlayerPrefs.Reload();
		}

		// Live components of type T (class or interface) on scene objects, active or not, in creation order.
		internal static IEnumerable<T> Live<T>() {
			foreach (Component c in components.ToArray())
				if (!c.destroyed && !c.go.isPrefab && c is T t) yield return t;
		}

		// Wakes (Awake) every script not yet awake on this object and its active children, if it is active.
		internal static void Wake(GameObject go) {
			if (IsBuilding || go.isPrefab || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>()) Awake(mb);
		}

		internal static void Awake(MonoBehaviour mb) {
			if (IsBuilding || mb.awoken || mb.go.isPrefab) return;
			mb.awoken = true;
			Call(mb, "Awake", none);
		}

		// Calls a script's method by name, private ones too, with the arguments it takes (or none).
		// False when it has no such method.
		internal static bool Call(MonoBehaviour mb, string name, object[] args) {
			MethodInfo m = Method(mb.GetType(), name, args.Length);
			if (m == null && args.Length > 0) { m = Method(mb.GetType(), name, 0); args = none; }
			m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			return m != null;
		}

		// A script's error is logged, as Unity does, and the frame goes on.
		static void Logged(MonoBehaviour mb, string name) {
			try { Call(mb, name, none); }
			catch (Exception e) { Console.Error.WriteLine("error in " + mb.GetType().Name + "." + name + ": " + e); }
		}

		static MethodInfo Method(Type type, string name, int parameters) {
			if (methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
			return methods[(type, name, parameters)] = found;
		}

		// Destroyed in this frame: the script, its object or an object above it.
		static bool Doomed(MonoBehaviour mb) {
			for (Transform t = mb.transform; (object)t != null; t = t.parentT)
				if (pendingDestroys.Contains(t.gameObject)) return true;
			return pendingDestroys.Contains(mb);
		}

		static MonoBehaviour[] Scripts() => components.OfType<MonoBehaviour>().ToArray();

		// Enabled, on an active scene object, not destroyed.
		static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && !mb.go.isPrefab && mb.go.activeInHierarchy;

		// Destroys every root not kept, builds the scene without waking it, wakes the new objects in creation
		// order, then sends OnLevelWasLoaded to every live script, kept and new. Starts follow next frame.
		static void Load(string name) {
			SceneManager.pending = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.isPrefab && !go.kept && (object)go.transform.parentT == null) DestroyNow(go);
			Purge();
			SceneManager.activeName = name;
			IsBuilding = true;
			try { SceneBuilder?.Invoke(name); }
			finally { IsBuilding = false; }
			foreach (MonoBehaviour mb in Scripts())
				if (!mb.destroyed && mb.go.activeInHierarchy) Awake(mb);
			foreach (MonoBehaviour mb in Scripts())
				if (mb.awoken && !mb.destroyed && !mb.go.isPrefab && mb.go.activeInHierarchy) Call(mb, "OnLevelWasLoaded", none);
		}

		static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			if (obj is GameObject go) {
				go.transform.parentT?.children.Remove(go.transform);
				MarkDestroyed(go);
			}
			else if (obj is Component c) {
				if (c is Transform) return;
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		static void Purge() {
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}
	}
}
