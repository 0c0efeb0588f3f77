/*
 * Runs a paged tutorial overlay that survives scene loads. The current page index selects, from
 * parallel arrays, the button name that advances the page, a rectangle left open by four overlay
 * pieces, and whether a fifth piece covers that rectangle. Clicks reach proceedTutorial as button
 * names: the current page's target name advances the page, and the cancel name resets. When a
 * Battle scene loads during the tutorial, Update calls pause(false) once the curtain is still.
 * targetButton, overlayPos and coverHole need an entry for every page in textPages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TutorialControl : MonoBehaviour {
	public GameObject tutorial;
	public GameObject cancelTutorialButton;
	public Text pageNumber;

	public Camera cam;
	public GameObject[] overlay;

	public GameObject[] textPages;

	public static bool tutorialOn = false; // true if tutorial is playing, prevents player from exit
	private int curPage;
	private Vector2 screenSize;

	/// <summary>
	/// Set by OnLevelWasLoaded and cleared in Update, so pause(false) runs once per Battle load.
	/// </summary>
	private bool pauseWhenReady;

	// button that advances to next tutorial
	private string[] targetButton = {
		"tutorialNextButton", "soloModeButton", "tutorialNextButton", "tutorialNextButton",
		"tutorialNextButton", "tutorialNextButton", "tutorialNextButton", "tutorialNextButton",
		"tutorialNextButton", "tutorialNextButton", "tutorialNextButton", "battleButton",
		"tutorialNextButton", "tutorialNextButton", "tutorialNextButton"
	};

	private Vector4[] overlayPos = { // x pos, y pos, width, height
		new Vector4(0f, 0f, 1f, 0f), new Vector4(-4.5f, 1f, 4f, 4f), new Vector4(-3f, 6f, 3f, 6f),
		new Vector4(-5.6f, 8.6f, 2.5f, 2.5f), new Vector4(-5.6f, 6f, 2.5f, 2.5f), new Vector4(-5.6f, 3.4f, 2.5f, 2.5f),
		new Vector4(-0.4f, 7.3f, 2.5f, 5.2f), new Vector4(-3f, 6f, 8f, 8f), new Vector4(0f, 0f, 1f, 0f),
		new Vector4(6f, 5.85f, 9.5f, 6.5f), new Vector4(0, -4.2f, 19f, 12.5f), new Vector4(13f, 0f, 3.5f, 3.5f),
		new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 1f, 0f)
	};

	// gameobject covers hole
	private bool[] coverHole = {
		false, false, true, true,
		true, true, true, false,
		false, true, false, false,
		false, false, false
	};
		

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);

		// World position of the top-right screen corner; setHole takes the visible area to span
		// from -screenSize to +screenSize on each axis.
		screenSize = cam.ScreenToWorldPoint (new Vector2(Screen.width, Screen.height)); // max side of screen

		// Starts at 0 on first run; startTutorial sets it to 1.
		if (!PlayerPrefs.HasKey("TutorialClicked")) {
			PlayerPrefs.SetInt ("TutorialClicked", 0);
		}
	}

	void Update() {
		// pause when tutorial is ready to start
		if (tutorialOn && CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
			if (pauseWhenReady) {
				GameObject.Find("GameController").GetComponent<GameControl>().pause(false);
				pauseWhenReady = false;
			}
		}
	}

	void OnLevelWasLoaded() {
		if (tutorialOn) {
			if (SceneManager.GetActiveScene().name == "Battle") {
				pauseWhenReady = true;
			}
		}

	}

	private void reset() {
		// The current page must be hidden before curPage goes back to 0, or it would stay visible.
		textPages[curPage].SetActive(false);
		setHole (0f, 0f, 1f, 0f);
		curPage = 0;
		pageNumber.text = "Tutorial Page: " + (curPage + 1) + " / " + textPages.Length;
		tutorial.SetActive(false);
		tutorialOn = false;

	}

	/// <summary>
	/// Left and right pieces sit at the hole's side edges and top and bottom pieces at its top and
	/// bottom edges, each scaled out to the screen edge. Example: (-4.5, 1, 4, 4) puts the sides at
	/// x = -6.5 and -2.5 and the top and bottom at y = 3 and -1. A height of 0, as in (0, 0, 1, 0),
	/// leaves no open area.
	/// </summary>
	private void setHole(float posX, float posY, float width, float height) {
		// x is left, y is bottom
		overlay[0].transform.position = new Vector3(posX - width / 2f, 0f, 0f); 
		overlay[1].transform.position = new Vector3(posX + width / 2f, 0f, 0f);
		overlay[2].transform.position = new Vector3(posX, posY + height / 2f, 0f);
		overlay[3].transform.position = new Vector3(posX, posY - height / 2f, 0f);

		overlay[0].transform.localScale = new Vector3(screenSize.x + overlay[0].transform.position.x, screenSize.y * 2f, 1f);
		overlay[1].transform.localScale = new Vector3(screenSize.x - overlay[1].transform.position.x, screenSize.y * 2f, 1f);
		overlay[2].transform.localScale = new Vector3(width, screenSize.y - overlay[2].transform.position.y, 1f);
		overlay[3].transform.localScale = new Vector3(width, screenSize.y + overlay[3].transform.position.y, 1f);

		// overlay a square fully covering the hole
		if (coverHole [curPage]) {
			overlay [4].SetActive (true);
			overlay [4].transform.position = new Vector3 (posX - width / 2f, posY, 1f);
			overlay [4].transform.localScale = new Vector3 (width, height, 1f);
		} 
		else {
			overlay [4].SetActive (false);
		}
	}

	public void setCancelButtonPosX(float newPos) {
		Vector3 pos = cancelTutorialButton.transform.position;
		pos.x = newPos;
		cancelTutorialButton.transform.position = pos;
	}

	public void proceedTutorial(string button) {

		// Checked before the target name, so cancel works on every page.
		if (button == "cancelTutorialButton") { // cancel button is always clickable
			reset();
		}

		else if (button == targetButton [curPage]) { // if clicked correct next button

			// On the last page, completion is recorded only if not already set, and the game is
			// paused again after reset.
			if (curPage < textPages.Length - 1) {
				textPages [curPage].SetActive (false); // set cur page off
				curPage++; // proceed

				// update text
				textPages [curPage].SetActive (true);
				pageNumber.text = "Tutorial Page: " + (curPage + 1) + " / " + textPages.Length;

				Vector4 vals = overlayPos [curPage];
				setHole (vals[0], vals[1], vals[2], vals[3]);
			
			}
			else { // end and setTutorialComplete
				SteamControl steam = GameObject.Find ("SteamController").GetComponent<SteamControl>();
				if (!steam.getTutorialComplete()) {
					steam.updateTutorialComplete();
				}
				reset();
				GameObject.Find ("GameController").GetComponent<GameControl> ().pause (true);
			}
		}


	}

	public void startTutorial() {
		tutorialOn = true;
		tutorial.SetActive(true);
		PlayerPrefs.SetInt ("TutorialClicked", 1);
		GameObject.Find ("Buttons/TutorialButton").transform.Find ("MenuGlow").gameObject.SetActive (false);
		// Uses curPage as it stands, which is 0 at first start and after reset.
		Vector4 vals = overlayPos[curPage];
		setHole (vals[0], vals[1], vals[2], vals[3]);
		pageNumber.text = "Tutorial Page: " + (curPage + 1) + " / " + textPages.Length;
		textPages[curPage].SetActive(true);

	}
}
