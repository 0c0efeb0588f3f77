// The console host: plays Unity's part for the game. It builds the scenes through Scenes.build, runs
// frames, and turns typed commands into input, one command a line; the tests drive it the same way.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host {
	private TextWriter output;
	private GameObject hovered; // the object the mouse is over
	private string lastError; // the last error printed in this command
	private int repeats; // how often it came again
	private static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public Host(TextWriter output) {
		this.output = output;
	}

	public void start() {
		EngineHost.SceneBuilder = name => {
			output.WriteLine("scene: " + name);
			Scenes.build(name);
		};
		EngineHost.LoadFirstScene("Startup");
	}

	public void run(TextReader input) {
		string line;
		while ((line = input.ReadLine()) != null && execute(line)) {
		}
	}

	// Runs one command; false when the loop should end.
	public bool execute(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) {
			return true;
		}
		try {
			switch (w[0]) {
				case "frames":
					frames(int.Parse(w[1], inv));
					say("frames: " + w[1] + ", time " + num(Time.time));
					break;
				case "click": click(w[1]); break;
				case "hover": hover(w[1]); break;
				case "drag": drag(w[1], num(w[2])); break;
				case "key":
					if (!Enum.TryParse(w[1], true, out KeyCode key)) {
						say("error: no key " + w[1]);
						break;
					}
					Input.PressKey(key);
					frames(1);
					say("key " + key);
					break;
				case "button":
					Input.PressButton(w[1]);
					frames(1);
					say("button " + w[1]);
					break;
				case "axis":
					Input.SetAxis(w[1], num(w[2]));
					say("axis " + w[1] + " " + w[2]);
					break;
				case "hit": hit(w); break;
				case "overlay":
					// The player opens the overlay (Shift+Tab): its callback is queued, no dialog is recorded.
					string dialog = Steamworks.SteamFriends.lastOverlayDialog;
					Steamworks.SteamFriends.ActivateGameOverlay("");
					Steamworks.SteamFriends.lastOverlayDialog = dialog;
					say("overlay opened");
					break;
				case "show": show(w[1]); break;
				case "scene": say("scene: " + SceneManager.GetActiveScene().name); break;
				case "quit": say("quit"); return false;
				default: say("error: unknown command " + w[0]); break;
			}
		} catch (IndexOutOfRangeException) {
			say("error: " + w[0] + " needs more arguments");
		} catch (FormatException) {
			say("error: bad number in: " + line.Trim());
		} catch (Exception e) {
			error(e);
		}
		if (repeats > 0) {
			say("error: " + repeats + " more times");
		}
		lastError = null;
		repeats = 0;
		if (Application.quitRequested) {
			say("quit: the game quit");
			return false;
		}
		return true;
	}

	// A script's exception, as Unity logs it; the same one again in this command is only counted.
	private void error(Exception e) {
		string text = "error: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim();
		if (text == lastError) {
			repeats++;
		} else {
			say(text);
			lastError = text;
		}
	}

	private void say(string text) {
		output.WriteLine(text);
	}

	private static float num(string s) {
		return float.Parse(s, inv);
	}

	private static string num(float f) {
		string s = f.ToString("0.###", inv);
		return s == "-0" ? "0" : s;
	}

	// Runs frames; the mouse stays over the hovered object (OnMouseOver each frame) while a ray would hit it.
	// mouse runs in the first frame where Unity sends mouse events, after the Starts and before the Updates.
	private void frames(int count, Action mouse = null) {
		Action events = () => {
			if (hovered != null && hittable(hovered)) {
				hovered.SendMessage("OnMouseOver");
			} else {
				leave();
			}
			mouse?.Invoke();
			mouse = null;
		};
		for (int i = 0; i < count && !Application.quitRequested; i++) {
			try {
				EngineHost.RunFrame(1f / 60f, events);
			} catch (Exception e) {
				error(e);
			}
		}
	}

	// Active, path-found object; inactive children are reached through their first active ancestor, and
	// "NAME#N" is the Nth child of that name (from 1), for the game's many "Player(Clone)".
	private static GameObject find(string path) {
		GameObject go = path.Contains('#') ? null : GameObject.Find(path);
		string[] names = path.Split('/');
		for (int i = 0; go == null && i < names.Length && !names[i].Contains('#'); i++) {
			GameObject root = GameObject.Find(string.Join("/", names, 0, i + 1));
			for (int j = i + 1; root != null && j < names.Length; j++) {
				string[] part = names[j].Split('#');
				int n = part.Length > 1 ? int.Parse(part[1], inv) : 1;
				Transform next = null;
				foreach (Transform child in root.transform) {
					if (child.name == part[0] && --n == 0) {
						next = child;
						break;
					}
				}
				root = next != null ? next.gameObject : null;
			}
			go = root;
		}
		return go;
	}

	private static bool hittable(GameObject go) {
		return go != null && go.activeInHierarchy && go.GetComponents<Collider2D>().Any(c => c.enabled);
	}

	// The object under the mouse for a mouse command, or null after printing why not.
	private GameObject target(string path) {
		GameObject go = find(path);
		if (go == null) {
			say("error: nothing found at " + path);
		} else if (!hittable(go)) {
			say("error: " + path + " has no enabled collider the mouse could hit");
			go = null;
		}
		return go;
	}

	private void leave() {
		if (hovered != null) {
			hovered.SendMessage("OnMouseExit");
		}
		hovered = null;
	}

	// Moves the mouse onto the object: exit from the last one, enter and over this one.
	private void moveTo(GameObject go) {
		Input.mousePosition = toScreen(go.transform.position);
		if (hovered != go) {
			leave();
			hovered = go;
			go.SendMessage("OnMouseEnter");
		}
		go.SendMessage("OnMouseOver");
	}

	// World point to screen pixels: the inverse of the main camera's orthographic projection.
	private static Vector3 toScreen(Vector3 world) {
		Camera cam = Camera.main;
		Vector3 v = cam != null ? cam.WorldToViewportPoint(world) : new Vector3(0.5f, 0.5f, 0);
		return new Vector3(v.x * Screen.width, v.y * Screen.height, 0);
	}

	private void hover(string path) {
		GameObject go = target(path);
		if (go != null) {
			frames(1, () => moveTo(go));
			say("hover " + path + ": " + tooltip());
		}
	}

	// The mouse goes onto the object and presses, in one frame.
	private void press(GameObject go) {
		frames(1, () => {
			moveTo(go);
			go.SendMessage("OnMouseDown");
		});
	}

	// Press on the object in one frame, release on it in the next.
	private void click(string path) {
		GameObject go = target(path);
		if (go == null) {
			return;
		}
		press(go);
		frames(1, () => {
			go.SendMessage("OnMouseUp");
			go.SendMessage("OnMouseUpAsButton");
		});
		say("click " + path + ": curtain " + CurtainControl.transitionState);
	}

	// Press on a slider, move to world x over 20 frames, hold 10, release (as a button only if still over it).
	private void drag(string path, float x) {
		GameObject go = target(path);
		if (go == null) {
			return;
		}
		press(go);
		Vector3 from = go.transform.position;
		for (int i = 1; i <= 30; i++) {
			Input.mousePosition = toScreen(new Vector3(Mathf.Lerp(from.x, x, Mathf.Min(i / 20f, 1)), from.y, 0));
			frames(1);
		}
		frames(1, () => {
			go.SendMessage("OnMouseUp");
			Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (Physics2D.OverlapPointAll(mouse).Any(c => c.gameObject == go)) {
				go.SendMessage("OnMouseUpAsButton");
			} else {
				leave();
			}
		});
		say("drag " + path + " to " + num(x) + ": at x " + num(go.transform.position.x) + ", " + tooltip());
	}

	private string tooltip() {
		GameObject box = GameObject.Find("CursorTextBox");
		TextMesh tm = box != null ? box.GetComponent<TextBoxControl>().textMesh : null;
		return tm == null || tm.color.a == 0 ? "no tooltip" : "tooltip \"" + tm.text + "\"";
	}

	private void hit(string[] w) {
		Collider2D a = collider(w[1]), b = collider(w[2]);
		if (a == null || b == null) {
			return;
		}
		Vector2 v = w.Length > 4 ? new Vector2(num(w[3]), num(w[4])) : new Vector2(0, 0);
		Physics2D.SendContact(a, b, v);
		say("hit " + w[1] + " " + w[2] + " (" + num(v.x) + ", " + num(v.y) + ")");
	}

	private Collider2D collider(string path) {
		GameObject go = find(path);
		Collider2D c = go != null ? go.GetComponent<Collider2D>() : null;
		if (c == null) {
			say("error: no collider at " + path);
		}
		return c;
	}

	// The object's state and each script's public fields.
	private void show(string path) {
		GameObject go = find(path);
		if (go == null) {
			say("error: nothing found at " + path);
			return;
		}
		string line = path + ": active " + go.activeSelf + (go.activeSelf && !go.activeInHierarchy ? " (hidden by a parent)" : "")
			+ ", position " + value(go.transform.position) + ", scale " + value(go.transform.localScale);
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		if (sr != null) {
			line += ", colour " + value(sr.color);
		}
		TextMesh tm = go.GetComponent<TextMesh>();
		Text ui = go.GetComponent<Text>();
		if (tm != null || ui != null) {
			line += ", text \"" + (tm != null ? tm.text : ui.text) + "\"" + (ui != null ? ", vertices " + ui.builtMesh.Count : "");
		}
		AudioSource[] sounds = go.GetComponents<AudioSource>();
		if (sounds.Length > 0) {
			line += ", sounds [" + string.Join(", ", sounds.Select(a => (a.isPlaying ? "playing " : "stopped ") + num(a.volume))) + "]";
		}
		Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
		if (rb != null) {
			line += ", velocity " + value(rb.velocity) + (rb.isKinematic ? " (kinematic)" : "");
		}
		string[] off = go.GetComponents<Behaviour>().Where(b => !b.enabled && !(b is MonoBehaviour)).Select(b => b.GetType().Name).ToArray();
		if (off.Length > 0) {
			line += ", switched off: " + string.Join(", ", off);
		}
		say(line);
		foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>().Where(m => !(m.GetType().Namespace ?? "").StartsWith("UnityEngine"))) {
			FieldInfo[] fields = script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			say("  " + script.GetType().Name + (script.enabled ? "" : " (disabled)") + ": "
				+ string.Join(", ", fields.Select(f => f.Name + " " + value(f.GetValue(script)))));
		}
	}

	private static string value(object v) {
		switch (v) {
			case null: return "null";
			case string s: return "\"" + s + "\"";
			case float f: return num(f);
			case Vector2 p: return "(" + num(p.x) + ", " + num(p.y) + ")";
			case Vector3 p: return "(" + num(p.x) + ", " + num(p.y) + ", " + num(p.z) + ")";
			case Color c: return "(" + num(c.r) + ", " + num(c.g) + ", " + num(c.b) + ", " + num(c.a) + ")";
			case UnityEngine.Object o: return o == null ? "null" : o.name;
			case IEnumerable list:
				object[] items = list.Cast<object>().ToArray();
				return "[" + string.Join(", ", items.Take(10).Select(value)) + (items.Length > 10 ? ", ... " + items.Length + " in all" : "") + "]";
			default: return v.ToString();
		}
	}
}
