using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TournamentTests {
	// From the Menu through Setup (adding fighters past the first four) and stage select's "Begin tournament".
	static TournamentControl begin(int fighters, int seed = 6) {
		TestGame.boot();
		Random.InitState(seed);
		TestGame.toSetup("TournamentModeButton");
		for (int i = 4; i < fighters; i++) {
			TestGame.run("click Buttons/AddPlayerButton");
		}
		TestGame.run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 60");
		return TestGame.find<TournamentControl>("TournamentController");
	}

	// Fighter n (1 or 2) of the battle takes the other's right-hand weapon on the helmet (or, with helmet
	// false, the head), a hit a frame, until that part has no more health than left.
	static void strike(int n, bool helmet, int left = 0) {
		GameObject[] fighters = TestGame.find<GameControl>("GameController").getPlayers();
		Component part = fighters[n - 1].transform.Find("head").GetComponent<HeadControl>();
		foreach (ArmorControl a in fighters[n - 1].GetComponentsInChildren<ArmorControl>()) {
			part = helmet && a.armorType == "head" ? a : part;
		}
		string weapon = "Players/Player(Clone)#" + (3 - n) + "/" + fighters[2 - n].GetComponent<PlayerControl>().weaponHjR.name;
		for (int i = 0; i < 40 && TestGame.field<int>(part, "curHealth") > left; i++) {
			TestGame.run("frames 1", "hit Players/Player(Clone)#" + n + "/" + part.name + " " + weapon);
		}
	}

	// Runs frames until the object at the path is active.
	static void waitFor(string path) {
		for (int i = 0; i < 40 && GameObject.Find(path) == null; i++) {
			TestGame.run("frames 10");
		}
	}

	// Starts the glowing pair's battle, the first fighter (team 0) beheads the second, and the result
	// button returns to the Tournament screen once the winner has slid on.
	static int[] battle(TournamentControl tc) {
		int[] pair = (int[])TestGame.field<int[]>(tc, "curFighters").Clone();
		TestGame.run("click Buttons/BattleButton", "frames 90");
		Assert.Equal(new[] { 0, 1 }, TestGame.find<GameControl>("GameController").getPlayers().Select(p => p.GetComponent<PlayerControl>().getTeamNum()));
		strike(2, true);
		TestGame.run("frames 6");
		strike(2, false);
		waitFor("WinnerIcon/ResultButton");
		TestGame.run("click WinnerIcon/ResultButton");
		waitFor("Buttons/MenuButton");
		Assert.Equal("Tournament", SceneManager.GetActiveScene().name);
		return pair;
	}

	[Fact]
	public void fourFightersPlayThreeBattlesToOneChampion() {
		TournamentControl tc = begin(4);
		PlayerSettings[] players = TestGame.find<BattleSettingsControl>("BattleSettings").getPlayerSettingsArray();
		int[] roster = TestGame.field<int[]>(tc, "roster");
		Vector2[] spots = TestGame.field<Vector2[]>(tc, "bracketPos");
		// each fighter sits beside an empty slot (a bye) on the next spot; the right half faces the other way
		for (int i = 0; i < 8; i += 2) {
			Assert.Equal(-1, roster[i + 1]);
			Assert.Equal((Vector3)spots[8 + i / 2], players[roster[i]].playerSetup.transform.position);
			Assert.Equal(i > 3 ? 180 : 0, players[roster[i]].playerSetup.transform.Find("Player").localEulerAngles.y);
		}
		Assert.Equal((Vector3)spots[8], GameObject.Find("Glow/A").transform.position);
		Assert.Equal((Vector3)spots[9], GameObject.Find("Glow/B").transform.position);
		float alpha = GameObject.Find("Glow/A").GetComponent<SpriteRenderer>().color.a;
		TestGame.run("frames 20");
		Assert.NotEqual(alpha, GameObject.Find("Glow/A").GetComponent<SpriteRenderer>().color.a);

		int[] first = battle(tc);
		Assert.Equal(new[] { 0, 2 }, first);
		Assert.Equal(new[] { true, false, false, false, true, false, true, false }, TestGame.field<bool[]>(tc, "alive"));
		Assert.Equal((Vector3)spots[12], players[roster[0]].playerSetup.transform.position);
		Assert.True(GameObject.Find("SfxController/OtherSfx").GetComponents<AudioSource>()[2].isPlaying);
		Assert.Equal(new[] { 4, 6 }, TestGame.field<int[]>(tc, "curFighters"));
		Assert.Equal((Vector3)spots[10], GameObject.Find("Glow/A").transform.position);
		battle(tc);
		Assert.Equal(new[] { 0, 4 }, battle(tc));

		Assert.Equal(1, TestGame.field<bool[]>(tc, "alive").Count(a => a));
		Assert.Equal(Vector3.zero, players[roster[0]].playerSetup.transform.position);
		Assert.True(GameObject.Find("Effects/ConfettiEffect").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(GameObject.Find("SfxController/OtherSfx").GetComponents<AudioSource>()[3].isPlaying);
		Assert.Null(GameObject.Find("Buttons/BattleButton"));
		Assert.DoesNotContain("error", TestGame.output.ToString());
	}

	[Fact]
	public void fiveFightersPlayFourBattlesBetweenSiblingSpotsToOneChampion() {
		TournamentControl tc = begin(5);
		for (int b = 0; b < 4; b++) {
			Assert.NotNull(GameObject.Find("Buttons/BattleButton"));
			int[] posNum = (int[])TestGame.field<int[]>(tc, "posNum").Clone();
			int[] pair = battle(tc);
			Assert.Equal(posNum[pair[0]] / 2, posNum[pair[1]] / 2);
		}
		Assert.Equal(1, TestGame.field<bool[]>(tc, "alive").Count(a => a));
		Assert.Equal(14, TestGame.field<int[]>(tc, "posNum").Max());
		Assert.Null(GameObject.Find("Buttons/BattleButton"));
		Assert.DoesNotContain("error", TestGame.output.ToString());
	}

	[Fact]
	public void aTieGivesARematchWithoutEliminatingAnyone() {
		// with this seed the first fighter of the first pair is on the keyboard with a crossbow
		TournamentControl tc = begin(4, 10);
		TestGame.run("click Buttons/BattleButton", "frames 90");
		GameObject[] fighters = TestGame.find<GameControl>("GameController").getPlayers();
		strike(1, true);
		strike(2, true);
		TestGame.run("frames 6", "button Keyboard1-Fire");
		ProjectileControl shot = fighters[0].GetComponentInChildren<ProjectileControl>();
		int blow = ((Target)fighters[1].GetComponent<PlayerControl>().weaponHjR.GetComponent<WeaponControl>()).getDamage();
		strike(1, false, blow);
		strike(2, false, shot.getDamage());
		// the shot and the second fighter's blow land in the same frame
		TestGame.run("frames 1", "hit Players/Player(Clone)#2/head Players/Player(Clone)#1/" + shot.name,
			"hit Players/Player(Clone)#1/head Players/Player(Clone)#2/" + fighters[1].GetComponent<PlayerControl>().weaponHjR.name);
		waitFor("WinnerIcon/ResultButton");
		Assert.Equal("rematchButton", TestGame.find<ButtonControl>("WinnerIcon/ResultButton").buttonFunction);
		Assert.Equal(new[] { true, false, true, false, true, false, true, false }, TestGame.field<bool[]>(tc, "alive"));

		TestGame.run("click WinnerIcon/ResultButton", "frames 60");
		Assert.Equal("Battle", SceneManager.GetActiveScene().name);
		Assert.Equal(2, TestGame.find<GameControl>("GameController").getPlayers().Length);
		Assert.Equal(new[] { 0, 2 }, TestGame.field<int[]>(tc, "curFighters"));
		Assert.DoesNotContain("error", TestGame.output.ToString());
	}
}
