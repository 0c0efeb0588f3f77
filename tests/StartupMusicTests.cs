using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupMusicTests {
	static AudioSource[] music() {
		return GameObject.Find("MusicController").GetComponents<AudioSource>();
	}

	// The one track playing.
	static int track() {
		AudioSource[] all = music();
		Assert.Single(all, a => a.isPlaying);
		return System.Array.FindIndex(all, a => a.isPlaying);
	}

	// Menu -> team mode -> stage select -> Battle.
	static void toBattle() {
		TestGame.toBattle();
		Assert.Equal("Battle", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void bootPlaysTheIntroThenTheMenuTrackAtTheSavedVolume() {
		TestGame.boot(frames: 0);
		Assert.Equal(50, PlayerPrefs.GetInt("MusicVolume")); // a first run's
		PlayerPrefs.SetInt("MusicVolume", 80);
		TestGame.boot(restart: true, frames: 61);
		// Intro: a second of fading at 0.6 per second; the music fades in at 0.8 / 1.67 s
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(0.4f, GameObject.Find("FadeBox").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.Equal(0.6f, GameObject.Find("Logo").GetComponent<SpriteRenderer>().color.a, 2);
		Assert.Equal(0.49f, music()[0].volume, 2); // 61 Updates
		TestGame.run("frames 45");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(music()[0].isPlaying);
		Assert.Equal(0.8f, music()[0].volume);
	}

	[Fact]
	public void battlesPlayALevelTrackNeverTheSameTwiceAndPausingPausesIt() {
		TestGame.boot(frames: 110);
		toBattle();
		int first = track();
		Assert.InRange(first, 1, 3);
		TestGame.run("button Pause");
		Assert.DoesNotContain(music(), a => a.isPlaying);
		TestGame.run("button Pause");
		Assert.Equal(first, track());
		// back to the setup: the menu track fades in again; then the next battle
		TestGame.run("button Pause", "click PauseMenu/Menu/RestartButton", "frames 60");
		Assert.Equal("Setup", SceneManager.GetActiveScene().name);
		Assert.Equal(0, track());
		Assert.InRange(music()[0].volume, 0.1f, 0.4f);
		TestGame.run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 60");
		Assert.InRange(track(), 1, 3);
		Assert.NotEqual(first, track());
	}

	[Fact]
	public void theBackdropDropsItemsInTheMenusAndIdlesInBattle() {
		TestGame.boot(frames: 110);
		Trailer trailer = GameObject.Find("FallingItems").GetComponent<Trailer>();
		Transform container = trailer.container;
		ArmoryControl armory = TestGame.find<ArmoryControl>("ArmoryController");
		GameObject item = Assert.Single(container.Cast<Transform>()).gameObject;
		// a weapon or armour piece, never the empty index 0, stripped to a falling sprite
		Assert.Contains(new[] { armory.weaponsR, armory.weaponsT, armory.headArmors, armory.torsoArmors }.SelectMany(a => a.Skip(1)),
			p => p.name + "(Clone)" == item.name);
		Assert.Equal(12, item.transform.position.y);
		Assert.Null(item.GetComponent<Collider2D>());
		Assert.Null(item.GetComponent<WeaponControl>());
		Assert.Null(item.GetComponent<ArmorControl>());
		Rigidbody2D rb = item.GetComponent<Rigidbody2D>();
		Assert.Equal(0, rb.gravityScale);
		Assert.Equal(new Vector2(0, -rb.mass), item.GetComponent<ConstantForce2D>().force);

		toBattle();
		Assert.False(trailer.enabled);
		// the menu's one item (the stand-in moves nothing, so no other followed it) goes 6.4 s after
		// its spawn in the first frame, and none follows
		TestGame.run("frames 60");
		Assert.Empty(container);
		TestGame.run("button Pause", "click PauseMenu/Menu/MenuButton", "frames 150");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(trailer.enabled);
		Assert.Single(container);
	}
}
