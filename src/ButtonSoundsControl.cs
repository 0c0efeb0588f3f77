using UnityEngine;

/// <summary>
/// Moved out of the scene on start, so it survives scene loads and plays its sounds during
/// transitions.
/// </summary>
public class ButtonSoundsControl : MonoBehaviour {
	private AudioSource[] sounds; // The sounds to play.
	
	// Use this for initialization
	void Start() {
		DontDestroyOnLoad(this.gameObject);
		sounds = GetComponents<AudioSource>();
	}
	public void playSound(int num) {
		// num must index one of the AudioSources on this object.
		sounds[num].Play();
	}
}
