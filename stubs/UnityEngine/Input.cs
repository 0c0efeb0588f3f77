// A plain stand-in for Unity's engine: Input, fed by the host. Axes hold the value set; a pressed button
// or key is down during the next frame only.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input {
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<string> buttonsDown = new HashSet<string>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }   // screen pixels, 1920x1080

		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

		// Stand-in-only, for the host.
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void PressButton(string name) { buttonsDown.Add(name); }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }

		internal static void EndFrame() {
			buttonsDown.Clear();
			keysDown.Clear();
		}

		internal static void Reset() {
			axes.Clear();
			buttonsDown.Clear();
			keysDown.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
