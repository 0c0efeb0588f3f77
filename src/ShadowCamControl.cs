using UnityEngine;

/// <summary>
/// Switches the two shadow cameras: one for play, one for the menus shown over a battle.
/// </summary>
public class ShadowCamControl : MonoBehaviour {
	public Camera shadowCam; // The play shadow camera.
	public Camera menuShadowCam; // The menu shadow camera.

	void Awake() {
		//keeps the shadow setting across scenes
		DontDestroyOnLoad(gameObject);
	}

	public void toggleCam(bool on) {
		shadowCam.enabled = on;
	}
	public void toggleMenuCam(bool on) {
		menuShadowCam.enabled = on;
	}
}
