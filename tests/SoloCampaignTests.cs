using UnityEngine;
using Xunit;

// The solo campaign: a level's enemies, the key reward for a win, the loss and the next level.
public class SoloCampaignTests {
	static BattleSettingsControl settings => TestGame.find<BattleSettingsControl>("BattleSettings");
	static ArmoryControl armory => TestGame.find<ArmoryControl>("ArmoryController");
	static GameControl game => TestGame.find<GameControl>("GameController");

	// From the menu to the solo setup; the battle button is left to the test.
	static void openSolo() {
		TestGame.boot();
		TestGame.toSetup("SoloModeButton");
	}

	// Hits the fighter's head (fighters counted from 1, the player first) with the part at the path
	// until it falls.
	static void knockOut(int target, string by) {
		HeadControl head = game.getPlayers()[target - 1].transform.Find("head").GetComponent<HeadControl>();
		for (int i = 0; i < 100 && TestGame.field<int>(head, "curHealth") > 0; i++) {
			TestGame.run("hit Players/Player(Clone)#" + target + "/head " + by, "frames 1");
		}
	}

	// Lets the start and the slow-motion finish run out, up to the result button.
	static void finish() {
		for (int i = 0; i < 40 && !game.winnerIcons[7].activeSelf; i++) {
			TestGame.run("frames 10");
		}
		Assert.True(game.winnerIcons[7].activeSelf);
	}

	static void winLevel() {
		for (int i = 2; i <= game.getPlayers().Length; i++) {
			knockOut(i, "Players/Player(Clone)#1/arm_r"); // the default character wears no armour
		}
		finish();
	}

	// The battle, once the start icons have faded and the fighters are let go.
	static void startBattle() {
		TestGame.run("click Buttons/BattleButton", "frames 110");
	}

	[Fact]
	public void levelOneAddsOneEnemyOnTeamOneUnderAi() {
		openSolo();
		TestGame.run("click Buttons/BattleButton", "frames 40");
		PlayerSettings[] players = settings.getPlayerSettingsArray();
		Assert.Equal(2, players.Length);
		Assert.Equal((1, 0), (players[1].teamNum, players[1].controllerNum));
		Assert.True(game.getPlayers()[1].GetComponent<AIControl>().enabled);
		Assert.False(game.getPlayers()[0].GetComponent<AIControl>().enabled);
		// the early levels: one left-hand weapon, and arms or legs bare
		Assert.Equal((0, 0), (players[1].weaponRNum, players[1].weaponTNum));
		Assert.True(players[1].armsArmorNum == 0 || players[1].legsArmorNum == 0);
		Assert.Same(settings.levelNumbers[1], game.startIcons[2].sprite);
	}

	[Fact]
	public void winningLevelThreeAddsItsRewardAndRaisesTheLevelComplete() {
		openSolo();
		settings.levelNum = 3;
		armory.keyProgress = 0.7f; // from earlier wins
		startBattle();
		winLevel();
		Assert.Equal(6, armory.keyCount);
		Assert.Equal(0.4f, armory.keyProgress, 3);
		SteamControl steam = TestGame.find<SteamControl>("SteamController");
		Assert.Equal(3, steam.getLevelComplete());
		Assert.Equal(3, steam.getLevelCompleteNoHelm()); // the default character wears no helmet
		Assert.Equal("Continue to level 4", game.winnerIcons[7].GetComponent<ButtonControl>().buttonName);

		TestGame.boot(restart: true);
		Assert.Equal((6, 0.4f), (armory.keyCount, armory.keyProgress));
	}

	[Fact]
	public void progressAndALevelFiveWinMakeTwoWholeKeys() {
		openSolo();
		settings.levelNum = 5;
		armory.keyProgress = 0.8f;
		startBattle();
		winLevel();
		Assert.Equal((7, 0f), (armory.keyCount, armory.keyProgress));
		// the bar runs up from the old progress, the counter counting each key
		TestGame.run("frames 130");
		Assert.Equal((7, 0f), (armory.oldKeyCount, armory.oldKeyProgress));
		Assert.Equal(0f, game.keyProgressFill.localScale.x);
		Assert.True(game.winnerIcons[8].transform.Find("Key/KeyEffect").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void losingKeepsTheKeys() {
		openSolo();
		armory.keyProgress = 0.5f;
		startBattle();
		// the enemy's weapon (an armoured limb would not count as a hit)
		knockOut(1, "Players/Player(Clone)#2/" + game.getPlayers()[1].GetComponentInChildren<WeaponControl>().name);
		finish();
		Assert.True(game.winnerIcons[2].activeSelf);
		Assert.Equal((5, 0.5f), (armory.keyCount, armory.keyProgress));
		Assert.Equal(0.5f * 38, game.keyProgressFill.localScale.x, 3);
		Assert.Equal(1, settings.levelNum);
	}

	[Fact]
	public void theContinueButtonMovesToTheNextLevel() {
		openSolo();
		startBattle();
		winLevel();
		TestGame.run("click WinnerIcon/ResultButton", "frames 40");
		Assert.Equal(2, settings.levelNum);
		Assert.Equal(3, game.getPlayers().Length);
		Assert.Equal(3, settings.getPlayerSettingsArray().Length);
		Assert.Same(settings.levelNumbers[2], game.startIcons[2].sprite);
	}
}
