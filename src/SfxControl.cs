using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the sound effects and survives scene loads. Button sounds go through the ButtonSoundsControl
/// on a child; hit sounds are chosen by the materials of the two bodies.
/// </summary>
public class SfxControl : MonoBehaviour {
	private ButtonSoundsControl _buttonSoundsControl; // Plays the button sounds.
	// Properties in the inspector:
	public AudioSource[] otherSfx; // 0 battle start, 2 bracket move, 3 confetti, 4/5 chest open/close, 6 key, 7 wall-push warning
	public AudioSource[] fireSfx; // 1 wall-push explosion
	public AudioSource[] propSfx; // 3 wall hit
	public AudioSource[] hitSfx;
	// A hit between hitMaterialsA[i] and hitMaterialsB[i], either way round, plays hitSfx[hitSfxNums[i]].
	public string[] hitMaterialsA = new string[0];
	public string[] hitMaterialsB = new string[0];
	public int[] hitSfxNums = new int[0];
	public int defaultHitSfx; // Played for a pair with no entry.
	public float slowMoPitch = 0.5f; // Hit sound pitch during the match-end slow motion.

	private MultiKeyDictionary<string, string, int> hitSounds = new MultiKeyDictionary<string, string, int>();
	private List<CollisionInfo> frameHits = new List<CollisionInfo>(); // Pairs already played this frame.

	void Awake() {
		//keeps sounds playing across scenes
		DontDestroyOnLoad(gameObject);
		_buttonSoundsControl = GetComponentInChildren<ButtonSoundsControl>();

		for (int i = 0; i < hitMaterialsA.Length; i++) {
			hitSounds[hitMaterialsA[i]][hitMaterialsB[i]] = hitSfxNums[i];
			hitSounds[hitMaterialsB[i]][hitMaterialsA[i]] = hitSfxNums[i];
		}

		// Saved by the Settings slider named SfxVolume.
		setVolume(PlayerPrefs.GetInt("SfxVolume", 50) / 100f);
	}

	void LateUpdate() {
		// Both bodies of a contact report it in the same frame; it plays once.
		frameHits.Clear();
	}

	public void playButtonSfx(int num) {
		_buttonSoundsControl.playSound(num);
	}
	public void playOtherSfx(int num) {
		otherSfx[num].Play();
	}
	public void playFireSfx(int num) {
		fireSfx[num].Play();
	}
	public void playPropSfx(int num) {
		propSfx[num].Play();
	}

	public void playHitSfx(Rigidbody2D rb, Rigidbody2D other) {
		foreach (CollisionInfo hit in frameHits) {
			if ((hit.rbA == rb && hit.rbB == other) || (hit.rbA == other && hit.rbB == rb)) {
				return;
			}
		}
		CollisionInfo newHit = new CollisionInfo();
		newHit.rbA = rb;
		newHit.rbB = other;
		frameHits.Add(newHit);

		string materialA = getMaterial(rb);
		string materialB = getMaterial(other);
		if (hitSounds.ContainsKey(materialA, materialB)) {
			hitSfx[hitSounds[materialA][materialB]].Play();
		} else {
			hitSfx[defaultHitSfx].Play();
		}
	}

	// A projectile has no Target, so no material.
	private string getMaterial(Rigidbody2D rb) {
		Target target = rb.GetComponent<Target>();
		if (target == null || target.getMaterial() == null) {
			return string.Empty;
		}
		return target.getMaterial();
	}

	public void pitchAllHitSfx(bool slowMo) {
		foreach (AudioSource sound in hitSfx) {
			sound.pitch = slowMo ? slowMoPitch : 1f;
		}
	}
	public void pauseAllHitSfx() {
		foreach (AudioSource sound in hitSfx) {
			sound.Pause();
		}
	}
	public void unpauseAllHitSfx() {
		foreach (AudioSource sound in hitSfx) {
			sound.UnPause();
		}
	}

	public void setVolume(float newVolume) {
		foreach (AudioSource sound in GetComponentsInChildren<AudioSource>()) {
			sound.volume = newVolume;
		}
	}
}
