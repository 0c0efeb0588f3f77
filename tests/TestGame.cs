using System;
using System.IO;
using System.Linq;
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

	// A team battle from the menus, run until the scene is in; removed is how many of the last
	// setup panels are removed first (the first two fighters stay); fighter armed (from 1) gets its
	// right-hand weapon stepped on to one that fires.
	public static GameControl battle(int removed = 0, int armed = 0) {
		boot();
		UnityEngine.Random.InitState(3);
		toSetup("TeamModeButton");
		for (int i = 0; i < removed; i++) {
			run("click Players/PlayerSetup(Clone)#" + (4 - i) + "/MainMenu/RemoveButton");
		}
		if (armed > 0) {
			GameObject[] weapons = find<ArmoryControl>("ArmoryController").weaponsR;
			pick(armed, "WeaponR", p => p.weaponRNum > 0 && weapons[p.weaponRNum].GetComponent<WeaponControl>().projectile != null);
		}
		run("click Buttons/StageSelectButton", "frames 60", "click BattleButton", "frames 30");
		return find<GameControl>("GameController");
	}

	// Hits fighter victim's head (its helmet while there is one) with fighter by's weapon, a frame
	// apart, until the victim is dead or, with spare, one hit from it. Fighters count from 1.
	public static void strike(int victim, int by, bool spare = false) {
		GameObject[] players = find<GameControl>("GameController").getPlayers();
		GameObject v = players[victim - 1];
		WeaponControl weapon = players[by - 1].GetComponent<PlayerControl>().weaponHjR.GetComponent<WeaponControl>();
		HeadControl head = v.transform.Find("head").GetComponent<HeadControl>();
		for (int n = 0; n < 100 && v.GetComponent<PlayerControl>().getKilledByPlayer() == null; n++) {
			string part = headOrHelmet(v);
			if (spare && part == "head" && field<int>(head, "curHealth") <= weapon.damage) {
				return;
			}
			run(hit(victim, by, part), "frames 1");
		}
	}

	// The part a blow to the head lands on.
	public static string headOrHelmet(GameObject fighter) {
		if (fighter.transform.Find("head").gameObject.layer == LayerMask.NameToLayer("Player")) {
			return "head";
		}
		return fighter.GetComponentsInChildren<ArmorControl>().First(a => a.armorType == "head").name;
	}

	public static string hit(int victim, int by, string part) {
		GameObject attacker = find<GameControl>("GameController").getPlayers()[by - 1];
		return "hit Players/Player(Clone)#" + by + "/" + attacker.GetComponent<PlayerControl>().weaponHjR.name + " Players/Player(Clone)#" + victim + "/" + part;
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
