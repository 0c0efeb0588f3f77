using UnityEngine;
using System.Collections.Generic;

public class WallControl : MonoBehaviour {
	public GameObject[] walls; // walls (center pushing out)
	public GameObject[] outerWalls; // outer walls (fixed to stage)
	public GameObject RubbleEffect; // particles
	public GameObject WallCrack; // wall crack

	public List<SpriteControl> wallCracks = new List<SpriteControl>(); // holds previous wall cracks

	private SfxControl _sfxControl;

	private float stageSize = 1f;

	private float cooldownTimer; // stops spawning cracks for a while when there is one already
	private float crackCooldown = 0.4f;
	private float dTime; // when paused, this doesn't go off

	// Use this for initialization
	void Start () {
		_sfxControl = GameObject.Find ("SfxController").GetComponent<SfxControl>();

		stageSize = GameObject.Find ("BattleSettings").GetComponent<BattleSettingsControl>().stageSize;

		// make walls stay in the background
		MeshRenderer wall;
		for (int i = 0; i < walls.Length; i++){
			wall = walls[i].transform.Find("WoodGrain").GetComponent<MeshRenderer>();
			wall.sortingLayerName = "Wall";
			wall.sortingOrder = 10;
			wall = outerWalls[i].GetComponent<MeshRenderer>();
			wall.sortingLayerName = "Wall";
			wall.sortingOrder = -100;
		}
	}
	
	// spawn particles and wall crack
	public void spawnRubble(Collision2D target, float scale, bool isProjectile = false) { 
		// Hits are ignored until the cooldown reaches exactly 0, which Update clamps to.
		if (cooldownTimer == 0) {
			GameObject obj;
			float rotation = 0f;
			float flip = 1f; // flip coin
			float sizeX = Random.Range(1f, 1.5f);
			// Maps scale 1 to 1 and scale 3 to 2, so size grows at half the scale rate.
			float sizeMod = (scale + 1) / 2;

			if (!isProjectile) {
				_sfxControl.playPropSfx(3); // wall hit sfx
			}

			if (Random.value < 0.5f) {
				flip = -1f;
			}

			// Cracks face right by default; each wall name turns it to face away from that wall.
			if (target.gameObject.name == "WallBottom") {
				rotation = 90f;
			}
			else if (target.gameObject.name == "WallRight") {
				rotation = 180f;
			}
			if (target.gameObject.name == "WallTop") {
				rotation = 270f;
			}

			// create particles 
			Vector3 particlePos = target.contacts[0].point;
			particlePos.z = 3f;

			obj = Instantiate(RubbleEffect, particlePos, transform.rotation) as GameObject;
			obj.GetComponent<ParticleSystem> ().startSize *= sizeMod;


			// create crack
			obj = Instantiate(WallCrack, target.contacts[0].point, transform.rotation) as GameObject;
			obj.transform.Translate(0, 0, -1);
			obj.transform.eulerAngles = new Vector3(0, 0, rotation);
			obj.transform.localScale = new Vector3(sizeX * sizeMod, sizeX * sizeMod * flip, 1);
			// Pulls the crack back along its own right axis, scaled with the stage, so it stays on
			// the wall.
			obj.transform.position -= obj.transform.right * 0.02f * stageSize; // center object a little bit so it doesn't clip outside of wall

			// start cooldown
			cooldownTimer = crackCooldown;

			// add cracks to list for deletion when over limit
			wallCracks.Add(obj.GetComponent<SpriteControl> ());
			// At most 14 cracks are kept; the oldest is set fading and dropped from the list.
			if (wallCracks.Count >= 15) {
				wallCracks[0].fading = true;
				wallCracks.RemoveAt (0);
			}
		}
	}

	void Update() {
		// Unscaled time keeps the cooldown running while the game's time scale is changed.
		dTime = Time.unscaledDeltaTime;

		if (cooldownTimer > 0f) {
			cooldownTimer -= dTime;
			if (cooldownTimer <= 0f) {
				cooldownTimer = 0f;
			}
		}
	}
}
