// A plain stand-in for Unity's engine: Application (a real folder for saved data, a quit flag for the
// host) and Screen (a fixed 1920x1080).
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public static int targetFrameRate { get; set; } = -1;

		// PERSISTENT_DATA_PATH when set, else a folder under the user's home; created when missing.
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ragdoll-fighting");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		// Stand-in-only: raised by Quit(); the host's loop reads it.
		public static bool quitRequested { get; internal set; }
		public static void Quit() { quitRequested = true; }
	}

	public static class Screen {
		public static int width => 1920;
		public static int height => 1080;
	}
}
