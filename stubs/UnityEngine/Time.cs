// A plain stand-in for Unity's engine: Time, set by EngineHost at the start of each frame.
namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float smoothDeltaTime => deltaTime;
		// Scaled time since the start.
		public static float time { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float seconds) {
			unscaledDeltaTime = seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}

		internal static void Reset() {
			deltaTime = unscaledDeltaTime = time = 0;
			timeScale = 1f;
		}
	}
}
