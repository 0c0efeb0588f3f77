/*
 * Drives a computer-controlled fighter by pushing its torso rigidbody with forces. On each
 * unpaused frame, Update keeps or picks a living enemy through findEnemy and refreshes aim and
 * distance data in updateValues. It fires if a weapon points at the target, then either chooses a
 * new timed action or runs the current one by name. An action is held as the string curAction with
 * a countdown in curActionTimer, and each action method resets curAction to "none" once its exit
 * conditions hold, so chooseAction runs on the next frame. Other scripts report hits through
 * setEnemyHit and setWallHit, and those flags end actions early and steer the next choice.
 */
using UnityEngine;

public class AIControl : MonoBehaviour {

	private GameControl _gameControl;
	private PlayerControl _playerControl;
	private WallControl _wallControl;
	private GameObject[] _walls;

	private GameObject torso;
	private Rigidbody2D rbTorso;
	private float speed;
	/// <summary>
	/// Scale factor set in Start, and every distance threshold in chooseAction and the action
	/// methods is multiplied by it.
	/// </summary>
	private float size;
	private GameObject pushPoint;
	private WeaponControl _weaponRControl;
	private WeaponControl _weaponLControl;

	/// <summary>
	/// Index into _gameControl.getPlayers() of the current target, or -1 while there is none.
	/// </summary>
	private int enemyNum = -1;
	private PlayerControl enemyControl;
	private GameObject enemyTorso;
	private Rigidbody2D enemyRbTorso;

	/// <summary>
	/// Seconds left before chooseAction re-picks a target at random. It is set to 10 on each pick
	/// and counts down only on frames where an action runs.
	/// </summary>
	private float curEnemyTimer;

	/// <summary>
	/// Holds the name of the private method that Update invokes each frame, so any new value must
	/// match a method name exactly. The value "none" makes chooseAction run instead.
	/// </summary>
	private string curAction = "none";
	private float curActionTimer;

	private float topWallBounds;
	private float bottomWallBounds;
	private float leftWallBounds;
	private float rightWallBounds;

	private bool allEnemiesDead;

	private int allyCount;
	private Vector2 enemyPos;
	private Vector2 selfPos;
	private float dist;
	/// <summary>
	/// Random aim jitter in a ±3 square, re-rolled each time an action is chosen so that the
	/// movement target wanders around the enemy.
	/// </summary>
	private Vector2 randomOffset;
	private Vector2 enemyLeadOffset;
	private Vector2 selfLeadOffset;
	private float xDiff;
	private float yDiff;
	/// <summary>
	/// Magnitude of the relative velocity, with components flipped so that positive means closing
	/// in. It is negative only when both components are opening.
	/// </summary>
	private float relativeVelocity;
	/// <summary>
	/// Set from outside by setEnemyHit and cleared by Update right after chooseAction has read it.
	/// </summary>
	private bool enemyHit;
	private int enemyHitNum = -1;
	/// <summary>
	/// Stays true until avoidWall ends, so each other action that checks it stops, and chooseAction
	/// keeps picking avoidWall.
	/// </summary>
	private bool wallHit;
	private bool spinLeft;


	void Start () {
		_gameControl = GameObject.Find("GameController").GetComponent<GameControl>();
		_playerControl = GetComponent<PlayerControl>();
		_wallControl = GameObject.Find("WallController").GetComponent<WallControl>();
		_walls = _wallControl.walls;

		torso = transform.Find("torso").gameObject;
		rbTorso = torso.GetComponent<Rigidbody2D>();
		pushPoint = torso.transform.Find("pushPoint").gameObject;

		speed = _playerControl.getSpeed();
		// Maps the size number so each step above 1 adds half: a size number of 1 gives 1, and 3
		// gives 2.
		size = 1f + ((_playerControl.getSizeNum() - 1f)/2f);

		// Weapon hinges may still be null here, and fireIfFacingEnemy retries this lookup every
		// frame.
		if(_playerControl.weaponHjR != null){
			_weaponRControl = _playerControl.weaponHjR.GetComponent<WeaponControl>();
		}
		if(_playerControl.weaponHjL != null){
			_weaponLControl = _playerControl.weaponHjL.GetComponent<WeaponControl>();
		}

		// walls are at index 0-3 in _walls, respect to in order of top, bot, left, right
		topWallBounds = _walls[0].GetComponent<SpriteRenderer>().bounds.min.y;
		// Together with the top wall's lower edge, these inner edges frame the playable area that
		// updateValues clamps aim points to.
		bottomWallBounds = _walls[1].GetComponent<SpriteRenderer>().bounds.max.y;
		leftWallBounds = _walls[2].GetComponent<SpriteRenderer>().bounds.max.x;
		rightWallBounds = _walls[3].GetComponent<SpriteRenderer>().bounds.min.x;
	}

	void Update() {
		// Action and target timers count real seconds unaffected by Time.timeScale, while the
		// movement forces scale by Time.deltaTime.
		float dt = Time.unscaledDeltaTime;
		// do nothing if the game is paused
		if(!GameControl.paused){
			if(!allEnemiesDead){
				if(enemyControl != null){
					if(enemyControl.getKilledByPlayer() == null){
						updateValues();
						fireIfFacingEnemy();
						
						// enemyHit is cleared only after chooseAction has used it to consider
						// switching targets.
						if(curAction == "none"){
							chooseAction();
							randomOffset = new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f));
							enemyHit = false;	
						} else {
							// Runs the action method named by curAction through Unity's Invoke
							// with zero delay. The timers tick only on frames where an action
							// runs, not on frames where one is chosen.
							Invoke(curAction, 0);
							curActionTimer -= dt;
							curEnemyTimer -= dt;
						}
					} else {
						// The target has been killed, so drop every reference to it before picking
						// a new one and restarting action choice.
						enemyNum = -1;
						enemyControl = null;
						enemyTorso = null;
						enemyRbTorso = null;
						findEnemy();
						curAction = "none";
						curActionTimer = 0;
					}
				} else {
					findEnemy();
					curAction = "none";
					curActionTimer = 0;
				}
			} else {
				// Disabling the component stops Update, so the fighter stays idle for the rest of
				// the round.
				enabled = false;
			}
		} 
	}

	/// <summary>
	/// With forceTarget, this adopts that player index if it is still alive and otherwise changes
	/// nothing. Because allyCount is reset first, a forced pick leaves allyCount at zero until the
	/// next unforced call.
	/// </summary>
	private void findEnemy(int forceTarget = -1) {
		GameObject[] players = _gameControl.getPlayers();
		int enemyCount = 0;
		int i;

		// find total number of possible enemies and ally count
		allyCount = 0;
		if(forceTarget != -1){
			if(players[forceTarget].GetComponent<PlayerControl>().getKilledByPlayer() == null){
				enemyNum = forceTarget;
				enemyControl = players[forceTarget].GetComponent<PlayerControl>();
				enemyTorso = players[forceTarget].transform.Find("torso").gameObject;
				enemyRbTorso = enemyTorso.GetComponent<Rigidbody2D>();
				curEnemyTimer = 10;
			}
		} else {
			for(i = 0; i < players.Length; i++){
				if(players[i].GetComponent<PlayerControl>().getKilledByPlayer() == null){
					if(_playerControl.getTeamNum() != players[i].GetComponent<PlayerControl>().getTeamNum()){
						enemyCount++;
					} else if(players[i] != this.gameObject) {
						allyCount++;
					}
				}
			}

			// No living enemy remains: the target fields stay as they were, and Update disables
			// the component on a later frame.
			if(enemyCount == 0){
				allEnemiesDead = true;
			} else {
				int[] possibleEnemies = new int[enemyCount];
				int possibleIndex = 0;

				// find all enemy indexes
				for(i = 0; i < players.Length; i++){
					if(_playerControl.getTeamNum() != players[i].GetComponent<PlayerControl>().getTeamNum() && players[i].GetComponent<PlayerControl>().getKilledByPlayer() == null){
						possibleEnemies[possibleIndex] = i;
						possibleIndex++;
					}
				}

				// pick enemy, at random
				if(enemyCount == 1){
					enemyNum = possibleEnemies[0];
				} else {
					// Random.Range with int arguments excludes the upper bound, so each index in
					// possibleEnemies can be drawn.
					enemyNum = possibleEnemies[Random.Range(0, enemyCount)];
				}
					
				enemyControl = players[enemyNum].GetComponent<PlayerControl>();
				enemyTorso = players[enemyNum].transform.Find("torso").gameObject;
				enemyRbTorso = enemyTorso.GetComponent<Rigidbody2D>();
				curEnemyTimer = 10;
			}
		}
	}

	/// <summary>
	/// Refreshes dist, xDiff, yDiff and relativeVelocity each frame before fireIfFacingEnemy and
	/// the current action read them.
	/// </summary>
	private void updateValues() {
		float relVelX;
		float relVelY;

		// calculate relative velocity of enemy to its velocity orientation from self, add a lead to ai position
		relVelX = enemyRbTorso.velocity.x - rbTorso.velocity.x; 
		relVelY = enemyRbTorso.velocity.y - rbTorso.velocity.y;

		dist = Vector2.Distance(enemyTorso.transform.position, torso.transform.position);
		// The lead grows with both speed and distance. For example, velocity (5,0),
		// smoothDeltaTime 0.02 and dist 10 give a lead of (2,0).
		enemyLeadOffset = enemyRbTorso.velocity * Time.smoothDeltaTime * dist * 2f;
		selfLeadOffset = rbTorso.velocity * Time.smoothDeltaTime * dist * 2f;

		enemyPos = (Vector2)enemyTorso.transform.position + randomOffset + enemyLeadOffset;
		selfPos = (Vector2)torso.transform.position + selfLeadOffset;
	
		// Clamping keeps both aim points inside the walls, so the AI never steers toward a spot
		// beyond them.
		enemyPos = new Vector2(Mathf.Clamp(enemyPos.x, leftWallBounds, rightWallBounds), Mathf.Clamp(enemyPos.y, bottomWallBounds, topWallBounds));
		selfPos = new Vector2(Mathf.Clamp(selfPos.x, leftWallBounds, rightWallBounds), Mathf.Clamp(selfPos.y, bottomWallBounds, topWallBounds));
		// dist is recomputed from the jittered, led and clamped aim point to the real torso
		// position, and this value drives every distance threshold.
		dist = Vector2.Distance(enemyPos, torso.transform.position);

		xDiff = enemyPos.x - selfPos.x;
		yDiff = enemyPos.y - selfPos.y;

		// Negating the component when the enemy lies on the positive side makes a positive value
		// mean approach. For example, an enemy to the right moving left at relative -4 becomes +4.
		if(enemyTorso.transform.position.x > torso.transform.position.x){
			relVelX *= -1;
		}
		if(enemyTorso.transform.position.y > torso.transform.position.y){
			relVelY *= -1;
		}

		relativeVelocity = new Vector2(relVelX, relVelY).magnitude;
		// Both components must be negative for the sign to flip: (-3,-4) gives -5, while (-3,4)
		// gives +5.
		if(Mathf.Max(relVelX, relVelY) < 0){
			relativeVelocity *= -1;
		}
	}

	/// <summary>
	/// A single roll, randomNum, is reused across the nested branches, so the sub-choices depend on
	/// the same draw.
	/// </summary>
	private void chooseAction() {
		float randomNum = Random.value;

		if(enemyHit){
			// A hit from a player other than the current target switches to that player half of
			// the time. The expired-timer re-pick just below can override the switch.
			if(enemyNum != enemyHitNum){
				if(Random.value < 0.5f){
					findEnemy(enemyHitNum);
				}
			}
		}

		if(curEnemyTimer <= 0){
			findEnemy();
		}

		if(dist > 20*size){
			// Follow probability falls by 0.15 per living ally and is held between 0.2 and 1. For
			// example, 2 allies give 0.4, and 4 allies give 0.2.
			if(randomNum < Mathf.Clamp(0.7f-((allyCount)*0.15f), 0.2f, 1.0f)){
				curAction = "follow";
				curActionTimer = 1.0f;
			} else {
				curAction = "retreat";
				curActionTimer = 0.5f;
			}
		} else if(dist < 5*size){
			// Below 0.3 the AI protects its head, from 0.3 to 0.5 it spins left, and otherwise it
			// spins right.
			if(randomNum < 0.3f){
				curAction = "protectHead";
				curActionTimer = 0.5f;
			} else {
				if(randomNum < 0.5f){
					spinLeft = true;
				} else {
					spinLeft = false;
				}
				curAction = "spin";
				curActionTimer = 0.5f;
			}
		} else {
			if(relativeVelocity < 15){
				curAction = "followNear";
				curActionTimer = 0.8f;
			} else {
				// When the clamped probability is 0.2, any roll that passes is also below 0.3, so
				// only protectHead can follow and spin is never picked.
				if(randomNum < Mathf.Clamp(0.7f-((allyCount)*0.15f), 0.2f, 1.0f)){
					if(randomNum < 0.3f){
						curAction = "protectHead";
						curActionTimer = 0.5f;
					} else {
						if(randomNum < 0.5f){
							spinLeft = true;
						} else {
							spinLeft = false;
						}
						curAction = "spin";
						curActionTimer = 0.5f;
					}
				} else {
					curAction = "retreat";
					curActionTimer = 1.0f;
				}
			}
		}

		// A wall hit overrides whichever action was chosen above.
		if(wallHit){
			curAction = "avoidWall";
			curActionTimer = 1.0f;
		}
	}

	/// <summary>
	/// Steps along each axis only when the aim point is more than 1 unit away on that axis, which
	/// avoids jitter near alignment.
	/// </summary>
	private void follow() {
		if(yDiff > 1){
			moveUp();
		} else if(yDiff < -1){
			moveDown();
		}

		if(xDiff < -1){
			moveLeft();
		} else if(xDiff > 1){
			moveRight();
		}

		// Follow starts beyond 20*size but stops inside 15*size, and this gap keeps it from
		// toggling every frame.
		if(enemyHit || wallHit || dist < 15*size || curActionTimer <= 0){
			curAction = "none";
			curActionTimer = 0;
		}
	}

	private void followNear() {
		if(yDiff > 1){
			moveUp();
		} else if(yDiff < -1){
			moveDown();
		}

		if(xDiff < -1){
			moveLeft();
		} else if(xDiff > 1){
			moveRight();
		}

		// Ends once the target is out of range or closing faster than the 15 used to pick this
		// action.
		if(enemyHit || wallHit || dist > 20*size || relativeVelocity > 15 || curActionTimer <= 0){
			curAction = "none";
			curActionTimer = 0;
		}
	}

	private void spin() {
		if(spinLeft){
			rotateLeft();
		} else {
			rotateRight();
		}

		if(enemyHit || wallHit || dist > 20*size || curActionTimer <= 0){
			curAction = "none";
			curActionTimer = 0;
		}
	}

	/// <summary>
	/// Turns the torso by the shortest way while its wrapped angle differs from the enemy direction
	/// by less than 170 degrees. It stops in the 170–180 band. This action ignores wallHit.
	/// </summary>
	private void protectHead() {
		float currZ = torso.transform.eulerAngles.z;
		float xEnemyDist = enemyTorso.transform.position.x - torso.transform.position.x;
		float yEnemyDist = enemyTorso.transform.position.y - torso.transform.position.y;
		float targetZ = Mathf.Atan2(yEnemyDist, xEnemyDist) * Mathf.Rad2Deg;
		float diff;
		float threshold = 170;

		// Atan2 gives values from -180 to 180, so adding 270 keeps the sum positive before the
		// modulo. For example, -90 becomes 180 and 90 becomes 0.
		targetZ = (targetZ + 270) % 360;
		// The torso's angle is mirrored when the player is flipped so that it is compared in the
		// same frame as targetZ.
		if(_playerControl.getFlipped()){
			currZ = 360 - currZ;
		}

		diff = Mathf.Abs(targetZ-currZ);

		// Example: targetZ 100 and currZ 20 give a diff of 80, which is within 180 and under 170,
		// so rotateRight runs. Values of 350 and 20 wrap to 30, and rotateLeft runs.
		if(targetZ > currZ){
			if(diff <= 180){
				if(diff < threshold){
					rotateRight();
				}
			} else {
				diff = 360 - diff;
				if(diff < threshold){
					rotateLeft();
				}
			}
		} else {
			if(diff <= 180){
				if(diff < threshold){
					rotateLeft();
				}
			} else {
				diff = 360 - diff;
				if(diff < threshold){
					rotateRight();
				}
			}
		}

		if(enemyHit || dist > 20*size || curActionTimer <= 0){
			curAction = "none";
			curActionTimer = 0;
		}
	}
	
	/// <summary>
	/// Aims the right weapon if its controller is cached and otherwise the left one. It fires
	/// within 10 degrees and rotates toward the target in the directions opposite to protectHead's
	/// choices.
	/// </summary>
	private void pointWeapon() {
		bool hasRWeapon = true;
		bool hasLWeapon = true;
		float currZR;
		float currZL;
		float xEnemyDist = enemyTorso.transform.position.x - torso.transform.position.x;
		float yEnemyDist = enemyTorso.transform.position.y - torso.transform.position.y;
		float targetZ = Mathf.Atan2(yEnemyDist, xEnemyDist) * Mathf.Rad2Deg;
		float diff;
		float threshold = 10f;

		if(_playerControl.weaponHjR == null){
			hasRWeapon = false;
		}
		if(_playerControl.weaponHjL == null){
			hasLWeapon = false;
		}

		// With no weapon hinge at all, this hands over to protectHead for one second.
		if(!hasRWeapon && !hasLWeapon){
			curAction = "protectHead";
			curActionTimer = 1.0f;
		} else {
			targetZ = (targetZ + 270) % 360;
			if(_weaponRControl != null) {
				currZR = _playerControl.weaponHjR.transform.eulerAngles.z;
				if(_playerControl.getFlipped()){
					currZR = 360 - currZR;
					// A flipped player mirrors the hinge angle and then adds 90. An unflipped
					// player adds 270 in two steps. A flipped weapon mirrors the result again so
					// it matches the targetZ frame.
					currZR = (currZR + 90) % 360;
					if(_weaponRControl.getWeaponFlipped()){
						currZR = 360 - currZR;
					}
				} else {
					currZR = (currZR + 180) % 360;
					currZR = (currZR + 90) % 360;
					if(_weaponRControl.getWeaponFlipped()){
						currZR = 360 - currZR;
					}
				}

				diff = Mathf.Abs(targetZ-currZR);

				if(targetZ > currZR){
					if(diff <= 180){
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateLeft();
						}
					} else {
						diff = 360 - diff;
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateRight();
						}
					}
				} else {
					if(diff <= 180){
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateRight();
						}
					} else {
						diff = 360 - diff;
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateLeft();
						}
					}
				}
			} else if(_weaponLControl != null) {
				currZL = _playerControl.weaponHjL.transform.eulerAngles.z;
				if(_playerControl.getFlipped()){
					currZL = 360 - currZL;
					currZL = (currZL + 90) % 360;
					if(_weaponLControl.getWeaponFlipped()){
						currZL = 360 - currZL;
					}
				} else {
					currZL = (currZL + 180) % 360;
					currZL = (currZL + 90) % 360;
					if(_weaponLControl.getWeaponFlipped()){
						currZL = 360 - currZL;
					}
				}

				diff = Mathf.Abs(targetZ-currZL);

				if(targetZ > currZL){
					if(diff <= 180){
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateLeft();
						}
					} else {
						diff = 360 - diff;
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateRight();
						}
					}
				} else {
					if(diff <= 180){
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateRight();
						}
					} else {
						diff = 360 - diff;
						if(diff < threshold){
							fireWeapons();
						} else {
							rotateLeft();
						}
					}
				}
			}
		}

		if(enemyHit || wallHit || curActionTimer <= 0){
			curAction = "none";
			curActionTimer = 0;
		}
	}



	/// <summary>
	/// Runs every frame alongside the current action and fires when the chosen weapon lies within
	/// 10 degrees of the enemy direction, without rotating.
	/// </summary>
	private void fireIfFacingEnemy() {
		float currZR;
		float currZL;

		float xEnemyDist = enemyTorso.transform.position.x - torso.transform.position.x;
		float yEnemyDist = enemyTorso.transform.position.y - torso.transform.position.y;
		float targetZ = Mathf.Atan2(yEnemyDist, xEnemyDist) * Mathf.Rad2Deg;
		float diff;
		
		float threshold = 10f; 
		targetZ = (targetZ + 270) % 360;

		// The weapons hand their hinges to PlayerControl in their own Start, which may come after
		// this script's Start.
		if(_weaponRControl == null && _playerControl.weaponHjR != null){
			_weaponRControl = _playerControl.weaponHjR.GetComponent<WeaponControl>();
		}
		if(_weaponLControl == null && _playerControl.weaponHjL != null){
			_weaponLControl = _playerControl.weaponHjL.GetComponent<WeaponControl>();
		}


		// The left weapon is checked only when the right one is missing or has a fireCooldown of
		// zero or less.
		if(_weaponRControl != null && _weaponRControl.fireCooldown > 0){
			currZR = _playerControl.weaponHjR.transform.eulerAngles.z;
			if(_playerControl.getFlipped()){
				currZR = 360 - currZR;
				currZR = (currZR + 90) % 360;
				if(_weaponRControl.getWeaponFlipped()){
					currZR = 360 - currZR;
				}
			} else {
				currZR = (currZR + 180) % 360;
				currZR = (currZR + 90) % 360;
				if(_weaponRControl.getWeaponFlipped()){
					currZR = 360 - currZR;
				}
			}
				
			// The wrap handles the seam at 0 and 360: targetZ 355 and currZR 3 give a diff of 352,
			// which wraps to 8 and fires.
			diff = Mathf.Abs(targetZ-currZR);

			if(targetZ > currZR){
				if(diff <= 180){
					if(diff < threshold){
						fireWeapons();
					} 
				} else {
					diff = 360 - diff;
					if(diff < threshold){
						fireWeapons();
					} 
				}
			} else {
				if(diff <= 180){
					if(diff < threshold){
						fireWeapons();
					} 
				} else {
					diff = 360 - diff;
					if(diff < threshold){
						fireWeapons();
					} 
				}
			}
		} else if (_weaponLControl != null && _weaponLControl.fireCooldown > 0) {
			currZL = _playerControl.weaponHjL.transform.eulerAngles.z;
			if(_playerControl.getFlipped()){
				currZL = 360 - currZL;
				currZL = (currZL + 90) % 360;
				if(_weaponLControl.getWeaponFlipped()){
					currZL = 360 - currZL;
				}
			} else {
				currZL = (currZL + 180) % 360;
				currZL = (currZL + 90) % 360;
				if(_weaponLControl.getWeaponFlipped()){
					currZL = 360 - currZL;
				}
			}

			diff = Mathf.Abs(targetZ-currZL);

			if(targetZ > currZL){
				if(diff <= 180){
					if(diff < threshold){
						fireWeapons();
					} 
				} else {
					diff = 360 - diff;
					if(diff < threshold){
						fireWeapons();
					} 
				}
			} else {
				if(diff <= 180){
					if(diff < threshold){
						fireWeapons();
					} 
				} else {
					diff = 360 - diff;
					if(diff < threshold){
						fireWeapons();
					} 
				}
			}
		}
	}

	/// <summary>
	/// Moves opposite to follow, away from the aim point, using the same 1-unit dead zone. It keeps
	/// going when hit.
	/// </summary>
	private void retreat(){
		if(yDiff < -1){
			moveUp();
		} else if(yDiff > 1){
			moveDown();
		}

		if(xDiff > 1){
			moveLeft();
		} else if(xDiff < -1){
			moveRight();
		}

		// stop retreating if in wall, too far away, or action timer expired
		if(wallHit || dist > 25*size || curActionTimer <= 0){
			curAction = "none";
			curActionTimer = 0;
		}
	}

	/// <summary>
	/// Pushes the torso toward the world origin on both axes.
	/// </summary>
	private void avoidWall(){
		// change directions, currently in a wall
		if(torso.transform.position.y < 0){
			moveUp();
		} else {
			moveDown();
		}

		if(torso.transform.position.x > 0){
			moveLeft();
		} else {
			moveRight();
		}

		// This is the only place wallHit is cleared, so every other action keeps ending early
		// until this one finishes.
		if(enemyHit || curActionTimer <= 0){
			wallHit = false;
			curAction = "none";
			curActionTimer = 0;
		}

	}

	/// <summary>
	/// The force is applied at pushPoint rather than at the centre of mass, so it can also turn the
	/// torso. It scales with the per-player speed read in Start.
	/// </summary>
	private void moveUp() {
		rbTorso.AddForceAtPosition(Vector2.up * speed * Time.deltaTime, pushPoint.transform.position);
	}

	private void moveDown() {
		rbTorso.AddForceAtPosition(Vector2.down * speed * Time.deltaTime, pushPoint.transform.position);
	}

	private void moveLeft() {
		rbTorso.AddForceAtPosition(Vector2.left * speed * Time.deltaTime, pushPoint.transform.position);
	}

	private void moveRight() {
		rbTorso.AddForceAtPosition(Vector2.right * speed * Time.deltaTime, pushPoint.transform.position);
	}

	/// <summary>
	/// Chooses push directions from the torso's angle in 45-degree sectors, mirrored when flipped.
	/// There is an extra upward push in the (0,10] band.
	/// </summary>
	private void rotateLeft() {
		float rotationZ = rbTorso.transform.eulerAngles.z;
		if(_playerControl.getFlipped()){
			rotationZ = 360 - rotationZ;
		}
		
		if(rotationZ > 0 && rotationZ <= 10) {
			moveUp();
		} 

		if(rotationZ > 0 && rotationZ <= 45) {
			moveLeft();
		} else if(rotationZ > 45 && rotationZ <= 90) {
			moveLeft();
			moveDown();
		} else if(rotationZ > 90 && rotationZ <= 135) {
			moveDown();
			moveRight();
		} else if(rotationZ > 135 && rotationZ <= 180) {
			moveRight();
		} else if(rotationZ > 180 && rotationZ <= 225) {
			moveRight();
		} else if(rotationZ > 225 && rotationZ <= 270) {
			moveRight();
			moveUp();
		} else if(rotationZ > 270 && rotationZ <= 315) {
			moveUp();
		} else {
			// Reached for angles above 315 and also for exactly 0, because every range above
			// excludes 0.
			moveUp();
			moveLeft();
		}
	}

	/// <summary>
	/// Mirror of rotateLeft, with the extra upward push in the (350,360] band.
	/// </summary>
	private void rotateRight() {
		float rotationZ = rbTorso.transform.eulerAngles.z;
		if(_playerControl.getFlipped()){
			rotationZ = 360 - rotationZ;
		}
		
		if(rotationZ > 350 && rotationZ <= 360) {
			moveUp();
		} 

		if(rotationZ > 315 && rotationZ <= 360) {
			moveRight();
		} else if(rotationZ > 270 && rotationZ <= 315) {
			moveRight();
			moveDown();
		} else if(rotationZ > 225 && rotationZ <= 270) {
			moveDown();
			moveLeft();
		} else if(rotationZ > 180 && rotationZ <= 225) {
			moveLeft();
		} else if(rotationZ > 135 && rotationZ <= 180) {
			moveLeft();
		} else if(rotationZ > 90 && rotationZ <= 135) {
			moveLeft();
			moveUp();
		} else if(rotationZ > 45 && rotationZ <= 90) {
			moveUp();
		} else {
			// Reached for angles from 0 up to 45 inclusive.
			moveUp();
			moveRight();
		}
	}

	private void fireWeapons() {
		_playerControl.fireWeaponsAI();
	}

	/// <summary>
	/// playerNum is later used as an index into getPlayers() when chooseAction forces a target
	/// switch.
	/// </summary>
	public void setEnemyHit(int playerNum) {
		enemyHit = true;
		enemyHitNum = playerNum;
	}

	public void setWallHit() {
		wallHit = true;
	}

}
