/*
 * Plays whole battles through the test host and checks spawning, steering, firing, the safe-zone
 * push, the camera, pausing and the end of a battle. Each test starts from TestGame.battle and
 * usually runs 80 frames so the fighters are released. It then feeds input and hits as command
 * strings and reads positions, velocities, the time scale and scene objects. TestGame.strike is
 * used to bring fighters to death quickly, so winner logic can be reached without long fights.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleTests {
	[Fact]
	public void teamBattleSpawnsFourFightersOnTheirSidesAndReleasesThemAfterTheIcons() {
		// With no arguments the battle spawns four fighters, whose team numbers are 0 to 3 in
		// order.
		GameControl game = TestGame.battle();
		GameObject[] players = game.getPlayers();
		Assert.Equal(4, players.Length);
		for (int i = 0; i < 4; i++) {
			PlayerControl pc = players[i].GetComponent<PlayerControl>();
			Assert.Equal(i, pc.getTeamNum());
			// teams 0 and 2 on the left facing right, 1 and 3 mirrored on the right
			Assert.Equal(i % 2 == 1, players[i].transform.position.x > 0);
			Assert.Equal(i % 2 == 1 ? 180f : 0f, players[i].transform.localEulerAngles.y, 3);
			// Each torso is kinematic before release, so no fighter can fall or be pushed yet.
			Assert.True(players[i].transform.Find("torso").GetComponent<Rigidbody2D>().isKinematic);
		}
		// Some music source other than the first must be playing once the battle has loaded.
		Assert.True(GameObject.Find("MusicController").GetComponents<AudioSource>().Skip(1).Any(a => a.isPlaying));

		// After 80 frames the StartIcons object is gone and every torso has turned dynamic.
		TestGame.run("frames 80");
		Assert.Null(GameObject.Find("StartIcons"));
		Assert.All(players, p => Assert.False(p.transform.Find("torso").GetComponent<Rigidbody2D>().isKinematic));
	}

	[Fact]
	public void steeringPushesTheTorsoAndFireShootsOnceReloaded() {
		GameControl game = TestGame.battle(2, 1);
		Rigidbody2D torso = TestGame.find<Rigidbody2D>("Players/Player(Clone)/torso");
		// One frame of full right steering gives the torso a positive x velocity; the axis is then
		// set back to 0 so it stops steering.
		TestGame.run("frames 80", "axis Keyboard1-Horizontal 1", "frames 1", "axis Keyboard1-Horizontal 0");
		Assert.True(torso.velocity.x > 0);

		TestGame.run("button Keyboard1-Fire");
		ProjectileControl shot = game.getPlayers()[0].GetComponentInChildren<ProjectileControl>();
		// The shot leaves at its speed field, to three decimal places.
		Assert.Equal(shot.speed, shot.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
		Image reload = GameObject.Find("ReloadCanvas").GetComponentInChildren<Image>();
		// Twenty frames after the first shot the reload image is only partly filled, and the
		// second Fire press must not add a projectile.
		TestGame.run("frames 20", "button Keyboard1-Fire");
		Assert.InRange(reload.fillAmount, 0.01f, 0.99f);
		Assert.Single(game.getPlayers()[0].GetComponentsInChildren<ProjectileControl>()); // not reloaded yet
	}

	[Fact]
	public void fighterStuckOutsideTheSafeZoneIsWarnedThenThrownToTheCentre() {
		GameControl game = TestGame.battle(2);
		TestGame.run("frames 80");
		Rigidbody2D torso = game.getPlayers()[0].transform.Find("torso").GetComponent<Rigidbody2D>();
		// Setting x to -19.5 places the torso at the left wall with no speed, outside the safe
		// zone.
		torso.position = new Vector2(-19.5f, 0); // against the left wall, still
		GameObject icon = torso.transform.Find("WallPushIcon").gameObject;
		// After 125 frames the warning icon shows and the OtherSfx source at index 7 plays; 60
		// frames later the icon is hidden and the torso moves right.
		TestGame.run("frames 125");
		Assert.True(icon.activeSelf);
		Assert.True(GameObject.Find("SfxController/OtherSfx").GetComponents<AudioSource>()[7].isPlaying);
		TestGame.run("frames 60");
		Assert.False(icon.activeSelf);
		Assert.True(torso.velocity.x > 0);
	}

	[Fact]
	public void cameraFramesTheFightersAndMovesOnWhenOneDies() {
		GameControl game = TestGame.battle(2);
		TestGame.run("frames 80");
		Transform cam = GameObject.Find("CameraController").transform;
		GameObject[] players = game.getPlayers();
		// The camera's x sits at the midpoint of the two fighters, to one decimal place.
		Assert.Equal((players[0].transform.position.x + players[1].transform.position.x) / 2, cam.position.x, 1);
		TestGame.strike(2, 1);
		// Once the second fighter dies, the camera's private _players array holds the surviving
		// first fighter in its second slot.
		Assert.Same(players[0], TestGame.field<GameObject[]>(TestGame.find<CameraControl>("CameraController"), "_players")[1]);
		TestGame.run("frames 200");
		Assert.True(cam.position.x < -10); // glided over to the one left, on the left
	}

	[Fact]
	public void pauseStopsTimeResumesAtTheEarlierScaleAndIsRefusedAfterAWinner() {
		TestGame.battle(2);
		// a hit starts a short slow motion
		TestGame.run("frames 80", TestGame.hit(2, 1, "torso"), "frames 1");
		Assert.Equal(0.1f, Time.timeScale);
		// Pausing sets the time scale to 0 from the slow-motion 0.1 and stops all music; resuming
		// must restore 0.1, not 1.
		TestGame.run("button Pause");
		Assert.True(GameControl.paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("PauseMenu").activeSelf);
		Assert.False(GameObject.Find("MusicController").GetComponents<AudioSource>().Any(a => a.isPlaying));
		TestGame.run("click PauseMenu/Menu/ResumeButton");
		Assert.False(GameControl.paused);
		Assert.Equal(0.1f, Time.timeScale);

		// After the second fighter is killed there is a winner, and the Pause button is then
		// ignored: paused stays false and no PauseMenu is found.
		TestGame.strike(2, 1);
		TestGame.run("button Pause");
		Assert.False(GameControl.paused);
		Assert.Null(GameObject.Find("PauseMenu"));
	}

	[Fact]
	public void steamOverlayPausesAndThePauseMenusRestartGoesBackToSetup() {
		TestGame.battle(2);
		// The overlay command pauses the game just as the Pause button does.
		TestGame.run("frames 80", "overlay", "frames 1");
		Assert.True(GameControl.paused);
		Assert.Equal(0f, Time.timeScale);
		// Restart leads to the Setup scene, and the paused flag and time scale 1 must not carry
		// over from the pause.
		TestGame.run("click PauseMenu/Menu/RestartButton", "frames 40");
		Assert.Equal("Setup", SceneManager.GetActiveScene().name);
		Assert.False(GameControl.paused);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void killingTheOtherTeamShowsItsWinnerIconAfterTheSlowMotion() {
		GameControl game = TestGame.battle(2);
		TestGame.run("frames 80");
		TestGame.strike(2, 1);
		Assert.Equal(3, game.getWinnerCode()); // team 0 won
		Assert.Equal(0.1f, Time.timeScale);
		// 160 frames outlast the slow motion: the time scale is back to 1 and the team's winner
		// icon is fully opaque.
		TestGame.run("frames 160");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, GameObject.Find("WinnerIcon/Team1Win").GetComponent<SpriteRenderer>().color.a, 1);
		// Cursor1 is active so the result button can be clicked.
		Assert.True(GameObject.Find("CursorController/Cursor1").activeSelf);

		// The result button reloads Battle, and the new GameControl reports -1, the code seen
		// before any kill.
		TestGame.run("click WinnerIcon/ResultButton", "frames 40");
		Assert.Equal("Battle", SceneManager.GetActiveScene().name);
		Assert.Equal(-1, TestGame.find<GameControl>("GameController").getWinnerCode());
	}

	[Fact]
	public void bothLastFightersDyingIsATie() {
		// each is one hit from death; a shot and a blow land in the same frame
		GameControl game = TestGame.battle(2, 1);
		TestGame.run("frames 80");
		TestGame.strike(2, 1, true);
		TestGame.strike(1, 2, true);
		TestGame.run("button Keyboard1-Fire");
		// The projectile's path is built from its name under the first fighter, so the hit command
		// can name it.
		string shot = "Players/Player(Clone)#1/" + game.getPlayers()[0].GetComponentInChildren<ProjectileControl>().name;
		// Both hits are given before a single frame runs, so both deaths fall in that frame and
		// the winner code is 0.
		TestGame.run("hit " + shot + " Players/Player(Clone)#2/head", TestGame.hit(1, 2, "head"), "frames 1");
		Assert.Equal(0, game.getWinnerCode());
		TestGame.run("frames 160");
		Assert.Equal(1f, GameObject.Find("WinnerIcon/Tie").GetComponent<SpriteRenderer>().color.a, 1);
	}
}
