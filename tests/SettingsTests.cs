/*
 * Checks that the Settings screen's sliders and checkboxes change live values, save them to
 * PlayerPrefs and read them back on the next boot, and that battles apply the multipliers. Values
 * are set either with drag and click commands or written straight into PlayerPrefs before a battle
 * starts. A restart boot then shows what persists. The pause menu's own settings page is checked
 * against the same saved values.
 */
using UnityEngine;
using Xunit;

// Issue 7: the Settings screen's sliders and checkboxes, and the pause menu's settings page.
public class SettingsTests {
	static void toSettings() {
		// Sixty frames give the curtain time to load the Settings scene.
		TestGame.run("click Buttons/SettingsButton", "frames 60");
	}

	[Fact]
	public void dragSavesTheValueAndTheNextStartReadsItBack() {
		TestGame.boot();
		toSettings();
		// Dragging SfxVolume to x 2 gives 75%, applies 0.75 to OtherSfx at once and saves the
		// integer 75.
		string said = TestGame.run("drag SfxVolume 2");
		Assert.Contains("tooltip \"Sound volume 75%\"", said);
		Assert.Equal(0.75f, GameObject.Find("SfxController/OtherSfx").GetComponent<AudioSource>().volume); // live
		Assert.Equal(75, PlayerPrefs.GetInt("SfxVolume"));

		TestGame.boot(restart: true);
		// After the restart another sfx source reads 0.75 and the slider is back at x 2.
		Assert.Equal(0.75f, GameObject.Find("SfxController/HitSfx").GetComponent<AudioSource>().volume);
		toSettings();
		Assert.Equal(2f, GameObject.Find("SfxVolume").transform.position.x);
	}

	[Fact]
	public void dragPastTheEndSavesTheMaximum() {
		TestGame.boot();
		toSettings();
		// Dragging to 10 stops at the slider's end, x 4, and saves the top speed of 5.
		string said = TestGame.run("drag SpeedMult 10");
		Assert.Contains("at x 4, tooltip \"Speed 5x\"", said);
		Assert.Equal(5, PlayerPrefs.GetInt("SpeedMult"));
	}

	[Fact]
	public void gravityMultDoublesGravityInTeamModeButNotInSolo() {
		TestGame.boot();
		// GravityMult 2 gives gravity -2 in team mode; after the restart, solo mode keeps -1 even
		// though the saved value is still 2.
		PlayerPrefs.SetInt("GravityMult", 2);
		TestGame.toBattle("TeamModeButton");
		Assert.Equal(new Vector2(0, -2), Physics2D.gravity);

		TestGame.boot(restart: true);
		TestGame.toBattle("SoloModeButton");
		Assert.Equal(new Vector2(0, -1), Physics2D.gravity);
	}

	[Fact]
	public void healthMultTriplesAFightersHealth() {
		TestGame.boot();
		// HealthMult 3 gives the torso 300 and the head 180, three times 100 and three times 60.
		PlayerPrefs.SetInt("HealthMult", 3);
		TestGame.toBattle("TeamModeButton");
		Assert.Equal(300, TestGame.find<TorsoControl>("Players/Player(Clone)/torso").getHealth());
		Assert.Equal(180, TestGame.find<HeadControl>("Players/Player(Clone)/head").getHealth());
	}

	[Fact]
	public void checkboxTogglesIsSavedAndShownAgainOnTheNextVisit() {
		TestGame.boot();
		toSettings();
		// Blood starts switched on: one click removes the Check child, clears showBlood and saves
		// 0.
		TestGame.run("click Checkboxes/BloodCheckbox");
		Assert.Null(GameObject.Find("Checkboxes/BloodCheckbox/Check"));
		Assert.False(TestGame.find<BattleSettingsControl>("BattleSettings").showBlood);
		Assert.Equal(0, PlayerPrefs.GetInt("ShowBlood"));

		TestGame.run("click MenuButton", "frames 60");
		toSettings();
		Assert.Null(GameObject.Find("Checkboxes/BloodCheckbox/Check"));
		// Shadows were left alone and keep their check.
		Assert.NotNull(GameObject.Find("Checkboxes/ShadowsCheckbox/Check"));
	}

	[Fact]
	public void shadowsOffTurnsTheShadowCamerasOffAndTheyStayOff() {
		TestGame.boot();
		toSettings();
		// Unchecking shadows turns off both shadow cameras at once, and after the restart they
		// start turned off.
		TestGame.run("click Checkboxes/ShadowsCheckbox");
		Assert.False(TestGame.find<Camera>("ShadowCamController/ShadowCam").enabled);
		Assert.False(TestGame.find<Camera>("ShadowCamController/MenuShadowCam").enabled);

		TestGame.boot(restart: true);
		Assert.False(TestGame.find<Camera>("ShadowCamController/ShadowCam").enabled);
		Assert.False(TestGame.find<Camera>("ShadowCamController/MenuShadowCam").enabled);
	}

	[Fact]
	public void pauseMenuSwitchesBetweenItsMenuAndSettingsPages() {
		TestGame.boot();
		toSettings();
		// Blood is turned off in the main settings first, so the pause page has to show the saved
		// value.
		TestGame.run("click Checkboxes/BloodCheckbox", "click MenuButton", "frames 60");
		TestGame.toBattle("TeamModeButton");
		TestGame.run("button Pause", "click PauseMenu/Menu/SettingsButton");
		Assert.Null(GameObject.Find("PauseMenu/Menu"));
		Assert.Null(GameObject.Find("PauseMenu/Settings/BloodCheckbox/Check")); // the saved setting
		Assert.NotNull(GameObject.Find("PauseMenu/Settings/ShadowsCheckbox/Check"));

		// Clicking the checkbox in the pause page turns blood back on and saves 1.
		TestGame.run("click PauseMenu/Settings/BloodCheckbox");
		Assert.NotNull(GameObject.Find("PauseMenu/Settings/BloodCheckbox/Check"));
		Assert.Equal(1, PlayerPrefs.GetInt("ShowBlood"));

		// Back swaps the Settings page for the Menu page.
		TestGame.run("click PauseMenu/Settings/BackButton");
		Assert.NotNull(GameObject.Find("PauseMenu/Menu/ResumeButton"));
		Assert.Null(GameObject.Find("PauseMenu/Settings"));
	}
}
