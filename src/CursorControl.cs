using UnityEngine;

/// <summary>
/// Drives this scene's gamepad cursors: moves each by its gamepad's axes and sends the UIObject under
/// it the gamepad counterparts of the mouse events. Gamepads are numbered from 1.
/// </summary>
public class CursorControl : MonoBehaviour {
	// Index gamepad - 1; refilled by each scene's CursorController.
	public static GameObject[] cursors = new GameObject[4];
	public static TextBoxControl[] textBoxes = new TextBoxControl[4];
	// Properties in the inspector:
	public TextBoxControl[] gamepadTextBoxes; // One per cursor, in gamepad order; each one's gamepad field is its cursor.
	public float cursorSpeed = 10f; // World units per second at full tilt.

	private UIObject[] overObjects = new UIObject[4]; // What each cursor is over.
	private UIObject[] downObjects = new UIObject[4]; // What each cursor pressed.
	private bool[] fireHeld = new bool[4];

	void Awake() {
		cursors = new GameObject[4];
		textBoxes = new TextBoxControl[4];
		for (int i = 0; i < gamepadTextBoxes.Length; i++) {
			cursors[i] = gamepadTextBoxes[i].gamepad;
			textBoxes[i] = gamepadTextBoxes[i];
		}
	}

	void Update() {
		for (int i = 0; i < gamepadTextBoxes.Length; i++) {
			GameObject cursor = gamepadTextBoxes[i].gamepad;
			if (!cursor.activeInHierarchy) {
				continue;
			}
			string gamepad = "Gamepad" + (i + 1) + "-";

			// Unscaled time, so the cursors also move in the pause menu.
			Vector3 move = new Vector3(Input.GetAxisRaw(gamepad + "Horizontal"), Input.GetAxisRaw(gamepad + "Vertical"), 0);
			cursor.transform.position += move * cursorSpeed * Time.unscaledDeltaTime;

			UIObject over = findUIObject(cursor.transform.position);
			if (over != overObjects[i]) {
				if (isAlive(overObjects[i])) {
					overObjects[i].gamepadExit(gamepadTextBoxes[i], i + 1);
				}
				overObjects[i] = over;
				if (over != null) {
					over.gamepadEnter(gamepadTextBoxes[i], i + 1);
				}
			}
			if (over != null) {
				over.gamepadOver(gamepadTextBoxes[i], i + 1);
			}

			// A held button reads as a non-zero axis; a press lasting a single frame still counts.
			bool fire = Input.GetButtonDown(gamepad + "Fire") || Input.GetAxisRaw(gamepad + "Fire") != 0;
			if (fire && !fireHeld[i]) {
				downObjects[i] = over;
				if (over != null) {
					over.gamepadDown(gamepadTextBoxes[i], i + 1);
				}
			} else if (!fire && fireHeld[i]) {
				// released on the object that was pressed, wherever the cursor is now
				if (isAlive(downObjects[i])) {
					downObjects[i].gamepadUp(gamepadTextBoxes[i], i + 1);
				}
				downObjects[i] = null;
			}
			fireHeld[i] = fire;
		}
	}

	// The newest UIObject whose collider holds the point.
	private UIObject findUIObject(Vector2 point) {
		foreach (Collider2D coll in Physics2D.OverlapPointAll(point)) {
			UIObject uiObject = coll.GetComponent<UIObject>();
			if (uiObject != null) {
				return uiObject;
			}
		}
		return null;
	}

	private bool isAlive(UIObject uiObject) {
		return (uiObject as Object) != null;
	}

	// Uses only inspector fields, so it works before this script's Awake.
	public void toggleAllCursors(bool show) {
		for (int i = 0; i < gamepadTextBoxes.Length; i++) {
			if (!show) {
				// a hidden cursor leaves what it was over
				if (isAlive(overObjects[i])) {
					overObjects[i].gamepadExit(gamepadTextBoxes[i], i + 1);
				}
				overObjects[i] = null;
				downObjects[i] = null;
			}
			gamepadTextBoxes[i].gamepad.SetActive(show);
		}
	}

	public void hideAllTextBoxes() {
		for (int i = 0; i < gamepadTextBoxes.Length; i++) {
			gamepadTextBoxes[i].setText(string.Empty);
		}
		GameObject.Find("CursorTextBox").GetComponent<TextBoxControl>().setText(string.Empty);
	}
}
