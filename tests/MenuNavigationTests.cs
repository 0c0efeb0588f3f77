/*
 * Drives the menus as a player would, through hover, click, key, axis and button commands. It
 * checks tooltips, curtain transitions, the gamepad cursor, credits, quitting and Steam data.
 * TestGame.run returns the text the host printed, so tooltip and curtain states are checked as
 * substrings of that text. Most tests boot with 110 frames; the Steam test boots with 0 and sets
 * the stored stats before those frames run.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuNavigationTests {
	static string scene() {
		return SceneManager.GetActiveScene().name;
	}

	[Fact]
	public void hoverShowsTheTooltipAndASceneChangeWaitsForTheCurtain() {
		TestGame.boot(frames: 110);
		ButtonControl mode = TestGame.find<ButtonControl>("Buttons/ModeButton");
		Transform center = GameObject.Find("CursorTextBox/Center").transform;
		Assert.Contains("tooltip \"Achievements\"", TestGame.run("hover Buttons/AchievementsButton"));
		// The Achievements tooltip box is wider; the shorter Play text must shrink it by at least
		// 0.1.
		float longBox = center.localScale.x;
		Assert.Contains("tooltip \"Play\"", TestGame.run("hover Buttons/ModeButton"));
		Assert.InRange(center.localScale.x, 0.1f, longBox - 0.1f);
		// While hovered, the button's tint takes colors[1].
		Assert.Equal(mode.colors[1], GameObject.Find("Buttons/ModeButton/ButtonTint").GetComponent<SpriteRenderer>().color);

		// the curtain closes for 0.5 s before the load; another click meanwhile does nothing
		Assert.Contains("curtain 2", TestGame.run("click Buttons/ModeButton", "frames 20", "click Buttons/SettingsButton"));
		Assert.Equal("Menu", scene());
		// Twenty frames plus ten more pass the half second, and the scene becomes ModeSelect.
		TestGame.run("frames 10");
		Assert.Equal("ModeSelect", scene());
		// opening: still no clicks, then the curtain is clear and still
		Assert.Contains("curtain 1", TestGame.run("click Buttons/TeamModeButton"));
		TestGame.run("frames 30");
		Assert.Equal("ModeSelect", scene());
		// After 30 more frames the transition state is 0 and the curtain is fully transparent.
		Assert.Equal(0, CurtainControl.transitionState);
		Assert.Equal(0, GameObject.Find("Curtain").GetComponent<SpriteRenderer>().color.a);
	}

	[Fact]
	public void escapeRunsTheBackButtonThroughTheCurtain() {
		TestGame.boot(frames: 110);
		// Escape acts as the Settings screen's back button: it starts a closing curtain, state 2,
		// and Menu loads within 30 frames.
		TestGame.run("click Buttons/SettingsButton", "frames 60", "key Escape");
		Assert.Equal(2, CurtainControl.transitionState);
		TestGame.run("frames 30");
		Assert.Equal("Menu", scene());
	}

	[Fact]
	public void aGamepadCursorClicksAModeButtonAsTheFirstController() {
		TestGame.boot(frames: 110);
		TestGame.run("click Buttons/ModeButton", "frames 60");
		// cursor 1 from (-6, -9) to the team mode button at (0, 1.5), at 10 units a second
		TestGame.run("axis Gamepad1-Horizontal 0.6", "axis Gamepad1-Vertical 1", "frames 63", "axis Gamepad1-Horizontal 0", "axis Gamepad1-Vertical 0");
		// Cursor1's text box shows the label of the button under it.
		Assert.Equal("Team battle", GameObject.Find("CursorController/Cursor1/TextBox/Text").GetComponent<TextMesh>().text);
		TestGame.run("button Gamepad1-Fire", "frames 32");
		Assert.Equal("Setup", scene());
		BattleSettingsControl bs = TestGame.find<BattleSettingsControl>("BattleSettings");
		Assert.Equal("team", bs.gameMode);
		// The first player's controllerNum is 3 after the gamepad click.
		Assert.Equal(3, bs.getPlayerSettingsArray()[0].controllerNum);
	}

	[Fact]
	public void creditsOpenAndClose() {
		TestGame.boot(frames: 110);
		TestGame.run("click Buttons/CreditsButton");
		Assert.True(GameObject.Find("CreditsController/Credits").activeSelf);
		TestGame.run("click CreditsController/Credits/CloseButton");
		Assert.Null(GameObject.Find("CreditsController/Credits"));
	}

	[Fact]
	public void exitEndsTheHostsLoop() {
		TestGame.boot(frames: 110);
		// host.run reads commands line by line from the reader; after Exit the host's output must
		// end with the quit line.
		TestGame.host.run(new StringReader("click Buttons/ExitButton\nframes 10\n"));
		Assert.EndsWith("quit: the game quit\n", TestGame.output.ToString().Replace("\r", ""));
	}

	[Fact]
	public void achievementsOpenTheOverlayAndStatsArriveOnStart() {
		// With 0 boot frames, the Steam values set next are in place before the game's first
		// update.
		TestGame.boot(frames: 0);
		// what Steam holds for this user
		SteamUserStats.SetStat("levelComplete", 7);
		SteamUserStats.SetAchievement("tutorialComplete");
		TestGame.run("frames 110", "click Buttons/AchievementsButton");
		Assert.Equal("Achievements", SteamFriends.lastOverlayDialog);
		SteamControl steam = TestGame.find<SteamControl>("SteamController");
		Assert.Equal(7, steam.getLevelComplete());
		Assert.True(steam.getTutorialComplete());
		Assert.Equal(0, steam.getHeadUnlocked()); // Steam's value, not the offline default
	}
}
