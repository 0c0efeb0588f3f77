// A plain stand-in for Unity's engine: PlayerPrefs of ints, kept in a file in
// Application.persistentDataPath (one "key<TAB>value" a line) so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, int> values;
		static string loadedFrom;

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value) {
			Values[key] = value;
			File.WriteAllLines(loadedFrom, values.Select(p => p.Key + "\t" + p.Value));
		}

		// Read again from the file on next use (EngineHost.Reset: a restart).
		internal static void Reload() { values = null; }

		static Dictionary<string, int> Values {
			get {
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (values != null && file == loadedFrom) return values;
				values = new Dictionary<string, int>();
				loadedFrom = file;
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file)) {
						string[] parts = line.Split('\t');
						if (parts.Length == 2 && int.TryParse(parts[1], out int v)) values[parts[0]] = v;
					}
				return values;
			}
		}
	}
}
