// A plain stand-in for the Steam client: Steamworks.NET's SteamManager, which starts Steam in Awake
// and hands Steam's callbacks on every frame.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour {
	public static bool Initialized { get; internal set; }

	void Awake() {
		Initialized = SteamAPI.Init();
	}

	void Update() {
		SteamAPI.RunCallbacks();
	}
}
