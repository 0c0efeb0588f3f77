/*
 * Drives the armory's keys and chests through the booted game. Each test boots, can edit the
 * freshly loaded ArmoryControl, enters the solo Setup scene, clicks a chest and then checks the
 * key count, the unlocked counts and the chest's state. Persistence is checked by booting again
 * with restart and finding ArmoryControl afresh, so assertions made after a restart read the
 * reloaded stats.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ArmoryTests {
	// Boots, lets the test change the saved stats as loaded, and opens the solo Setup with its chests.
	static ArmoryControl solo(System.Action<ArmoryControl> stats = null) {
		TestGame.boot();
		ArmoryControl armory = TestGame.find<ArmoryControl>("ArmoryController");
		// The callback runs before toSetup, so the Setup scene shows the edited stats; a null
		// callback leaves the loaded values as they are.
		stats?.Invoke(armory);
		TestGame.toSetup("SoloModeButton");
		return armory;
	}

	[Fact]
	public void soloSetupShowsTheKeysAndProgressAndOtherModesHideTheChests() {
		solo(a => { a.keyCount = 12; a.keyProgress = 0.5f; });
		// With keyCount 12 the count is shown as two digit sprites: "1" in NumA and "2" in NumB.
		Assert.Equal("1", TestGame.find<SpriteRenderer>("Chests/KeyUnlock/Key/KeyNums/NumA").sprite.name);
		Assert.Equal("2", TestGame.find<SpriteRenderer>("Chests/KeyUnlock/Key/KeyNums/NumB").sprite.name);
		// With a keyProgress of 0.5, the fill's x scale is expected to be 19, to three decimal
		// places.
		Assert.Equal(19f, GameObject.Find("Chests/KeyUnlock/ProgressBar/ProgressBarFill").transform.localScale.x, 3);

		TestGame.run("click Buttons/MenuButton", "frames 60");
		// After going back to the menu and entering team mode, the Setup scene loads again but no
		// Chests object is found.
		TestGame.toSetup("TeamModeButton");
		Assert.Equal("Setup", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Null(GameObject.Find("Chests"));
	}

	[Fact]
	public void openingAChestUnlocksOneMoreItemSpendsAKeyAndSurvivesARestart() {
		ArmoryControl armory = solo();
		int unlocked = armory.getUnlockedCount("headArmors");
		// 5 is the key count after a plain boot; later tests compare against it too.
		Assert.Equal(5, armory.keyCount);

		// the shown copy of the item logs no errors from its stripped gear scripts
		StringWriter errors = new StringWriter();
		// Console.Error is swapped for a StringWriter only around the click and restored in
		// finally, so a failing click still leaves the real error stream in place.
		TextWriter stderr = System.Console.Error;
		System.Console.SetError(errors);
		try {
			TestGame.run("click Chests/Chest0");
		} finally {
			System.Console.SetError(stderr);
		}
		Assert.Equal("", errors.ToString());
		Assert.True(TestGame.find<ChestControl>("Chests/Chest0").isOpen);
		Assert.Equal(unlocked + 1, armory.getUnlockedCount("headArmors"));
		Assert.Equal(4, armory.keyCount);
		// The new head unlock count is also written to the Steam stat headUnlocked.
		Steamworks.SteamUserStats.GetStat("headUnlocked", out int stat);
		Assert.Equal(unlocked + 1, stat);

		TestGame.boot(restart: true);
		// The armory is looked up again because the restart boots a new scene; the earlier
		// reference is not reused for the checks.
		armory = TestGame.find<ArmoryControl>("ArmoryController");
		Assert.Equal(unlocked + 1, armory.getUnlockedCount("headArmors"));
		Assert.Equal(4, armory.keyCount);
	}

	[Fact]
	public void withNoKeysNothingOpensAndTheCounterFlashes() {
		// With zero keys, clicking Chest5 must neither open it nor change the weaponsT unlock
		// count.
		ArmoryControl armory = solo(a => a.keyCount = 0);
		int unlocked = armory.getUnlockedCount("weaponsT");

		TestGame.run("click Chests/Chest5");
		Assert.False(TestGame.find<ChestControl>("Chests/Chest5").isOpen);
		Assert.Equal(unlocked, armory.getUnlockedCount("weaponsT"));
		SpriteRenderer num = TestGame.find<SpriteRenderer>("Chests/KeyUnlock/Key/KeyNums/NumA");
		Assert.True(num.color.g < 0.5f); // red, fading back
		TestGame.run("frames 60");
		Assert.Equal(Color.white, num.color); // KeyNumFlash: white again within a second
	}

	[Fact]
	public void aChestWithEverythingUnlockedJustCloses() {
		// With every head armor flag set to true, Chest0 has nothing left to give, so it stays
		// shut and the key count stays at 5.
		ArmoryControl armory = solo(a => System.Array.Fill(a.headArmorsUnlocked, true));

		TestGame.run("click Chests/Chest0");
		Assert.False(TestGame.find<ChestControl>("Chests/Chest0").isOpen);
		Assert.Equal(5, armory.keyCount);
	}

	[Fact]
	public void aDamagedStatsFileGivesTheDefaults() {
		TestGame.boot();
		string path = Application.persistentDataPath + "/stats.dat";
		Assert.True(File.Exists(path)); // the first run saved the defaults
		// Overwriting stats.dat with unreadable text makes the restart fall back to the defaults:
		// 5 keys and 3 unlocked head armors.
		File.WriteAllText(path, "damaged");

		TestGame.boot(restart: true);
		ArmoryControl armory = TestGame.find<ArmoryControl>("ArmoryController");
		Assert.Equal(5, armory.keyCount);
		Assert.Equal(3, armory.getUnlockedCount("headArmors"));
	}
}
