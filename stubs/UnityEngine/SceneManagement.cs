// A plain stand-in for Unity's engine: SceneManager and Scene. A load only marks the scene; EngineHost
// loads it at the end of the frame.
namespace UnityEngine.SceneManagement {
	public struct Scene {
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager {
		internal static string activeName = "", pending;

		public static void LoadScene(string sceneName) { pending = sceneName; }
		public static Scene GetActiveScene() => new Scene(activeName);
	}
}
