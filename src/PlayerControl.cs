/*
 * Drives one ragdoll fighter whose body is a hierarchy of child rigidbodies ("torso", "head",
 * limbs) joined by hinge, spring and fixed joints. Awake caches scene controllers by object name.
 * setup then dresses the body from a PlayerSettings record, mirrors it for odd teams, and scales
 * size, health and springs, while Start scales the movement forces. Each Update turns keyboard or
 * gamepad axes into forces at the torso's push point, applies an upright-restoring torque, caps
 * speed, and runs a wall timer that blasts a stalled player away from the arena edge. Other
 * objects call the hit methods during combat, and the change* methods swap items on a preview
 * body.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControl : MonoBehaviour {

	/// <summary>
	/// Prefabs spawned by pushRigidbody, one per hit effect type; SprayEffect is used by cutLimb,
	/// DamageText by createDamageText and Cape by equipCape.
	/// </summary>
	public GameObject BloodEffect;
	public GameObject BlockEffect;
	public GameObject SparkEffect;
	public GameObject SprayEffect;
	public GameObject DamageText;
	public GameObject Cape;

	/// <summary>
	/// Filled in by setup. An odd teamNum makes the player face the other way, and controllerNum 0
	/// hands control to AIControl.
	/// </summary>
	private int playerNum;
    private int teamNum;
	/// <summary>
	/// 1 and 2 select "Keyboard1-"/"Keyboard2-" input axes, 3 and up select "Gamepad(n-2)-" axes,
	/// and 0 means no human input.
	/// </summary>
	private int controllerNum;
	/// <summary>
	/// Uniform scale factor for the body, its health, spring distances, force tuning and particle
	/// sizes; it stays 1 until setup assigns it.
	/// </summary>
	private int sizeNum = 1;

	/// <summary>
	/// Set on preview bodies: colliders are disabled, no GameControl or AIControl is looked up, and
	/// Update does nothing.
	/// </summary>
	public bool onSetupMenu;

	/// <summary>
	/// Hinge joints that hold weapons to the hands. When both refer to objects with the same name,
	/// they are treated as one two-handed weapon.
	/// </summary>
	public HingeJoint2D weaponHjL;
	public HingeJoint2D weaponHjR;

	/// <summary>
	/// Warning icon that is rotated toward the push direction and pulsed while the wall timer runs.
	/// </summary>
	public SpriteRenderer wallPushIcon;
	public GameObject explosionEffect;

	/// <summary>
	/// The spawned cape instance. It is parented outside this player, so moveCape and destroy must
	/// handle it separately.
	/// </summary>
	private GameObject cape;

	private SfxControl _sfxControl;
	private GameControl _gameControl;
	private BattleSettingsControl _bsControl;
	private ArmoryControl _armoryControl;
	private AIControl _aiControl;
	private HeadControl _headControl;

	private GameObject player;
	private GameObject torso;
	private Rigidbody2D rbTorso;
	private GameObject pushPoint;

	/// <summary>
	/// Base tuning values that Start multiplies by size and by the saved speed multiplier.
	/// maxTorque is negative so that a counter-clockwise tilt gets a clockwise, restoring torque.
	/// </summary>
	private float pushForce = 100000;
	private float speed = 150000;
	private float maxSpeed = 25f;
	private float maxTorque = -30000f;
	private float wallForce = 600000;

	/// <summary>
	/// Set by setup for odd teams. It inverts the sign of the stabilising torque to match the
	/// Y-rotated body.
	/// </summary>
	private bool flipped;
	/// <summary>
	/// Stays true only from a setWasHit(true) call until this frame's LateUpdate.
	/// </summary>
	private bool wasHit;
	/// <summary>
	/// Seconds, using scaled time, that the torso has spent outside wallRange while moving slower
	/// than 5 units/s.
	/// </summary>
	private float wallTimer;
	/// <summary>
	/// Limits for the absolute x and y of the torso, computed in Start. Inside both limits the wall
	/// timer resets.
	/// </summary>
	private Vector2 wallRange;
	/// <summary>
	/// X distance of the two points the push aims away from. Start multiplies it by the stage size.
	/// </summary>
	private float wallPushOriginX = 7.5f;
	private bool wallPushSoundPlayed;

	/// <summary>
	/// Once non-null, Update stops reading input and stops stabilising this body.
	/// </summary>
	private GameObject killedByPlayer;

	// Use this for initialization
	void Awake () {
        // These caches are filled in Awake because setup and the equip methods use them. Unity
        // runs Awake inside Instantiate, before a caller can reach setup.
        player = gameObject;
        torso = player.transform.Find("torso").gameObject;
        rbTorso = torso.GetComponent<Rigidbody2D>();
        pushPoint = torso.transform.Find("pushPoint").gameObject;
		// GameObject.Find matches exact names, so the scene must contain objects named
		// SfxController, BattleSettings and ArmoryController.
		_sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
		_bsControl = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>();
		_armoryControl = GameObject.Find("ArmoryController").GetComponent<ArmoryControl>();
		_headControl = transform.Find("head").GetComponent<HeadControl>();
		
		// On a preview body, _gameControl and _aiControl stay null. The code paths that use them
		// in Update and setup are guarded by onSetupMenu.
		if(onSetupMenu) {
			disableAllColliders();
		} else {
			_gameControl = GameObject.Find("GameController").GetComponent<GameControl>();
			_aiControl = gameObject.GetComponent<AIControl>();
		}
	}

	void Start() {
		if(!onSetupMenu) {
			// The x limit comes from the minimum x of walls[3]'s sprite and the y limit from the
			// minimum y of walls[0]'s sprite, before margins are taken off.
			GameObject[] walls = GameObject.Find("WallController").GetComponent<WallControl>().walls;
			wallRange = new Vector2(walls[3].GetComponent<SpriteRenderer>().bounds.min.x, walls[0].GetComponent<SpriteRenderer>().bounds.min.y);
			wallRange -= new Vector2(2f, 3f);
			// Bigger bodies get a larger margin. For sizeNum 3, the total shrink is (2,3) +
			// (1.2,2.3)*2 = (4.4, 7.6). Start reads sizeNum, so setup must already have run, for
			// example right after Instantiate in the same frame.
			wallRange -= new Vector2(1.2f, 2.3f) * (sizeNum - 1);
			wallPushOriginX *= _bsControl.stageSize;

			if(sizeNum > 1) {
				// Worked values: sizeNum 2 gives 4/4 = 1 (no change), 3 gives 1.25 and 4 gives
				// 1.5. wallForce grows with size too, but maxSpeed does not.
				float multiplier = (sizeNum + 2)/4f;
				speed *= multiplier;
				pushForce *= multiplier;
				maxTorque *= multiplier;
				wallForce *= multiplier;
			}

			bool isSolo = (_bsControl.gameMode == "solo") ? true : false;
			if(!isSolo) {
				//speed multiplier
				int speedMult = PlayerPrefs.GetInt("SpeedMult", 1);
				speed *= (speedMult*1);
				maxSpeed *= (speedMult*1);
				pushForce *= (speedMult*1);
				maxTorque *= (speedMult*1);
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// Unscaled time keeps input force and torque per frame the same whatever Time.timeScale
		// is. The wall timer further down uses scaled Time.deltaTime instead.
		float deltaTime = Time.unscaledDeltaTime;
		if(!GameControl.paused && !onSetupMenu && killedByPlayer == null) {
            if(controllerNum > 0) {
				string controller;
				// Example: controllerNum 1 gives "Keyboard1-" and controllerNum 4 gives
				// "Gamepad2-". Axes such as "Keyboard1-Horizontal" must exist in the input
				// settings.
				if(controllerNum > 2) {
					controller = "Gamepad" + (controllerNum - 2) + "-";
				} else {
					controller = "Keyboard" + controllerNum + "-";
				}

				// In solo mode, six devices (Keyboard1, Keyboard2, Gamepad1–4) all steer this
				// player, and the prefix built above is overwritten. For each axis and for Fire,
				// the first device with input wins, and the break stops forces from stacking.
				if(_bsControl.gameMode == "solo") {
					for(int i = 1; i < (1 + 6); i++) {
						if(i > 2) {
							controller = "Gamepad" + (i - 2) + "-";
						} else {
							controller = "Keyboard" + i + "-";
						}
						if(Input.GetAxisRaw(controller + "Horizontal") != 0) {
							// Force scales with frame time so the push does not depend on frame
							// rate. Applying it at pushPoint rather than the centre also tips the
							// torso.
							float forceX = speed * Input.GetAxisRaw(controller + "Horizontal") * deltaTime;
							rbTorso.AddForceAtPosition(Vector2.right * forceX, pushPoint.transform.position);
							break;
						}
					}
					for(int i = 1; i < (1 + 6); i++) {
						if(i > 2) {
							controller = "Gamepad" + (i - 2) + "-";
						} else {
							controller = "Keyboard" + i + "-";
						}
						if(Input.GetAxisRaw(controller + "Vertical") != 0) {
							float forceY = speed * Input.GetAxisRaw(controller + "Vertical") * deltaTime;
							rbTorso.AddForceAtPosition(Vector2.up * forceY, pushPoint.transform.position);
							break;
						}
					}
					for(int i = 1; i < (1 + 6); i++) {
						if(i > 2) {
							controller = "Gamepad" + (i - 2) + "-";
						} else {
							controller = "Keyboard" + i + "-";
						}
						if(Input.GetButtonDown(controller + "Fire")) {
							fireWeapons();
							break;
						}
					}
				} else {
					// Outside solo mode, only the assigned device is read, and both axes can apply
					// in the same frame.
					if(Input.GetAxisRaw(controller + "Horizontal") != 0) {
						float forceX = speed * Input.GetAxisRaw(controller + "Horizontal") * deltaTime;
						rbTorso.AddForceAtPosition(Vector2.right * forceX, pushPoint.transform.position);
						
					}
					if(Input.GetAxisRaw(controller + "Vertical") != 0) {
						float forceY = speed * Input.GetAxisRaw(controller + "Vertical") * deltaTime;
						rbTorso.AddForceAtPosition(Vector2.up * forceY, pushPoint.transform.position);
					}
					//Fire Weapon
					if(Input.GetButtonDown(controller + "Fire")) {
						fireWeapons();
					}
				}
			}
			//Set wobble/rotate stabilization
			float torsoRot = torso.transform.eulerAngles.z;
			float maxRotateForce = maxTorque;
			float reductMultAngle = 80f;		//angle of reduct mult
			float finalTorque = 0f;
			
			if(flipped) {
				maxRotateForce *= -1f;
			}
			// While the player is steering, the restoring torque is halved so the body can lean.
			if(isButtonDown()) {
				maxRotateForce *= 0.5f;
			}
			// There is a dead zone within 5° of upright, then the torque ramps linearly up to 80°.
			// Example, unflipped and not steering: torsoRot 40 gives 0.5 * -30000 = -15000, and
			// torsoRot 320 gives (1 - 40/80) * 30000 = +15000.
			if(torsoRot > 0 && torsoRot <= 180) {
				if(torsoRot > 5) {
					if(torsoRot < reductMultAngle) {
						finalTorque = (torsoRot/reductMultAngle) * maxRotateForce;
					} else {
						finalTorque = maxRotateForce;
					}
				}
			} else if(torsoRot > 180 && torsoRot < 360) {
				if(torsoRot < 355) {
					if(torsoRot > (360 - reductMultAngle)) {
						finalTorque = (1 - ( ( torsoRot - (360 - reductMultAngle) )/reductMultAngle)) * -maxRotateForce;
					} else {
						finalTorque = -maxRotateForce;
					}
				}
			}
			//Set max speed
			if(rbTorso.velocity.magnitude > maxSpeed) {
				rbTorso.velocity = Vector2.ClampMagnitude(rbTorso.velocity, maxSpeed);
			};
			rbTorso.AddTorque(finalTorque * deltaTime);

			//wall timer (original single player function)
			if(controllerNum > 0 && _gameControl.getWinnerCode() == -1) {
				float posX = Mathf.Abs(rbTorso.transform.position.x);
				float posY = Mathf.Abs(rbTorso.transform.position.y);
				Vector3 iconPos = wallPushIcon.transform.position;
				Vector3 iconAngle = Vector3.zero;
				// The icon points from itself toward the nearer push origin (±wallPushOriginX, 0),
				// in degrees from Atan2(dy, dx). Example: icon at (10, 4) with origin 7.5 gives
				// atan2(-4, -2.5) ≈ -122°. Between the origins it points straight toward y = 0:
				// -90° above the line, +90° below it.
				if(iconPos.x > wallPushOriginX) {
					iconAngle.z = (Mathf.Atan2(0 - iconPos.y, wallPushOriginX - iconPos.x)) * 180/Mathf.PI;
				} else if(iconPos.x < -wallPushOriginX) {
					iconAngle.z = (Mathf.Atan2(0 - iconPos.y, -wallPushOriginX - iconPos.x)) * 180/Mathf.PI;
				} else {
					iconAngle.z = (Mathf.Atan2(0 - iconPos.y, 0)) * 180/Mathf.PI;
				}
				wallPushIcon.transform.eulerAngles = iconAngle;
				
				// The timer resets when the torso is within both absolute limits, or is moving at
				// 5 units/s or more. Otherwise it keeps counting.
				if((posX <= wallRange.x && posY <= wallRange.y) || rbTorso.velocity.magnitude >= 5f) {
					wallTimer = 0;
					wallPushSoundPlayed = false;
					wallPushIcon.gameObject.SetActive(false);
					wallPushIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				} else {
					wallTimer += Time.deltaTime;
				}
				//display wall icon
				if(wallTimer > 3) {
					//push player
					Quaternion rot = Quaternion.AngleAxis(iconAngle.z, Vector3.forward);
					Vector2 dir, force;
					dir = (Vector2)(rot * Vector3.right);		//pushee direction
					dir = dir.normalized;
					force = dir * wallForce;

					rbTorso.AddForce(force);
					// The explosion particles are scaled by sizeNum + 1, so a size-1 body gets
					// double the prefab's start size.
					GameObject explosionEff = Instantiate(explosionEffect, rbTorso.transform.position, transform.rotation) as GameObject;
					explosionEff.GetComponent<ParticleSystem>().startSize *= (sizeNum + 1);

					_sfxControl.playFireSfx(1);

					//reset
					wallTimer = 0;
					wallPushSoundPlayed = false;
					wallPushIcon.gameObject.SetActive(false);
					wallPushIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				} else if(wallTimer > 2) {
					if(!wallPushIcon.gameObject.activeSelf) {
						wallPushIcon.gameObject.SetActive(true);
					}
					//do effect
					float lerp = Mathf.SmoothStep(0.7f, 1.0f, Mathf.PingPong((wallTimer - 2)/0.3f, 1));
					wallPushIcon.transform.localScale = new Vector3(lerp, lerp, 1);

					// The warning sound plays once per timer cycle. The flag is cleared again on
					// each reset.
					if(!wallPushSoundPlayed) {
						_sfxControl.playOtherSfx(7);
						wallPushSoundPlayed = true;
					}
				}
			}
        }
	}

	void LateUpdate() {
		// Clearing the flag after every Update lets other scripts read it only during the frame it
		// was set.
		if(wasHit) {
			wasHit = false;
		}
	}

	/// <summary>
	/// Order matters. Items are equipped before flipPlayer so their joints are mirrored with the
	/// body. The cape is spawned after the flip, at the mirrored hook, and outside the flipped
	/// hierarchy.
	/// </summary>
	public void setup(int newPlayerNum, PlayerSettings newPlayerSettings) {
		playerNum = newPlayerNum;
		teamNum = newPlayerSettings.teamNum;
		controllerNum = newPlayerSettings.controllerNum;
		sizeNum = newPlayerSettings.sizeNum;
		equipBody(newPlayerSettings);
		equipArmor(newPlayerSettings);
		equipWeapons(newPlayerSettings);
		
		// Preview bodies are never flipped here.
		if(teamNum % 2 != 0 && !onSetupMenu) {
			flipped = true;
			flipPlayer();
		}
		equipCape();

		// A player with controllerNum 0 is handed to AIControl. This is skipped on previews, where
		// _aiControl is null.
		if(controllerNum == 0 && !onSetupMenu) {
			_aiControl.enabled = true;
		}
		transform.localScale = new Vector3(sizeNum, sizeNum, 1);
		
		//Do health
		bool isSolo = (_bsControl.gameMode == "solo") ? true : false;
		// Example: base health 100, sizeNum 2 and HealthMult 3 give 600 outside solo mode and 200
		// in solo mode. Each call multiplies the current health again.
		int hpMult = PlayerPrefs.GetInt("HealthMult", 1);
		Target[] targets = GetComponentsInChildren<Target>();
		foreach(Target t in targets) {
			if(isSolo) {
				t.setHealth(t.getHealth() * sizeNum);
			} else {
				t.setHealth(t.getHealth() * sizeNum * (hpMult*1));
			}
		}

		//Do Joint springs
		SpringJoint2D[] sjs = GetComponentsInChildren<SpringJoint2D>();
		// Spring rest lengths grow with body scale so the ragdoll keeps its proportions.
		foreach(SpringJoint2D sj in sjs) {
			sj.distance *= sizeNum;
		}
	}

	//Equip body functions===========================================================================================================================
	private void equipBody(PlayerSettings newPlayerSettings) {
		// Index 0 means no hair or no beard. The mouth is always instantiated, so index 0 there is
		// a real prefab.
		GameObject newItem;

		Transform head = transform.Find("head");
		if(newPlayerSettings.hairNum > 0) {
			newItem = Instantiate(_armoryControl.hair[newPlayerSettings.hairNum], head.position, head.rotation) as GameObject;
			newItem.transform.SetParent(head.transform);
		}
		if(newPlayerSettings.beardNum > 0) {
			newItem = Instantiate(_armoryControl.beards[newPlayerSettings.beardNum], head.position, head.rotation) as GameObject;
			newItem.transform.SetParent(head.transform);
		}
		changeMouth(newPlayerSettings.mouthNum);

		// The colours are applied after hair and beard are spawned, because the colour methods
		// tint whichever tagged children exist at the time of the call.
		changeSkinColor(newPlayerSettings.skinColorNum);
		changeHairColor(newPlayerSettings.hairColorNum);
		changeBeardColor(newPlayerSettings.beardColorNum);
	}

	//Equip armor functions===========================================================================================================================
	private void equipArmor(PlayerSettings newPlayerSettings) {
		// Index 0 means no armor. Armor is parented to the player root, not to the limb it covers.
		GameObject newItem;
		if(newPlayerSettings.headArmorNum > 0) {
			newItem = Instantiate(_armoryControl.headArmors[newPlayerSettings.headArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
		}
		if(newPlayerSettings.torsoArmorNum > 0) {
			newItem = Instantiate(_armoryControl.torsoArmors[newPlayerSettings.torsoArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
		}
		if(newPlayerSettings.armsArmorNum > 0) {
			// One arms index picks four prefabs from parallel arrays, so every arm and shoulder
			// array needs an entry at that index.
			newItem = Instantiate(_armoryControl.shoulderRArmors[newPlayerSettings.armsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			newItem = Instantiate(_armoryControl.shoulderLArmors[newPlayerSettings.armsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);

			newItem = Instantiate(_armoryControl.armRArmors[newPlayerSettings.armsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			newItem = Instantiate(_armoryControl.armLArmors[newPlayerSettings.armsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
		}
		if(newPlayerSettings.legsArmorNum > 0) {
			newItem = Instantiate(_armoryControl.thighRArmors[newPlayerSettings.legsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			newItem = Instantiate(_armoryControl.thighLArmors[newPlayerSettings.legsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);

			newItem = Instantiate(_armoryControl.footRArmors[newPlayerSettings.legsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			newItem = Instantiate(_armoryControl.footLArmors[newPlayerSettings.legsArmorNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);

			// The pants follow the torso's current rotation and are parented to the torso, unlike
			// the other armor pieces.
			newItem = Instantiate(_armoryControl.pants[newPlayerSettings.legsArmorNum], torso.transform.position, Quaternion.Euler(new Vector3(0, 0, torso.GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(torso.transform);
		}
	}

	//Equip weapon functions===========================================================================================================================
	private void equipWeapons(PlayerSettings newPlayerSettings) {
		// Each of the three weapon slots is optional. When the slot's flip flag is set, flipWeapon
		// receives true for odd teams.
		GameObject newItem;
		if(newPlayerSettings.weaponRNum > 0) {
			newItem = Instantiate(_armoryControl.weaponsR[newPlayerSettings.weaponRNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			if(newPlayerSettings.weaponRFlip) {
				newItem.GetComponent<WeaponControl>().flipWeapon((teamNum % 2 != 0) ? true : false );
			}
		}

		if(newPlayerSettings.weaponLNum > 0) {
			newItem = Instantiate(_armoryControl.weaponsL[newPlayerSettings.weaponLNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			if(newPlayerSettings.weaponLFlip) {
				newItem.GetComponent<WeaponControl>().flipWeapon((teamNum % 2 != 0) ? true : false );
			}
		}

		if(newPlayerSettings.weaponTNum > 0) {
			newItem = Instantiate(_armoryControl.weaponsT[newPlayerSettings.weaponTNum], transform.position, transform.rotation) as GameObject;
			newItem.transform.SetParent(transform);
			if(newPlayerSettings.weaponTFlip) {
				newItem.GetComponent<WeaponControl>().flipWeapon((teamNum % 2 != 0) ? true : false );
			}
		}
	}

	//Equip cape ===================================================================================================================================
	private void equipCape() {
		// The cape hangs from the torso's "capePoint" child and takes its colour from teamNum.
		GameObject newItem;
		Transform hook = torso.transform.Find("capePoint");
		newItem = Instantiate(Cape, hook.position, transform.rotation) as GameObject;
		newItem.GetComponent<CapeControl>().setCapeColor(teamNum);
		// The cape is parented to the preview's parent or to the scene object "Capes", not to this
		// player. That is why its scale is set explicitly below.
		if(onSetupMenu) {
			newItem.transform.SetParent(transform.parent);
		} else {
			newItem.transform.SetParent(GameObject.Find("Capes").transform);
		}
		//Connect hook
		newItem.transform.Find("joint_A").GetComponent<HingeJoint2D>().connectedBody = 
			hook.GetComponent<Rigidbody2D>();
		//assign to variable
		cape = newItem;
		//scale
		cape.transform.localScale = new Vector3(sizeNum, sizeNum, 1);
	}

	//move cape if spawned in
	public void moveCape() {
		// The cape is not a child of this player, so after the player is moved, the cape must be
		// moved onto the hook here.
		cape.transform.position = torso.transform.Find("capePoint").position;
	}

	//Flip Player when needed===========================================================================================================================
	public void flipPlayer() {
		// The joints are gathered before rotating, and they include those of equipped items.
		HingeJoint2D[] hjs = gameObject.GetComponentsInChildren<HingeJoint2D>();
		SpringJoint2D[] sjs =  gameObject.GetComponentsInChildren<SpringJoint2D>();
		FixedJoint2D[] fjs =  gameObject.GetComponentsInChildren<FixedJoint2D>();
		Transform[] children = gameObject.GetComponentsInChildren<Transform>();
		//Flip whole player
		transform.localEulerAngles = new Vector3(0, 180, 0);
		//Flip hinge joints to sort out the angle limits
		JointAngleLimits2D newJointAngle;
		newJointAngle = new JointAngleLimits2D();
		//Flip joints
		foreach(HingeJoint2D hj in hjs) {
			// The angle limits swap and negate. Example: limits (-30, 90) become (-90, 30).
			hj.connectedAnchor = new Vector2(hj.connectedAnchor.x * -1, hj.connectedAnchor.y);
			newJointAngle.min = hj.limits.max * -1;
			newJointAngle.max = hj.limits.min * -1;
			hj.limits = newJointAngle;
			hj.anchor = new Vector2(hj.anchor.x * -1, hj.anchor.y);
		}
		//Flip springs
		foreach(SpringJoint2D sj in sjs) {
			sj.connectedAnchor = new Vector2(sj.connectedAnchor.x * -1, sj.connectedAnchor.y);
		}
		//Flip position of weapon hand (on Player preview mode only)
		if(onSetupMenu) {
			// Fixed joints are mirrored only on previews.
			foreach(FixedJoint2D fj in fjs) {
				fj.connectedAnchor = new Vector2(fj.connectedAnchor.x * -1, fj.connectedAnchor.y);
			}
		}
		//Flip overlap points
		foreach(Transform t in children) {
			// Any child named "OverlapPoints" gets a Y rotation plus a negative x scale.
			if(t.name.Equals("OverlapPoints")) {
				t.localEulerAngles = new Vector3(0, 180, 0);
				t.localScale = new Vector3(-1, 1, 1);
			}
		}
	}

	/// <summary>
	/// This returns false for AI players. It uses smoothed GetAxis, so it can stay true briefly
	/// after release. In solo mode it reads only this player's own controller.
	/// </summary>
	private bool isButtonDown() {
		bool isDown = false;
		//Check of controller has pushed any buttons
		if(controllerNum > 0) {
			string controller;
			if(controllerNum > 2) {
				controller = "Gamepad" + (controllerNum - 2) + "-";
			} else {
				controller = "Keyboard" + controllerNum + "-";
			}
			if(Input.GetAxis(controller + "Horizontal") != 0 || Input.GetAxis(controller + "Vertical") != 0) {
				isDown = true;
			}
		}
		return isDown;
	}

	//fire weapons from both hands===================================================================================================================
	private void fireWeapons() {
		// A two-handed weapon is fired once, through the right-hand joint, so it does not fire
		// twice per press.
		if(weaponHjL != null && weaponHjR != null && weaponHjL.name.Equals(weaponHjR.name)) {
			if(!weaponHjR.GetComponent<WeaponControl>().getWasCut() 
				&& weaponHjR.GetComponent<WeaponControl>().projectile != null && weaponHjR.GetComponent<WeaponControl>().getCooldown() == 0) {
				weaponHjR.GetComponent<WeaponControl>().fireProjectile();
			}
			return;
		}
		// Otherwise each hand fires independently, if its weapon is attached, has a projectile and
		// its cooldown is exactly 0.
		if(weaponHjL != null && !weaponHjL.GetComponent<WeaponControl>().getWasCut() 
		&& weaponHjL.GetComponent<WeaponControl>().projectile != null && weaponHjL.GetComponent<WeaponControl>().getCooldown() == 0) {
			weaponHjL.GetComponent<WeaponControl>().fireProjectile();
		}
		if(weaponHjR != null && !weaponHjR.GetComponent<WeaponControl>().getWasCut() 
		&& weaponHjR.GetComponent<WeaponControl>().projectile != null && weaponHjR.GetComponent<WeaponControl>().getCooldown() == 0) {
			weaponHjR.GetComponent<WeaponControl>().fireProjectile();
		}
	}

	//disable hinge joints on hands
	private void disableWeaponHingeJoint(char wieldHand) {
		// 'm' cuts the right (main) weapon, 'o' cuts the left (off-hand) weapon, and 'b' cuts
		// both. Any other character only re-runs the attachment check.
		if(wieldHand.Equals('m')) {
			if(weaponHjR != null) {
				weaponHjR.GetComponent<WeaponControl>().cutJoint('m');
			}
		} else if(wieldHand.Equals('o')) {
			if(weaponHjL != null) {
				weaponHjL.GetComponent<WeaponControl>().cutJoint('o');
			}
		} else if(wieldHand.Equals('b')) {
			if(weaponHjR != null) {
				weaponHjR.GetComponent<WeaponControl>().cutJoint('m');
			}
			if(weaponHjL != null) {
				weaponHjL.GetComponent<WeaponControl>().cutJoint('o');
			}
		}
		checkWeaponAttached();						//important function to determine what is still attached with the player(main) weapon
	}
	//check weapon still attached with the player
	public void checkWeaponAttached(bool killed = false) {
		GameObject wpHjL = null;
		GameObject wpHjR = null;
		
		if(weaponHjL != null) {
			wpHjL = weaponHjL.gameObject;
		}
		
		if(weaponHjR != null) {
			wpHjR = weaponHjR.gameObject;
		}
		
		// For a two-handed weapon, losing either grip re-sorts the left thumb (9) and the
		// connected target's thumb (10). The weapon becomes debris only when both grips are gone.
		if(weaponHjL != null && weaponHjR != null && wpHjL.name.Equals(wpHjR.name)){
			//This is for main weapon only
			if(!weaponHjL.enabled) {				//if left weapon broke
				//change icon hand to backwards (for off-hand)
				transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder = 9;
				if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget != null) {
					if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb") != null) {
						transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder = 10;
					}
				}
			}
			if(!weaponHjR.enabled) {				//if right weapon broke
				//change icon hand to frontwards (for main)
				transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder = 9;
				if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget != null) {
					if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb") != null) {
						transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder = 10;
					}
				}
				if(!killed) {
					wpHjR.GetComponent<SpriteRenderer>().sortingOrder = 8;
				}
			}
			if(!weaponHjL.enabled && !weaponHjR.enabled) {
				wpHjR.layer = LayerMask.NameToLayer("Debris");
				wpHjR.GetComponent<WeaponControl>().kill(true);
			}
		} else {
			// Separate weapons drop independently, each one becoming Debris as soon as its own
			// hinge is disabled.
			if(weaponHjL != null && !weaponHjL.enabled) {
				wpHjL.layer = LayerMask.NameToLayer("Debris");
				wpHjL.GetComponent<WeaponControl>().kill(true);
			}
			if(weaponHjR != null && !weaponHjR.enabled) {
				wpHjR.layer = LayerMask.NameToLayer("Debris");
				wpHjR.GetComponent<WeaponControl>().kill(true);
			}
		}
	}

	//push player (mainly function called when hit by other player)===============================================================================
	public void pushRigidbody(Rigidbody2D rb, Rigidbody2D target, Vector2 point, Vector2 normal, string effectType = "none") {
		//Push player	
		GameObject newEffect;
		float forceX = 0;
		float forceY = 0;

		// The force is pushForce times the normal, so the normal's length scales it. Example:
		// normal (0.6, 0.8) with pushForce 100000 gives (60000, 80000).
		forceX = pushForce * normal.x;
		forceY = pushForce * normal.y;
			
		Vector2 force = new Vector2(forceX, forceY);
		// Velocities are zeroed first so the push starts from rest, and the hit triggers slow
		// motion.
		stopPlayerVelocity();
		callStartSlowMo();

		rb.AddForceAtPosition(force, point);

		// Recognised types are "blood", "block" and "spark". Any other string spawns no effect.
		// Each effect is parented to the hit body and its particle size is scaled by sizeNum.
		if(!effectType.Equals("none")) {			//if effect type?
			if(effectType.Equals("blood")) {
				newEffect = Instantiate(BloodEffect, point, rb.gameObject.transform.rotation) as GameObject;
				newEffect.transform.SetParent(rb.gameObject.transform);
				newEffect.transform.localScale = Vector3.one;
				newEffect.GetComponent<ParticleSystem>().startSize *= sizeNum;
				_headControl.blink(true);
			} else if(effectType.Equals("block")) {
				newEffect = Instantiate(BlockEffect, point, rb.gameObject.transform.rotation) as GameObject;
				newEffect.transform.SetParent(rb.gameObject.transform);
				newEffect.transform.localScale = Vector3.one;
				newEffect.GetComponent<ParticleSystem>().startSize *= sizeNum;
			} else if(effectType.Equals("spark")) {
				newEffect = Instantiate(SparkEffect, point, rb.gameObject.transform.rotation) as GameObject;
				newEffect.transform.SetParent(rb.gameObject.transform);
				newEffect.transform.localScale = Vector3.one;
				newEffect.GetComponent<ParticleSystem>().startSize *= sizeNum;
			}
		}
		// The attacker is found through ProjectileControl for objects tagged "projectile".
		// Otherwise the target's parent must carry a PlayerControl.
		if(_aiControl.enabled) {
			int attackerNum;
			if(target.gameObject.tag == "projectile" ) {
				attackerNum = target.transform.GetComponent<ProjectileControl>().getPlayerControl().playerNum;
			} else {
				attackerNum = target.transform.parent.GetComponent<PlayerControl>().playerNum;
			}
			_aiControl.setEnemyHit(attackerNum);
		}
	}
	
	//cut limb function when player hit
	public void cutLimb(Rigidbody2D rb) {
		GameObject cutLimb = rb.gameObject;
		// The limb is detached by disabling its hinge and moving it to the Debris layer.
		cutLimb.GetComponent<HingeJoint2D>().enabled = false;				//disable the hinge joint of rb
		rb.gameObject.layer = LayerMask.NameToLayer("Debris");			//change the appointed object on the screen into debris that can only colide with walls only

		// Two sprays are spawned, one on the body part the limb was hinged to and one on the cut
		// limb. Each is offset by the hinge's local anchor.
		if(_bsControl.showBlood) {
			GameObject sprayEffect = Instantiate(SprayEffect, rb.transform.position, rb.gameObject.transform.rotation) as GameObject;	//spawn blood spray effect to connectedBody limb
			sprayEffect.transform.SetParent(rb.GetComponent<HingeJoint2D>().connectedBody.gameObject.transform);
			sprayEffect.transform.localPosition += (Vector3)rb.GetComponent<HingeJoint2D>().anchor;
			sprayEffect.transform.localScale = Vector3.one;
			sprayEffect.GetComponent<ParticleSystem>().startSize *= sizeNum;
			//on rb (cut limb) object
			sprayEffect = Instantiate(SprayEffect, rb.transform.position, rb.gameObject.transform.rotation) as GameObject;	//spawn blood spray effect to cut limb
			sprayEffect.transform.SetParent(rb.gameObject.transform);
			sprayEffect.transform.localPosition += (Vector3)rb.GetComponent<HingeJoint2D>().anchor;
			sprayEffect.transform.localScale = Vector3.one;
			sprayEffect.GetComponent<ParticleSystem>().startSize *= sizeNum;
		}
		//here special function for weapon equipped, if the equipped limb cut, throw the weapon off the player
		if(cutLimb.name.Equals("shoulder_r") || cutLimb.name.Equals("arm_r")) {			//if limb cut is right arm
			disableWeaponHingeJoint('m');
		} else if(cutLimb.name.Equals("shoulder_l") || cutLimb.name.Equals("arm_l")) {	//if limb cut is left arm
			disableWeaponHingeJoint('o');
		}
	}

	//cut armor function
	public void cutArmor(Rigidbody2D rb) {
		GameObject cutArmor = rb.gameObject;
		// Armor pieces hang on fixed joints, so disabling the joint frees the piece as Debris.
		cutArmor.GetComponent<FixedJoint2D>().enabled = false;
		rb.gameObject.layer = LayerMask.NameToLayer("Debris");
	}

	//stop player velocity on hit by * player ==========================================================================================================
	public void stopPlayerVelocity() {
		// Parts already on the Debris layer, and rigidbodies without a Target, are left moving.
		Rigidbody2D[] rbs = gameObject.GetComponentsInChildren<Rigidbody2D>();
		foreach(Rigidbody2D rb in rbs) {
			if(rb.gameObject.layer != LayerMask.NameToLayer("Debris")) {
				if(rb.gameObject.GetComponent<Target>() is Target) {
					rb.gameObject.GetComponent<Target>().stopVelocity();
				}
			}
		}
	}

	//show damage text on player
	public void createDamageText(Rigidbody2D rb, Rigidbody2D target, int damage) {
		GameObject newDmgText;
		//Instantiate damage text
		newDmgText = Instantiate(DamageText, rb.position, Quaternion.identity) as GameObject;
		newDmgText.GetComponent<DamageNumControl>().setNum(damage);
		//if rigidbody2D RB position.x less than target, set direction to left
		if(rb.transform.position.x < target.transform.position.x) {
			newDmgText.GetComponent<DamageNumControl>().setDirection(-1f);
		} else {
			newDmgText.GetComponent<DamageNumControl>().setDirection(1f);
		}
	}

	//=================================================================================================================================================
	public void callStartSlowMo() {
		_gameControl.startSlowMo(0.2f);
	}

	//=================================================================================================================================================
	public void killPlayer() {
		// The rigidbodies are collected before any are changed. The camera is told which player
		// killed this one, so setKilledByPlayer should be called first.
		Rigidbody2D[] rbs = gameObject.GetComponentsInChildren<Rigidbody2D>();
		GameObject.Find("CameraController").GetComponent<CameraControl>().removePlayer(player, killedByPlayer);
		disableWeaponHingeJoint('b');

		foreach(Rigidbody2D rb in rbs) {
			rb.gravityScale = 3.0f;
			// Every part falls with gravity 3 and becomes Debris, except parts already on the
			// Effect layer.
			if(rb.gameObject.layer != LayerMask.NameToLayer("Effect")) {
				rb.gameObject.layer = LayerMask.NameToLayer("Debris");
			}
			if(rb.gameObject.GetComponent<Target>() is Target) {
				rb.GetComponent<Target>().kill(false);
			}
		}
		cape.GetComponent<CapeControl>().kill();
		//Stop pushTimer
		wallTimer = 0;
		wallPushSoundPlayed = false;
		wallPushIcon.gameObject.SetActive(false);
		wallPushIcon.transform.localScale = new Vector3(0.7f, 0.7f, 1);
		_gameControl.updateTeamCount(teamNum);
	}

	//Get functions=================================================================================================
	public void setWallHitAI() {
		if(_aiControl.enabled) {
			_aiControl.setWallHit();
		}
	}
	public void fireWeaponsAI() {
		fireWeapons();
	}
	public float getSpeed() {
		return speed;
	}
	public int getPlayerNum() {
		return playerNum;
	}
	public int getTeamNum() {
		return teamNum;
	}
	public int getControllerNum() {
		return controllerNum;
	}
	public int getSizeNum() {
		return sizeNum;
	}
	public void setTeamNum(int num) {
		teamNum = num;
	}
	public bool getFlipped() {
		return flipped;
	}
	public void setWasHit(bool newState) {
		wasHit = newState;
	}
	public bool getWasHit() {
		return wasHit;
	}
	public void setKilledByPlayer(GameObject killerPlayer) {
		// Besides recording the killer, this disables the AI, and Update stops driving the body.
		killedByPlayer = killerPlayer;
		if(_aiControl.enabled) {
			_aiControl.enabled = false;
		}
	}
	public GameObject getKilledByPlayer() {
		return killedByPlayer;
	}
	//destroy func (validation on setup menu)
	public void destroy() {
		// The cape lives outside this hierarchy, so it has to be destroyed on its own.
		Destroy(cape.gameObject);
		Destroy(gameObject);
	}
	//disable colliders for setup menu========================================================================================
	public void disableAllColliders() {
		Collider2D[] allcollider = gameObject.GetComponentsInChildren<Collider2D>();
		for(int i = 0; i < allcollider.Length; i++) {
			allcollider[i].enabled = false;
		}
	}

	//Change items===========================================================================================
	public void changeHair(int itemNum) {
		//get head
		GameObject newItem;
		Transform head = transform.Find("head");
		// The armor list is taken before the hair changes.
		ArmorControl[] acs = GetComponentsInChildren<ArmorControl>();
		//Destroy hair object
		foreach(Transform part in head.transform) {
			if(part.tag == "hair") {
				Destroy(part.gameObject);
				break;
			}
		}
		//Change hair
		if(itemNum > 0) {
			newItem = Instantiate(_armoryControl.hair[itemNum], head.position, Quaternion.Euler(new Vector3(0, 0, head.GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(head.transform);
			// The new item copies the head's local scale, so it matches a body already scaled by
			// setup.
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
		//Hide hair if the head armor hides it
		for(int i = 0; i < acs.Length; i++) {
			// If any head armor has hideHair set, both the hair sprite and its outline are hidden.
			if(acs[i].armorType == "head") {
				if(acs[i].GetComponent<ArmorControl>().hideHair) {
					foreach(Transform part in transform.Find("head")) {
						if(part.tag == "hair") {
							part.Find("hair").gameObject.GetComponent<SpriteRenderer>().enabled = false;
							part.Find("hair/outline").gameObject.GetComponent<SpriteRenderer>().enabled = false;
						}
					}
				}
			}
		}
	}

	public void changeBeard(int itemNum) {
		GameObject newItem;
		Transform head = transform.Find("head");
		//Destroy beard object
		foreach(Transform part in head.transform) {
			if(part.tag == "beard") {
				Destroy(part.gameObject);
				break;
			}
		}
		//Change beard
		if(itemNum > 0) {
			newItem = Instantiate(_armoryControl.beards[itemNum], head.position, Quaternion.Euler(new Vector3(0, 0, head.GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(head.transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}

	public void changeMouth(int itemNum) {
		GameObject newItem;
		Transform head = transform.Find("head");
		//Destroy old mouth
		foreach(Transform part in head.transform) {
			// Every mouth is removed, and a new one is always spawned, so itemNum must be a valid
			// index into mouths.
			if(part.tag == "mouth") {
				Destroy(part.gameObject);
			}
		}
		newItem = Instantiate(_armoryControl.mouths[itemNum], head.position, Quaternion.Euler(new Vector3(0, 0, head.GetComponent<Rigidbody2D>().rotation))) as GameObject;
		newItem.transform.SetParent(head.transform);
		newItem.transform.localScale = newItem.transform.parent.localScale;
	}

	/*------colors-------*/
	//change skin color overall
	public void changeSkinColor(int skinColorNum) {
		// Colour indices select from BattleSettingsControl's palettes. The child paths below must
		// all exist on the body.
		Color skinColor = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>().skinColors[skinColorNum];
		//head
		transform.Find("head").GetComponent<SpriteRenderer>().color = skinColor;
		//torso, shoulders and limbs
		transform.Find("torso").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("shoulder_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("arm_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("arm_r/elbow_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("arm_r/thumb_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("shoulder_l").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("arm_l").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("arm_l/elbow_l").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("arm_l/thumb_l").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("thigh_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("foot_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("foot_r/knee_r").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("thigh_l").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("foot_l").GetComponent<SpriteRenderer>().color = skinColor;
		transform.Find("foot_l/knee_l").GetComponent<SpriteRenderer>().color = skinColor;
	}

	//change hair color overall
	public void changeHairColor(int hairColorNum) {
		Color hairColor = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>().hairColors[hairColorNum];
		//for head
		Transform head = transform.Find("head");
		foreach(Transform part in head.transform) {
			if(part.tag == "hair") {
				part.Find("hair").GetComponent<SpriteRenderer>().color = hairColor;
			}
		}
	}

	public void changeBeardColor(int beardColorNum) {
		// The beard uses the hair palette, and eyebrows take the same colour.
		Color beardColor = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>().hairColors[beardColorNum];
		//for head
		Transform head = transform.Find("head");
		foreach(Transform part in head.transform) {
			if(part.tag == "beard") {
				part.Find("beard").GetComponent<SpriteRenderer>().color = beardColor;
			}
			if(part.tag == "eyebrows") {
				part.GetComponent<SpriteRenderer>().color = beardColor;
			}
		}
	}

	//Change armors
	public void changeHeadArmor(int itemNum) {
		//get head armor object
		GameObject newItem;
		Transform head = transform.Find("head");
		ArmorControl[] acs = GetComponentsInChildren<ArmorControl>();
		for(int i = 0; i < acs.Length; i++) {
			// Only the first head armor is removed. Hair hidden by it is shown again before any
			// new armor is added.
			if(acs[i].armorType == "head") {
				Destroy(acs[i].gameObject);
				//reset hair
				foreach(Transform part in head.transform) {
					if(part.tag == "hair") {
						part.Find("hair").gameObject.GetComponent<SpriteRenderer>().enabled = true;
						part.Find("hair/outline").gameObject.GetComponent<SpriteRenderer>().enabled = true;
					}
				}
				break;
			}
		}
		//Create new head armor
		if(itemNum > 0) {
			newItem = Instantiate(_armoryControl.headArmors[itemNum], head.position, Quaternion.Euler(new Vector3(0, 0, head.GetComponent<Rigidbody2D>().rotation))) as GameObject;
			// New head armor is placed at the head's position but parented to the player root,
			// like equipArmor.
			newItem.transform.SetParent(transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}

	public void changeTorsoArmor(int itemNum) {
		//get torso armor object
		GameObject newItem;
		Transform torso = transform.Find("torso");
		ArmorControl[] acs = GetComponentsInChildren<ArmorControl>();
		for(int i = 0; i < acs.Length; i++) {
			if(acs[i].armorType == "torso") {
				Destroy(acs[i].gameObject);
				break;
			}
		}
		//Create new torso armor
		if(itemNum > 0) {
			newItem = Instantiate(_armoryControl.torsoArmors[itemNum], torso.position, Quaternion.Euler(new Vector3(0, 0, torso.GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}

	public void changeArmsArmor(int itemNum) {
		GameObject newItem;
		Transform[] arms = new Transform[] {
			transform.Find("shoulder_r"),
			transform.Find("shoulder_l"),
			transform.Find("arm_r"),
			transform.Find("arm_l")
		};
		ArmorControl[] acs = GetComponentsInChildren<ArmorControl>();
		for(int i = 0; i < arms.Length; i++) {
			for(int j = 0; j < acs.Length; j++) {
				// Each arm part is matched to armor whose armorType equals the part's name.
				// Removing "arm_l" armor shows the left thumb sprite again.
				if(acs[j].armorType == arms[i].name) {
					if(acs[j].armorType == "arm_l") {
						transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().enabled = true;
					}
					Destroy(acs[j].gameObject);
					break;
				}
			}
			// Index 0 only removes. Any other index spawns the matching prefab at that part's
			// position and rotation.
			if(itemNum > 0) {						
				if(arms[i].name == "shoulder_r") {
					newItem = Instantiate(_armoryControl.shoulderRArmors[itemNum], arms[i].position, Quaternion.Euler(new Vector3(0, 0, arms[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				} else if(arms[i].name == "shoulder_l") {
					newItem = Instantiate(_armoryControl.shoulderLArmors[itemNum], arms[i].position, Quaternion.Euler(new Vector3(0, 0, arms[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				} else if(arms[i].name == "arm_r") {
					newItem = Instantiate(_armoryControl.armRArmors[itemNum], arms[i].position, Quaternion.Euler(new Vector3(0, 0, arms[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				} else {
					newItem = Instantiate(_armoryControl.armLArmors[itemNum], arms[i].position, Quaternion.Euler(new Vector3(0, 0, arms[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				}
			}
		}
	}

	public void changeLegsArmor(int itemNum) {
		GameObject newItem;
		Transform[] legs = new Transform[] {
			transform.Find("thigh_r"),
			transform.Find("thigh_l"),
			transform.Find("foot_r"),
			transform.Find("foot_l")
		};
		Transform torso = transform.Find("torso");
		ArmorControl[] acs = GetComponentsInChildren<ArmorControl>();
		for(int i = 0; i < legs.Length; i++) {
			for(int j = 0; j < acs.Length; j++) {
				// The same per-part matching is used for legs, followed by a separate pants swap
				// on the torso.
				if(acs[j].armorType == legs[i].name) {
					Destroy(acs[j].gameObject);
					break;
				}
			}
			if(itemNum > 0) {
				if(legs[i].name == "thigh_r") {
					newItem = Instantiate(_armoryControl.thighRArmors[itemNum], legs[i].position, Quaternion.Euler(new Vector3(0, 0, legs[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				} else if(legs[i].name == "thigh_l") {
					newItem = Instantiate(_armoryControl.thighLArmors[itemNum], legs[i].position, Quaternion.Euler(new Vector3(0, 0, legs[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				} else if(legs[i].name == "foot_r") {
					newItem = Instantiate(_armoryControl.footRArmors[itemNum], legs[i].position, Quaternion.Euler(new Vector3(0, 0, legs[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				} else {
					newItem = Instantiate(_armoryControl.footLArmors[itemNum], legs[i].position, Quaternion.Euler(new Vector3(0, 0, legs[i].GetComponent<Rigidbody2D>().rotation))) as GameObject;
					newItem.transform.SetParent(transform);
					newItem.transform.localScale = newItem.transform.parent.localScale;
				}
			}
		}
		//Remove old pants
		foreach(Transform part in torso.transform) {
			if(part.tag == "pants") {
				Destroy(part.gameObject);
				break;
			}
		}
		//Change pants
		if(itemNum > 0) {
			newItem = Instantiate(_armoryControl.pants[itemNum], torso.position, Quaternion.Euler(new Vector3(0, 0, torso.GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(torso.transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}

	//Change weapons
	public void changeWeaponR(int itemNum) {
		GameObject newItem;
		WeaponControl[] wcs = GetComponentsInChildren<WeaponControl>();
		for(int i = 0; i < wcs.Length; i++) {
			// Removes right-hand weapons and any two-handed weapon. The joint references are
			// cleared, and the new weapon's references are not set in this method.
			if(wcs[i].wieldHand == WeaponControl.WieldHand.RightHand) {
				weaponHjR = null;
				Destroy(wcs[i].gameObject);
			}
			if(wcs[i].wieldHand == WeaponControl.WieldHand.TwoHand) {
				// After a two-handed weapon is removed, the thumb sort order is reset to 9 and the
				// connected target's thumb to 10, as in checkWeaponAttached.
				transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder = 9;
				if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget != null) {
					if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb") != null) {
						transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder = 10;
					}
				}
				weaponHjR = null;
				weaponHjL = null;
				Destroy(wcs[i].gameObject);
			}
		}
		if(itemNum > 0) {
			// The new right weapon takes arm_r's rotation.
			newItem = Instantiate(_armoryControl.weaponsR[itemNum], transform.position, Quaternion.Euler(new Vector3(0, 0, transform.Find("arm_r").GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}

	public void changeWeaponL(int itemNum) {
		GameObject newItem;
		WeaponControl[] wcs = GetComponentsInChildren<WeaponControl>();
		for(int i = 0; i < wcs.Length; i++) {
			// Mirror of changeWeaponR: removes left-hand and two-handed weapons, then spawns from
			// weaponsL with arm_l's rotation.
			if(wcs[i].wieldHand == WeaponControl.WieldHand.LeftHand) {
				weaponHjL = null;
				Destroy(wcs[i].gameObject);
			}
			if(wcs[i].wieldHand == WeaponControl.WieldHand.TwoHand) {
				transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder = 9;
				if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget != null) {
					if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb") != null) {
						transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder = 10;
					}
				}
				weaponHjR = null;
				weaponHjL = null;
				Destroy(wcs[i].gameObject);
			}
		}
		if(itemNum > 0) {
			newItem = Instantiate(_armoryControl.weaponsL[itemNum], transform.position, Quaternion.Euler(new Vector3(0, 0, transform.Find("arm_l").GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}

	public void changeWeaponT(int itemNum) {
		GameObject newItem;
		WeaponControl[] wcs = GetComponentsInChildren<WeaponControl>();
		for(int i = 0; i < wcs.Length; i++) {
			// A two-handed weapon replaces all three kinds, so every existing weapon is removed
			// first.
			if(wcs[i].wieldHand == WeaponControl.WieldHand.RightHand) {
				weaponHjR = null;
				Destroy(wcs[i].gameObject);
			}
			if(wcs[i].wieldHand == WeaponControl.WieldHand.LeftHand) {
				weaponHjL = null;
				Destroy(wcs[i].gameObject);
			}
			if(wcs[i].wieldHand == WeaponControl.WieldHand.TwoHand) {
				transform.Find("arm_l").Find("thumb_l").GetComponent<SpriteRenderer>().sortingOrder = 9;
				if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget != null) {
					if(transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb") != null) {
						transform.Find("arm_l").GetComponent<LimbControl>().connectedTarget.transform.Find("thumb").GetComponent<SpriteRenderer>().sortingOrder = 10;
					}
				}
				weaponHjR = null;
				weaponHjL = null;
				Destroy(wcs[i].gameObject);
			}
		}
		if(itemNum > 0) {
			// The new two-handed weapon takes the torso's rotation.
			newItem = Instantiate(_armoryControl.weaponsT[itemNum], transform.position, Quaternion.Euler(new Vector3(0, 0, transform.Find("torso").GetComponent<Rigidbody2D>().rotation))) as GameObject;
			newItem.transform.SetParent(transform);
			newItem.transform.localScale = newItem.transform.parent.localScale;
		}
	}
}
