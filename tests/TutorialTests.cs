using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests {
	const string tutorial = "TutorialController/Tutorial/";

	static string page() {
		return TestGame.find<TutorialControl>("TutorialController").pageNumber.text;
	}

	static float glowAlpha() {
		return TestGame.find<SpriteRenderer>("Buttons/TutorialButton/MenuGlow").color.a;
	}

	[Fact]
	public void theTutorialButtonStopsGlowingAfterTheFirstClick() {
		TestGame.boot();
		float alpha = glowAlpha();
		TestGame.run("frames 20");
		Assert.NotEqual(alpha, glowAlpha());
		Assert.InRange(glowAlpha(), 0.4f, 0.9f);

		TestGame.run("click Buttons/TutorialButton");
		Assert.Null(GameObject.Find("Buttons/TutorialButton/MenuGlow"));
		Assert.Equal("Tutorial Page: 1 / 15", page());
		Assert.NotNull(GameObject.Find(tutorial + "Page1"));

		TestGame.boot(restart: true);
		alpha = glowAlpha();
		TestGame.run("frames 20");
		Assert.Equal(alpha, glowAlpha());
	}

	[Fact]
	public void aWrongButtonKeepsThePageAndTheRightOneAdvancesIt() {
		TestGame.boot();
		TestGame.run("click Buttons/TutorialButton", "click Buttons/CreditsButton");
		Assert.Equal("Tutorial Page: 1 / 15", page());
		TestGame.run("click " + tutorial + "NextButton");
		Assert.Equal("Tutorial Page: 2 / 15", page());
		Assert.Null(GameObject.Find(tutorial + "Page1"));
		Assert.NotNull(GameObject.Find(tutorial + "Page2"));
		// page 2 waits for the solo mode button
		TestGame.run("click " + tutorial + "NextButton", "click Buttons/ModeButton", "frames 60");
		Assert.Equal("Tutorial Page: 2 / 15", page());
		TestGame.run("click Buttons/SoloModeButton", "frames 60");
		Assert.Equal("Tutorial Page: 3 / 15", page());
	}

	[Fact]
	public void theWalkToTheLastPageSetsTheAchievementAndResumesTheBattle() {
		TestGame.boot();
		TestGame.run("click Buttons/TutorialButton", "click " + tutorial + "NextButton", "click Buttons/ModeButton", "frames 60",
			"click Buttons/SoloModeButton", "frames 60");
		for (int i = 3; i < 12; i++) {
			TestGame.run("click " + tutorial + "NextButton");
		}
		Assert.Equal("Tutorial Page: 12 / 15", page());
		TestGame.run("click Buttons/BattleButton", "frames 90");
		Assert.Equal("Battle", SceneManager.GetActiveScene().name);
		Assert.Equal("Tutorial Page: 13 / 15", page());
		Assert.True(GameControl.paused);
		Assert.Null(GameObject.Find("PauseMenu"));

		TestGame.run("click " + tutorial + "NextButton", "click " + tutorial + "NextButton");
		Assert.Equal("Tutorial Page: 15 / 15", page());
		Assert.False(TestGame.find<SteamControl>("SteamController").getTutorialComplete());
		TestGame.run("click " + tutorial + "NextButton");
		Assert.True(Steamworks.SteamUserStats.GetAchievement("tutorialComplete", out bool achieved) && achieved);
		Assert.False(TutorialControl.tutorialOn);
		Assert.Null(GameObject.Find("TutorialController/Tutorial"));
		Assert.False(GameControl.paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("error", TestGame.output.ToString());
	}

	[Fact]
	public void cancelHidesTheOverlayAndResetsToPageOne() {
		TestGame.boot();
		TestGame.run("click Buttons/TutorialButton", "click " + tutorial + "NextButton", "click " + tutorial + "CancelButton");
		Assert.Null(GameObject.Find("TutorialController/Tutorial"));
		Assert.False(TutorialControl.tutorialOn);
		Assert.Equal("Tutorial Page: 1 / 15", page());

		TestGame.run("click Buttons/TutorialButton");
		Assert.NotNull(GameObject.Find(tutorial + "Page1"));
		Assert.Null(GameObject.Find(tutorial + "Page2"));
	}
}
