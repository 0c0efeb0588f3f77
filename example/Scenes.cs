// Stands in for the Unity scenes and prefabs, which these sources lack: each scene's objects are built
// here in code, with blank placeholder sprites, holding what the scripts look up by name and the fields
// the Unity inspector would fill. This file holds the kit, the scene dispatch, the boot scene's
// non-item objects and the menu scenes; Items.cs holds the items, prefabs, Battle and Tournament.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes {
	static readonly Color[] buttonColors = { Color.white, new Color(0.8f, 0.8f, 0.8f), new Color(0.6f, 0.6f, 0.6f) };
	static readonly Dictionary<(float, float), Sprite> blanks = new Dictionary<(float, float), Sprite>();

	// Kit: used by both scene files.
	public static GameObject obj(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent.transform);
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static Sprite blank(float width, float height) {
		if (!blanks.TryGetValue((width, height), out Sprite s)) {
			s = blanks[(width, height)] = Sprite.Create(width, height);
		}
		return s;
	}

	public static SpriteRenderer sprite(GameObject go, float width = 1, float height = 1) {
		SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = blank(width, height);
		return sr;
	}

	public static ButtonControl button(GameObject parent, string name, string function, string buttonName = "",
		bool sceneChange = false, bool isBackButton = false, float x = 0, float y = 0) {
		GameObject go = obj(name, parent, x, y);
		sprite(go, 2, 1);
		go.AddComponent<BoxCollider2D>();
		sprite(obj("ButtonTint", go), 2, 1);
		ButtonControl bc = go.AddComponent<ButtonControl>();
		bc.buttonFunction = function;
		bc.buttonName = buttonName;
		bc.sceneChange = sceneChange;
		bc.isBackButton = isBackButton;
		bc.colors = (Color[])buttonColors.Clone();
		return bc;
	}

	// The builder the engine calls on each scene load.
	public static void build(string name) {
		switch (name) {
			case "Startup": startup(); break;
			case "Intro": intro(); break;
			case "Menu": menu(); break;
			case "Settings": settings(); break;
			case "ModeSelect": modeSelect(); break;
			case "Setup": setup(); break;
			case "StageSelect": stageSelect(); break;
			case "Battle": battle(); break;
			case "Tournament": tournament(); break;
			default: throw new System.ArgumentException("no scene named " + name);
		}
	}

	// A textbox: Left, Center and Right box parts and a Text child; gamepad null makes it the mouse tooltip.
	static TextBoxControl textBox(string name, GameObject parent, GameObject gamepad) {
		GameObject go = obj(name, parent);
		TextBoxControl box = go.AddComponent<TextBoxControl>();
		box.gamepad = gamepad;
		box.colors = new Color[] { new Color(0, 0, 0, 0), new Color(0, 0, 0, 0.75f), Color.white };
		box.left = obj("Left", go);
		box.center = obj("Center", go);
		box.right = obj("Right", go);
		foreach (GameObject part in new[] { box.left, box.center, box.right }) {
			sprite(part, 0.5f, 0.8f);
		}
		box.text = obj("Text", go);
		box.textMesh = box.text.AddComponent<TextMesh>();
		box.textRend = box.text.AddComponent<MeshRenderer>();
		return box;
	}

	// A UI text (its effects are added after it).
	static Text text(string name, GameObject parent, string content, float x = 0, float y = 0) {
		Text t = obj(name, parent, x, y).AddComponent<Text>();
		t.text = content;
		return t;
	}

	static T effect<T>(Text t, float distance) where T : Shadow {
		T e = t.gameObject.AddComponent<T>();
		e.effectColor = new Color(0, 0, 0, 0.5f);
		e.effectDistance = new Vector2(distance, distance);
		return e;
	}

	// The per-scene CursorController: four gamepad cursors, each with its own gamepad textbox.
	public static CursorControl cursorController() {
		GameObject go = obj("CursorController");
		CursorControl cc = go.AddComponent<CursorControl>();
		cc.gamepadTextBoxes = new TextBoxControl[4];
		for (int i = 0; i < 4; i++) {
			GameObject cursor = obj("Cursor" + (i + 1), go, -6 + 4 * i, -9);
			cc.gamepadTextBoxes[i] = textBox("TextBox", cursor, cursor);
		}
		return cc;
	}

	// Boot scene: everything kept across scenes (the items' part is in Items.cs).
	static void startup() {
		obj("StartupController").AddComponent<StartupControl>();
		GameObject music = obj("MusicController");
		for (int i = 0; i < 4; i++) {
			music.AddComponent<AudioSource>(); // [0] menu track, [1..3] level tracks
		}
		music.AddComponent<MusicControl>();
		sfx();
		GameObject steam = obj("SteamController");
		steam.AddComponent<SteamManager>();
		steam.AddComponent<SteamControl>();
		tutorial();
		textBox("CursorTextBox", null, null);
		GameObject curtain = obj("Curtain");
		sprite(curtain, 40, 24).color = new Color(0, 0, 0, 0);
		curtain.AddComponent<CurtainControl>();
		// The camera rig: the main camera, the two shadow cameras and the menu backdrop.
		GameObject rig = obj("ShadowCamController");
		ShadowCamControl shadows = rig.AddComponent<ShadowCamControl>();
		Camera main = camera("MainCamera", rig);
		main.gameObject.tag = "MainCamera";
		shadows.shadowCam = camera("ShadowCam", rig);
		shadows.menuShadowCam = camera("MenuShadowCam", rig);
		GameObject falling = obj("FallingItems", rig);
		Trailer trailer = falling.AddComponent<Trailer>();
		trailer.container = obj("Container", falling).transform;
		trailer.menuRend = obj("Backdrop", falling).AddComponent<MeshRenderer>();
		startupItems();
	}

	static Camera camera(string name, GameObject parent) {
		GameObject go = obj(name, parent);
		go.transform.localPosition = new Vector3(0, 0, -10);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 10;
		return cam;
	}

	// SfxController: the sound arrays, and a child with ButtonSoundsControl and the button sounds.
	static void sfx() {
		GameObject go = obj("SfxController");
		SfxControl sfx = go.AddComponent<SfxControl>();
		AudioSource[] sources(GameObject holder, int count) {
			AudioSource[] list = new AudioSource[count];
			for (int i = 0; i < count; i++) {
				list[i] = holder.AddComponent<AudioSource>();
			}
			return list;
		}
		sfx.otherSfx = sources(obj("OtherSfx", go), 8);
		sfx.fireSfx = sources(obj("FireSfx", go), 2);
		sfx.propSfx = sources(obj("PropSfx", go), 4);
		// A hit sound per pair of the items' materials, and a last one for any other pair.
		string[] pairs = { "metal metal", "metal flesh", "metal wood", "metal leather", "wood flesh", "wood wood", "flesh flesh" };
		sfx.hitSfx = sources(obj("HitSfx", go), pairs.Length + 1);
		sfx.hitMaterialsA = pairs.Select(p => p.Split(' ')[0]).ToArray();
		sfx.hitMaterialsB = pairs.Select(p => p.Split(' ')[1]).ToArray();
		sfx.hitSfxNums = Enumerable.Range(0, pairs.Length).ToArray();
		sfx.defaultHitSfx = pairs.Length;
		GameObject buttonSounds = obj("ButtonSounds", go);
		buttonSounds.AddComponent<ButtonSoundsControl>();
		sources(buttonSounds, 2);
	}

	// TutorialController: its camera, and the overlay (inactive) with the hole panels, 15 pages and buttons.
	static void tutorial() {
		GameObject go = obj("TutorialController");
		TutorialControl tc = go.AddComponent<TutorialControl>();
		tc.cam = camera("TutorialCamera", go);
		tc.tutorial = obj("Tutorial", go);
		tc.overlay = new GameObject[5];
		string[] panels = { "Left", "Right", "Top", "Bottom", "Cover" };
		for (int i = 0; i < 5; i++) {
			tc.overlay[i] = obj("Overlay" + panels[i], tc.tutorial);
		}
		tc.textPages = new GameObject[15];
		for (int i = 0; i < 15; i++) {
			Text page = text("Page" + (i + 1), tc.tutorial, "Tutorial page " + (i + 1), 0, 7);
			effect<BetterOutline>(page, 2);
			tc.textPages[i] = page.gameObject;
			page.gameObject.SetActive(false);
		}
		tc.pageNumber = text("PageNumber", tc.tutorial, "Tutorial Page: 1 / 15", 0, -8);
		effect<ToJOutline>(tc.pageNumber, 1);
		button(tc.tutorial, "NextButton", "tutorialNextButton", "Next", false, false, 8, -8);
		tc.cancelTutorialButton = button(tc.tutorial, "CancelButton", "cancelTutorialButton", "End tutorial", false, false, -8, -8).gameObject;
		tc.tutorial.SetActive(false);
	}

	static void intro() {
		IntroControl ic = obj("IntroController").AddComponent<IntroControl>();
		ic.fadeBox = sprite(obj("FadeBox"), 40, 24);
		ic.fadeBox.color = Color.black;
		ic.logo = sprite(obj("Logo"), 8, 4);
		ic.logo.color = new Color(1, 1, 1, 0);
	}

	// A column of buttons: name, function, tooltip, scene change; the first of them on top.
	static GameObject buttonColumn(string parentName, float x, float top, params (string name, string function, string label, bool sceneChange)[] list) {
		GameObject parent = obj(parentName);
		for (int i = 0; i < list.Length; i++) {
			button(parent, list[i].name, list[i].function, list[i].label, list[i].sceneChange, false, x, top - 1.5f * i);
		}
		return parent;
	}

	static void menu() {
		GameObject buttons = buttonColumn("Buttons", 0, 4,
			("ModeButton", "modeButton", "Play", true),
			("SettingsButton", "settingsButton", "Settings", true),
			("TutorialButton", "tutorialButton", "Tutorial", false),
			("AchievementsButton", "achievementsButton", "Achievements", false),
			("CreditsButton", "creditsButton", "Credits", false),
			("ExitButton", "exitButton", "Exit", false));
		Glow glow = obj("MenuGlow", buttons.transform.Find("TutorialButton").gameObject).AddComponent<Glow>();
		glow.spRend = sprite(glow.gameObject, 2.4f, 1.4f);
		glow.glowColor = new Color(1, 0.85f, 0.3f);
		glow.spRend.color = new Color(1, 0.85f, 0.3f, 0); // unseen until Glow pulses it
		// The credits panel, hidden until the credits button opens it.
		GameObject credits = obj("Credits", obj("CreditsController"));
		effect<SoftShadow>(text("Title", credits, "Credits", 0, 5), 2);
		Text roll = text("CreditsText", credits, "A ragdoll fighting game. Made with Unity. Thanks for playing!", 0, 0);
		roll.gameObject.AddComponent<LimitVisibleCharacters>();
		roll.gameObject.AddComponent<Typewriter>();
		button(credits, "CloseButton", "closeCreditsButton", "Close", false, false, 0, -5);
		credits.SetActive(false);
		cursorController();
	}

	static void settings() {
		checkboxes(obj("Checkboxes"), -6, 6, -5);
		// The sliders: the object name is the PlayerPrefs key, the track is centred on x 0.
		var sliders = new (string name, string function, string label, string units, int min, int max, int value)[] {
			("MusicVolume", "musicSlider", "Music volume", "%", 0, 100, 50),
			("SfxVolume", "sfxSlider", "Sound volume", "%", 0, 100, 50),
			("GravityMult", "gravitySlider", "Gravity", "x", 1, 5, 1),
			("HealthMult", "healthSlider", "Health", "x", 1, 5, 1),
			("SpeedMult", "speedSlider", "Speed", "x", 1, 5, 1) };
		for (int i = 0; i < sliders.Length; i++) {
			GameObject go = obj(sliders[i].name, null, 0, 6 - 2 * i);
			sprite(go, 0.6f, 1);
			go.AddComponent<BoxCollider2D>();
			sprite(obj("ButtonTint", go), 0.6f, 1);
			SliderControl sc = go.AddComponent<SliderControl>();
			sc.sliderName = sliders[i].label;
			sc.sliderFunction = sliders[i].function;
			sc.units = sliders[i].units;
			sc.colors = (Color[])buttonColors.Clone();
			sc.slideRange = 4;
			sc.minValue = sliders[i].min;
			sc.maxValue = sliders[i].max;
			sc.defaultValue = sliders[i].value;
			// Percent sliders follow the pointer; the multipliers step one whole value at a time.
			sc.interval = sliders[i].max == 100 ? 0 : 1f / (sliders[i].max - sliders[i].min);
		}
		button(null, "MenuButton", "menuButton", "Back to menu", true, true, -13, -8);
		cursorController();
	}

	// The blood, shadows and weapon trails checkboxes in a row (Settings and the pause menu's settings),
	// each with the "Check" mark it toggles, shown; BattleSettings sets the marks when the scene loads.
	static void checkboxes(GameObject parent, float x, float step, float y) {
		string[] boxes = { "Blood", "Shadows", "WeaponTrails" };
		string[] labels = { "Show blood", "Show shadows", "Show weapon trails" };
		for (int i = 0; i < boxes.Length; i++) {
			ButtonControl bc = button(parent, boxes[i] + "Checkbox", "toggle" + boxes[i] + "Button", labels[i], false, false, x + step * i, y);
			bc.isCheckBox = true;
			sprite(obj("Check", bc.gameObject), 0.8f, 0.8f);
		}
	}

	static void modeSelect() {
		GameObject buttons = buttonColumn("Buttons", 0, 3,
			("SoloModeButton", "soloModeButton", "Solo campaign", true),
			("TeamModeButton", "teamModeButton", "Team battle", true),
			("TitanModeButton", "titanModeButton", "Titan battle", true),
			("TournamentModeButton", "tournamentModeButton", "Tournament", true));
		button(buttons, "MenuButton", "menuButton", "Back to menu", true, true, -13, -8);
		cursorController();
	}

	static void setup() {
		GameObject buttons = obj("Buttons");
		button(buttons, "AddPlayerButton", "addPlayerButton", "Add player", false, false, -3, 9);
		button(buttons, "MenuButton", "menuButton", "Back to menu", true, true, -13, -8);
		button(buttons, "StageSelectButton", "stageSelectButton", "Choose stage", true, false, 13, -8);
		button(buttons, "BattleButton", "battleButton", "Battle!", true, false, 13, -8).gameObject.SetActive(false);
		obj("Players");
		chests();
		cursorController();
	}

	// Chests (solo only): the key counter and progress bar, and one chest per unlock type.
	static void chests() {
		GameObject chests = obj("Chests");
		GameObject keyUnlock = keyPanel(chests, -14, -5);
		keyUnlock.AddComponent<KeyNumFlash>().keyNum = keyUnlock.transform.Find("Key/KeyNums/NumA").GetComponent<SpriteRenderer>();
		string[] types = { "headArmors", "torsoArmors", "armArmors", "legArmors", "weaponsLR", "weaponsT" };
		string[] labels = { "Helmet chest", "Chest armour chest", "Arm armour chest", "Leg armour chest", "One-handed weapon chest", "Two-handed weapon chest" };
		for (int i = 0; i < types.Length; i++) {
			ButtonControl bc = button(chests, "Chest" + i, "chestButton", labels[i], false, false, -10 + 4 * i, -5);
			GameObject go = bc.gameObject;
			ChestControl cc = go.AddComponent<ChestControl>();
			cc.chestType = types[i];
			cc.goldColor = new Color(1, 0.84f, 0);
			cc.glow = obj("Glow", go);
			cc.glow.SetActive(false);
			cc.sparks = obj("Sparks", go).AddComponent<ParticleSystem>();
			cc.chest = obj("Chest", go);
			cc.stats = obj("Stats", go);
			bool weapon = types[i].StartsWith("weapons");
			foreach (string stat in weapon ? new[] { "Mass", "Melee", "Ranged" } : new[] { "Mass", "Health", "Melee" }) {
				sprite(obj("Number", obj(stat, cc.stats)), 0.4f, 0.6f);
			}
			cc.stats.SetActive(false);
			// The counter: unlocked [ones, tens] / total [tens, ones], centred as a group.
			GameObject count = obj("Count", go, 0, -2.45f);
			GameObject cur = obj("Unlocked", count), total = obj("Total", count);
			cc.curNums = new[] { sprite(obj("Ones", cur), 0.4f, 0.6f), sprite(obj("Tens", cur), 0.4f, 0.6f) };
			cc.totalNums = new[] { sprite(obj("Tens", total), 0.4f, 0.6f), sprite(obj("Ones", total), 0.4f, 0.6f) };
		}
	}

	// A KeyUnlock panel (the Setup chests' and the battle result's): the key's two digits NumA and NumB,
	// and the progress bar's fill.
	static GameObject keyPanel(GameObject parent, float x, float y) {
		GameObject keyUnlock = obj("KeyUnlock", parent, x, y);
		GameObject keyNums = obj("KeyNums", obj("Key", keyUnlock));
		sprite(obj("NumA", keyNums), 0.4f, 0.6f);
		sprite(obj("NumB", keyNums), 0.4f, 0.6f);
		obj("ProgressBarFill", obj("ProgressBar", keyUnlock, 0, -1));
		return keyUnlock;
	}

	static void stageSelect() {
		GameObject stages = obj("Stages");
		obj("Selection", stages);
		for (int i = 0; i <= 5; i++) {
			button(stages, "StageButton" + i, "stageButton", i < 5 ? "Stage " + (i + 1) : "Random stage", false, false, -10 + 4 * i, 2);
		}
		button(null, "BattleButton", "battleButton", "Battle!", true, false, 13, -8);
		button(null, "BackButton", "returnToSetupButton", "Back to setup", true, true, -13, -8);
		cursorController();
	}
}
