/*
 * Boots the game through the test host, then checks the Menu scene and the first music source. It
 * also checks that button clicks still change scenes after the first load, from Menu through
 * ModeSelect to Setup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HostTests {
	[Fact]
	public void bootReachesMenuAndButtonsWorkAfterASceneChange() {
		TestGame.boot();
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.True(GameObject.Find("MusicController").GetComponents<AudioSource>()[0].isPlaying);

		TestGame.run("click Buttons/ModeButton", "frames 60");
		Assert.Equal("ModeSelect", SceneManager.GetActiveScene().name);
		Assert.Equal(0, CurtainControl.transitionState);
		TestGame.run("click Buttons/TeamModeButton", "frames 60");
		Assert.Equal("Setup", SceneManager.GetActiveScene().name);
	}
}
