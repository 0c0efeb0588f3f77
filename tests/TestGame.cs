using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts the game afresh for a test, as a player would from the console host: a clean engine and
// Steam, a save folder of its own (or the last test's, for a restart), and the boot run to the Menu.
public static class TestGame {
	public static StringWriter output;
	public static Host host;

	public static Host boot(bool restart = false, int frames = 300) {
		if (!restart) {
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		}
		EngineHost.Reset();
		Steamworks.SteamAPI.Reset();
		CurtainControl.transitionState = 0;
		GameControl.paused = false;
		TutorialControl.tutorialOn = false;
		output = new StringWriter();
		host = new Host(output);
		host.start();
		run("frames " + frames);
		return host;
	}

	// Runs the commands and returns what they printed.
	public static string run(params string[] lines) {
		int from = output.GetStringBuilder().Length;
		foreach (string line in lines) {
			host.execute(line);
		}
		return output.ToString().Substring(from);
	}

	// From the Menu through the mode select to Setup in that mode ("SoloModeButton", "TeamModeButton").
	public static void toSetup(string modeButton) {
		run("click Buttons/ModeButton", "frames 60", "click Buttons/" + modeButton, "frames 60");
	}

	// From the Menu to a battle in that mode.
	public static void toBattle(string modeButton = "TeamModeButton") {
		toSetup(modeButton);
		run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 60");
	}

	// Steps through Setup fighter n's (from 1) item menu until its settings hold what the test needs.
	public static void pick(int n, string menu, Func<PlayerSettings, bool> done) {
		string panel = "Players/PlayerSetup(Clone)#" + n + "/";
		PlayerSettings settings = find<BattleSettingsControl>("BattleSettings").getPlayerSettingsArray()[n - 1];
		run("click " + panel + "MainMenu/EquipmentButton", "click " + panel + "CustomizeMenu/" + menu + "Button");
		for (int i = 0; i < 15 && !done(settings); i++) {
			run("click " + panel + menu + "Menu/NextButton");
		}
		run("click " + panel + menu + "Menu/BackButton", "click " + panel + "CustomizeMenu/BackButton");
	}

	public static T find<T>(string path) where T : Component {
		return GameObject.Find(path).GetComponent<T>();
	}

	// A script's private field, read as the game left it.
	public static T field<T>(object script, string name) {
		return (T)script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);
	}
}
