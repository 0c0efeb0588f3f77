/*
 * Runs one battle scene: Awake reads the battle settings, sets gravity and the start icons, then
 * spawns and places every player, and Update plays the start fade, slow motion and the
 * end-of-match screens. Other objects report deaths through updateTeamCount, which picks a
 * winnerCode, starts slow motion and shows the winner icon transparent. The buttons, rewards and
 * icon fade are left to Update while that slow motion runs out. The static paused flag is shared
 * with other scripts; pause toggles it while saving and restoring Time.timeScale. teamCount is
 * filled while spawning and drained by deaths, so spawning must finish before any death is
 * counted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameControl : MonoBehaviour
{
	public GameObject pauseMenu;

	/// <summary>
	/// Entry 0 is the plain start icon and is hidden in solo, where entries 1 to 3 show the level,
	/// with 2 and 3 holding its digits. Update fades every entry together and then destroys the
	/// parent of entry 0.
	/// </summary>
	public SpriteRenderer[] startIcons;

	/// <summary>
	/// Entries 0 to 6 are indexed by winnerCode, entry 7 is the result button, and entry 8 is the
	/// key progress display that is shown after solo matches.
	/// </summary>
	public GameObject[] winnerIcons;

	public Transform keyProgressFill;

	public GameObject Player;

	private bool started;
	private bool isSolo;
	private bool soloNoHelm;

	private SteamControl _steamControl;
	private BattleSettingsControl _bsControl;
	private ArmoryControl _armoryControl;
	private ShadowCamControl _scControl;
	private MusicControl _musicControl;
	private SfxControl _sfxControl;

	private GameObject[] players;
	private int[] teamCount;

	private CursorControl _cursorControl;
	private TextBoxControl _cursorTextBoxControl;

	/// <summary>
	/// Time scale held during the first part of slow motion; set back to 0.1 whenever a match ends.
	/// </summary>
	private float slowMoSpeed = 0.1f;
	public float slowMoLength;
	private float slowMoTimer;
	/// <summary>
	/// Fraction of slowMoLength still remaining at the moment time starts ramping back toward
	/// normal speed.
	/// </summary>
	private float speedUpPoint = 0.8f;
	private bool finalHit;
	private SpriteRenderer winIcon;

	/// <summary>
	/// Stays -1 while the match runs. updateTeamCount sets 0 for a non-solo tie, 1 or 2 for a solo
	/// win or loss, and 3 to 6 when teams 0 to 3 win.
	/// </summary>
	private int winnerCode = -1;

	/// <summary>
	/// Full x scale of keyProgressFill at progress 1.
	/// </summary>
	private float progressBarMaxSize = 38f;

	private float timeScaleBeforePause;
	/// <summary>
	/// Static, so other scripts such as HeadControl read it without a reference to this component.
	/// </summary>
	public static bool paused = false;

	public List<ProjectileControl> projectiles = new List<ProjectileControl>();

	void Awake()
	{
		GameObject.Find("FallingItems").GetComponent<Trailer>().enabled = false;
		_steamControl = GameObject.Find("SteamController").GetComponent<SteamControl>();
		_bsControl = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>();
		_armoryControl = GameObject.Find("ArmoryController").GetComponent<ArmoryControl>();
		_scControl = GameObject.Find("ShadowCamController").GetComponent<ShadowCamControl>();
		_cursorControl = GameObject.Find("CursorController").GetComponent<CursorControl>();
		_cursorTextBoxControl = GameObject.Find("CursorTextBox").GetComponent<TextBoxControl>();
		_musicControl = GameObject.Find("MusicController").GetComponent<MusicControl>();
		_sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
		// Cursors stay hidden during play and come back for the pause menu and the end screens.
		_cursorControl.toggleAllCursors(false);

		// Reset here because slow motion and pausing both change the global time scale, which
		// outlives the scene.
		Time.timeScale = 1f;
		Physics2D.gravity = new Vector2(0f, -1f);

		// Sized from the battle settings; in tournament mode setupPlayers replaces it.
		players = new GameObject[_bsControl.getPlayerSettingsArray().Length];
		// One count per team. Only indices 0 to 3 exist, so team numbers outside that range fail.
		teamCount = new int[4];

		isSolo = _bsControl.gameMode == "solo" ? true : false;

		if(_bsControl.gameMode == "tournament")
		{
			// In tournaments the result button continues the tournament.
			winnerIcons[7].GetComponent<ButtonControl>().buttonFunction = "continueTournamentButton";
		}

		if(isSolo)
		{
			int lvlNum = _bsControl.levelNum;
			float iconSpaceSize = 0.2f;

			startIcons[0].gameObject.SetActive(false);
			startIcons[1].gameObject.SetActive(true);
			startIcons[2].gameObject.SetActive(true);

			// Two-digit levels use two digit sprites; for level 10, lvlNum/10 picks sprite 1 and
			// lvlNum%10 picks sprite 0. The group moves left by 2, and the second digit sits to
			// the right of the first by both half-widths plus the 0.2 gap.
			if(lvlNum >= 10)
			{
				startIcons[2].sprite = _bsControl.levelNumbers[lvlNum/10];
				startIcons[3].sprite = _bsControl.levelNumbers[lvlNum%10];

				Vector3 tempV3 = startIcons[1].transform.parent.position;
				tempV3.x -= 2f;
				startIcons[1].transform.parent.position = tempV3;

				startIcons[3].gameObject.SetActive(true);
				tempV3 = startIcons[2].transform.localPosition;
				tempV3.x += startIcons[2].sprite.bounds.extents.x + startIcons[3].sprite.bounds.extents.x + iconSpaceSize;
				startIcons[3].transform.localPosition = tempV3;
			}
			else
			{
				startIcons[2].sprite = _bsControl.levelNumbers[lvlNum];
			}

		}
		else
		{
			// Non-solo matches scale gravity by a stored multiplier, which is 1 when none is
			// saved. For example, a multiplier of 3 gives gravity (0, -3).
			Physics2D.gravity *= (float)PlayerPrefs.GetInt("GravityMult", 1);
		}

		// Runs last because it needs _bsControl, players and teamCount to be set up first.
		setupPlayers();
	}

	void Update()
	{
		float dt = Time.deltaTime;

		// The Pause button does nothing during the tutorial, after a result, or while a curtain
		// transition is moving.
		if(Input.GetButtonDown("Pause") && !TutorialControl.tutorialOn && winnerCode == -1)
		{
			if(CurtainControl.transitionState == CurtainControl.TransitionStates.Still)
			{
				// The sound is picked before toggling: 0 when pausing and 1 when resuming.
				_sfxControl.playButtonSfx(paused ? 1 : 0);
				pause();
			}
		}

		if(!paused)
		{
			if(started)
			{
				// Slow motion holds slowMoSpeed until speedUpPoint of its length is left, then
				// ramps linearly up to 1. With length 0.6 the ramp starts at 0.48 left, and at
				// 0.24 left timeScale is 1 - 0.5 * 0.9 = 0.55. deltaTime is itself scaled, so the
				// timer counts game time.
				if(slowMoTimer > 0f)
				{
					slowMoTimer -= dt;
					if(slowMoTimer < slowMoLength * speedUpPoint)
					{
						Time.timeScale = 1f - (slowMoTimer / (slowMoLength * speedUpPoint)) * (1f - slowMoSpeed);
					}

					if(winnerCode > -1)
					{
						// The winner icon's alpha climbs from 0 to 1 over the whole slow motion.
						winIcon.color = new Color(1f, 1f, 1f, (1f - (slowMoTimer / slowMoLength)));
					}

					if(slowMoTimer <= 0f)
					{
						slowMoTimer = 0f;
						Time.timeScale = 1f;

						// Only updateTeamCount sets finalHit, so slow motion started any other way
						// ends with just the time scale reset.
						if(finalHit)
						{
							_sfxControl.pitchAllHitSfx(false);

							if(winnerCode > -1)
							{
								if(isSolo)
								{
									if(winnerCode == 1)//player won solo
									{
										//give player a key depending on the level
										_armoryControl.updateKeyProgress(true, _bsControl.levelNum);
										_armoryControl.saveStats();

										//check if this level was the furthest the player had beaten
										if(_bsControl.levelNum > _steamControl.getLevelComplete())
										{
											_steamControl.updateLevelComplete(_bsControl.levelNum);
										}
										if(soloNoHelm && _bsControl.levelNum > _steamControl.getLevelCompleteNoHelm())
										{
											_steamControl.updateLevelCompleteNoHelm(_bsControl.levelNum);
										}

										// The level advances only below 10, so winning level 10
										// leaves the result button as it was.
										if(_bsControl.levelNum < 10)
										{
											_bsControl.levelNum++;
											ButtonControl _winnerBCont = winnerIcons[7].GetComponent<ButtonControl>();
											_winnerBCont.buttonName += " to level " + _bsControl.levelNum;
											winnerIcons[7].GetComponent<ButtonControl>().buttonFunction = "continueSoloButton";
										}
									}
									else
									{
										//don't give a key, just update the number and progress bar
										_armoryControl.updateKeyProgress(true, 0);
									}

									// The key display starts from the previous progress in
									// oldKeyProgress, and the block further down animates it up to
									// the new totals.
									winnerIcons[8].SetActive(true);
									_armoryControl.updateKeyCount(true, 0);
									Vector3 keyProgressScale = keyProgressFill.localScale;
									keyProgressScale.x = _armoryControl.oldKeyProgress * progressBarMaxSize;
									keyProgressFill.localScale = keyProgressScale;
								}

								// The result button and the cursors appear only once slow motion
								// ends, not at the moment the winner is decided.
								winnerIcons[7].SetActive(true);
								_cursorControl.toggleAllCursors(true);

								if(_bsControl.gameMode == "tournament")
								{
									// A tournament tie turns the result button into a rematch.
									if(winnerCode == 0)//tie
									{
										ButtonControl _winnerBCont = winnerIcons[7].GetComponent<ButtonControl>();
										_winnerBCont.buttonName = "Rematch";
										_winnerBCont.buttonFunction = "rematchButton";
									}
									else
									{
										// Team codes 3 to 6 map to tournament winners 0 to 3.
										GameObject.Find("TournamentController").GetComponent<TournamentControl>().setWinner(winnerCode - 3);
									}
								}
							}
						}
					}
				}

				// Each frame adds 0.01 to the shown progress, so a full bar takes 100 frames.
				// Reaching 1 wraps the bar to 0 and counts one more key. On the last key the bar
				// is clamped so it stops at keyProgress.
				if(winnerIcons[8].activeSelf)
				{
					if(_armoryControl.oldKeyCount < _armoryControl.keyCount || _armoryControl.oldKeyProgress < _armoryControl.keyProgress)
					{
						Vector3 keyProgressScale = keyProgressFill.localScale;

						_armoryControl.oldKeyProgress += 0.01f;
						if(_armoryControl.oldKeyProgress >= 1f)
						{
							_armoryControl.oldKeyProgress = 0f;
							_armoryControl.oldKeyCount++;
							_armoryControl.updateKeyCount(true, 1);
						}
						if(_armoryControl.oldKeyCount == _armoryControl.keyCount && _armoryControl.oldKeyProgress > _armoryControl.keyProgress)
						{
							_armoryControl.oldKeyProgress = _armoryControl.keyProgress;
						}

						keyProgressScale.x = _armoryControl.oldKeyProgress * progressBarMaxSize;
						keyProgressFill.localScale = keyProgressScale;
					}
				}
			}
			else
			{
				// Before the start, the icons lose 0.8 alpha per second while their parent grows
				// by a factor of 1 + 2*dt each frame; from alpha 1 this takes 1.25 seconds. At
				// alpha 0 every torso stops being kinematic so physics acts on the players, and
				// the icons' parent is destroyed.
				Color tempC = startIcons[0].color;
				tempC.a -= 0.8f * dt;
				startIcons[0].transform.parent.localScale *= 1f + 2f * dt;
				for(int i = 0; i < startIcons.Length; i++)
				{
					startIcons[i].color = tempC;
				}

				if(tempC.a <= 0f)
				{
					for(int i = 0; i < players.Length; i++)
					{
						players[i].transform.Find("torso").GetComponent<Rigidbody2D>().isKinematic = false;
					}
					started = true;
					Destroy(startIcons[0].transform.parent.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Spawns one Player copy under the Players object for each settings entry, in order, so
	/// players[i] and the PlayerControl set up with index i match settings entry i.
	/// </summary>
	private void setupPlayers()
	{
		// Last right edge used by each team, where 0 means no player of that team is placed yet;
		// calculateSpawnPosition reads and updates it.
		float[] lastX = new float[4]{ 0f, 0f, 0f, 0f };
		PlayerSettings[] localPlayerSettingsArray;
		GameObject curPlayerObject;

		if(_bsControl.gameMode == "tournament")
		{
			TournamentControl _tControl = GameObject.Find("TournamentController").GetComponent<TournamentControl>();

			localPlayerSettingsArray = _tControl.nextPlayers;
			// Tournament matches use the tournament's next players, so the array sized in Awake is
			// replaced to fit them.
			players = new GameObject[localPlayerSettingsArray.Length];
		}
		else
		{
			localPlayerSettingsArray = _bsControl.getPlayerSettingsArray();
			// Only the first player's head armor is checked. A value of 0 marks a no-helmet solo
			// run, which feeds the separate Steam record later.
			if(_bsControl.gameMode == "solo" && localPlayerSettingsArray[0].headArmorNum == 0)
			{
				soloNoHelm = true;
			}
		}

		for(int i = 0; i < localPlayerSettingsArray.Length; i++)
		{
			//make new player object
			curPlayerObject = Instantiate(Player, transform.position, transform.rotation) as GameObject;
			// Setup runs before positioning because calculateSpawnPosition measures the player's
			// enabled colliders and its weapon and armor parts. The cape is moved afterwards so it
			// follows the torso.
			curPlayerObject.transform.SetParent(GameObject.Find("Players").transform);

			//setup each components components
			curPlayerObject.GetComponent<PlayerControl>().setup(i, localPlayerSettingsArray[i]);

			//position it correctly
			curPlayerObject.transform.position = calculateSpawnPosition(lastX, curPlayerObject, localPlayerSettingsArray[i].teamNum, localPlayerSettingsArray[i].sizeNum);

			//reposition capes after torso has moved
			curPlayerObject.GetComponent<PlayerControl>().moveCape();

			players[i] = curPlayerObject;
		}
	}

	/// <summary>
	/// Places a new player next to the previous one of its team and returns that position, then
	/// increments teamCount for the team. It starts from the x edge of walls[2] and the y edge of
	/// walls[1], both scaled by stageSize, and shifts by the player's measured bounds so teammates
	/// do not overlap. Odd teams are mirrored to negative x.
	/// </summary>
	private Vector3 calculateSpawnPosition(float[] lastX, GameObject newPlayer, int teamNum, int sizeMult)
	{
		//get wall position
		float stageSize = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>().stageSize;
		GameObject[] walls = GameObject.Find("WallController").GetComponent<WallControl>().walls;
		Vector2 wallPos = new Vector2(walls[2].GetComponent<SpriteRenderer>().bounds.max.x, walls[1].GetComponent<SpriteRenderer>().bounds.max.y) * stageSize;
		Vector3 middle;

		float xSpacing = 2f;
		middle = new Vector2(wallPos.x, wallPos.y);

		//see if xCoord has been used already
		if(lastX[teamNum] != 0f && teamCount[teamNum] != 4)
		{

			// The fifth player of a team (count 4) goes back to the wall x to start a second row,
			// and players after that continue from lastX.
			middle.x = lastX[teamNum];
		}

		//get size of a player
		Bounds playerBounds = new Bounds();
		Bounds tempBounds;
		WeaponControl _wControl;
		ArmorControl _aControl;
		// Measures the player by merging its enabled colliders. Weapon and armor colliders are
		// first moved to where they will sit on the player.
		Collider2D[] colliders = newPlayer.GetComponentsInChildren<Collider2D>();
		foreach(Collider2D coll in colliders)
		{
			if(coll.enabled)
			{
				tempBounds = coll.bounds;

				_wControl = coll.GetComponent<WeaponControl>();
				_aControl = coll.GetComponent<ArmorControl>();
				if(_wControl != null)
				{
					tempBounds.center += Vector3.right * _wControl.spawnOffset.x * sizeMult;
				}
				else if(_aControl != null)
				{
					FixedJoint2D _aJoint = _aControl.GetComponent<FixedJoint2D>();
					GameObject connectedLimb = newPlayer.transform.Find(_aControl.armorType).gameObject;

					Vector2 offset = new Vector2(_aJoint.connectedAnchor.x, _aJoint.connectedAnchor.y);
					// Odd teams mirror the armor anchor's x.
					if(teamNum % 2 == 1) offset = new Vector2(offset.x * -1f, offset.y);

					// Armor bounds are centred on the limb it is attached to, plus the rotated
					// anchor scaled by size.
					tempBounds.center = connectedLimb.transform.position + connectedLimb.transform.rotation * (Vector3)offset * sizeMult;
				}

				playerBounds.Encapsulate(tempBounds);
			}
		}

		// Subtracting min.x puts the player's left edge at the start x, and xSpacing then adds a
		// 2-unit gap. For example, start 10 with min.x -1.5 and max.x 1.5 gives x 13.5, and lastX
		// becomes 15 for the next teammate.
		middle.x -= playerBounds.min.x;

		middle.x += xSpacing;

		lastX[teamNum] = middle.x + playerBounds.max.x;//width when player is centered

		//set y position using spawn chart
		if(teamNum == 0)
		{
			// Teams 0 and 1 hang below the bottom edge of walls[0], with their top edge xSpacing
			// under it; second-row players drop a further 5 times sizeMult.
			middle.y = GameObject.Find("WallController").GetComponent<WallControl>().walls[0].GetComponent<SpriteRenderer>().bounds.min.y;
			middle.y -= playerBounds.max.y;
			middle.y -= xSpacing;
			if(teamCount[teamNum] >= 4)
			{
				middle.y -= 5f * sizeMult;
			}

			middle = new Vector3(middle.x, middle.y, 0f);
		}
		else if(teamNum == 1)
		{
			middle.y = GameObject.Find("WallController").GetComponent<WallControl>().walls[0].GetComponent<SpriteRenderer>().bounds.min.y;
			middle.y -= playerBounds.max.y;
			middle.y -= xSpacing;
			if(teamCount[teamNum] >= 4)
			{
				middle.y -= 5f * sizeMult;
			}

			middle = new Vector3(middle.x * -1f, middle.y, 0f);
		}
		else if(teamNum == 2)
		{
			// Teams 2 and 3 sit above the wall y, with their bottom edge xSpacing over it.
			// Second-row players rise 5 times sizeMult, and on stage 4 they rise another 4 times
			// stageSize.
			middle.y -= playerBounds.min.y;
			middle.y += xSpacing;
			if(teamCount[teamNum] >= 4)
			{
				middle.y += 5f * sizeMult;
			}

			if(_bsControl.stageNum == 4)
			{
				middle.y += 4f * stageSize;
			}

			middle = new Vector3(middle.x, middle.y, 0f);
		}
		else
		{
			middle.y -= playerBounds.min.y;
			middle.y += xSpacing;
			if(teamCount[teamNum] >= 4)
			{
				middle.y += 5f * sizeMult;
			}

			if(_bsControl.stageNum == 4)
			{
				middle.y += 4f * stageSize;
			}

			middle = new Vector3(middle.x * -1f, middle.y, 0f);
		}

		// Outside team mode every team uses a fixed y of 2, and from the work above only x and the
		// second-row drop remain.
		if(_bsControl.gameMode != "team")
		{
			middle.y = 2f;

			if(teamCount[teamNum] >= 4)
			{
				middle.y -= 5f * sizeMult;
			}
		}

		// The player is counted only after the row checks, so those checks see how many teammates
		// were already placed.
		teamCount[teamNum]++;

		return middle;
	}

	//for team and solo games
	public void updateTeamCount(int teamNum)
	{
		// Takes the team of a dead player, removes it from the count and decides the result from
		// the remaining totals. If everyone is gone the result is 0, or 2 in solo; if one team
		// holds every survivor, that team wins. A result starts 0.6 seconds of slow motion at
		// speed 0.1 and pitches the hit sounds.
		teamCount[teamNum]--;
		
		int totalCount = teamCount[0] + teamCount[1] + teamCount[2] + teamCount[3];

		if(totalCount == 0)
		{
			if(isSolo)
			{
				winnerCode = 2;
			}
			else
			{
				winnerCode = 0; //no one wins

			}
		}
		else if(teamCount[0] == totalCount)//team one wins
		{
			// In solo, team 0 holding every survivor gives 1, a player win, and team 1 gives 2.
			if(isSolo)
			{
				winnerCode = 1;
				// Beating level 10 adds confetti and an extra sound.
				if(_bsControl.levelNum == 10)
				{
					GameObject.Find("WinnerIcon/ConfettiEffect").GetComponent<ParticleSystem>().Play();
					_sfxControl.playOtherSfx(3);
				}
			}
			else
			{
				winnerCode = 3;
			}

		}
		else if(teamCount[1] == totalCount)//team two wins
		{
			if(isSolo)
			{
				winnerCode = 2;
			}
			else
			{
				winnerCode = 4;
			}

		}
		else if(teamCount[2] == totalCount)//team three wins
		{
			winnerCode = 5;
		}
		else if(teamCount[3] == totalCount)//team four wins
		{
			winnerCode = 6;
		}

		if(winnerCode > -1)
		{
			//match is over, so start slow motion and pitch the hit sfx
			finalHit = true;
			slowMoSpeed = 0.1f;
			_sfxControl.pitchAllHitSfx(true);
			startSlowMo(0.6f);

			//get winner icon;
			winIcon = winnerIcons[winnerCode].GetComponent<SpriteRenderer>();
			winIcon.color = new Color(1f, 1f, 1f, 0f);

			//show winner icon wait until slowmo is done to have buttons, and darken screen
			winnerIcons[winnerCode].SetActive(true);

			if(_bsControl.showShadows)
			{
				_scControl.toggleMenuCam(true);
			}
		}
	}

	/// <summary>
	/// Drops Time.timeScale to slowMoSpeed at once and arms the timer that Update counts down and
	/// ramps back to 1.
	/// </summary>
	public void startSlowMo(float length)
	{
		Time.timeScale = slowMoSpeed;

		slowMoTimer = length;
		slowMoLength = length;
	}

	/// <summary>
	/// Toggles pause. Pausing saves the current time scale, so pausing during slow motion resumes
	/// at the same slowed speed. Resuming restores it, hides the menu with Settings closed and Menu
	/// open, and always turns the menu camera off. Passing false for showPauseMenu stops time
	/// without showing the menu.
	/// </summary>
	public void pause(bool showPauseMenu = true)
	{
		if(!paused)
		{
			paused = true;

			timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;

			if(showPauseMenu)
			{
				pauseMenu.SetActive(true);
			}

			_musicControl.pauseAllMusic();
			_sfxControl.pauseAllHitSfx();
			_cursorControl.toggleAllCursors(true);

			if(_bsControl.showShadows)
			{
				_scControl.toggleMenuCam(true);
			}
		}
		else
		{
			_cursorTextBoxControl.setText(string.Empty);
			paused = false;
			Time.timeScale = timeScaleBeforePause;
			pauseMenu.SetActive(false);
			pauseMenu.transform.Find("Settings").gameObject.SetActive(false);
			pauseMenu.transform.Find("Menu").gameObject.SetActive(true);

			_musicControl.unpauseAllMusic();
			_sfxControl.unpauseAllHitSfx();
			_cursorControl.toggleAllCursors(false);
			_scControl.toggleMenuCam(false);
		}
	}

	/// <summary>
	/// Only pauses and never resumes. It uses the same checks as the Pause button, always shows the
	/// menu, and plays no button sound.
	/// </summary>
	public void pauseFromOverlay()
	{
		if(!paused && winnerCode == -1)
		{
			if(CurtainControl.transitionState == CurtainControl.TransitionStates.Still)
			{
				paused = true;

				timeScaleBeforePause = Time.timeScale;
				Time.timeScale = 0f;
				
				pauseMenu.SetActive(true);

				_musicControl.pauseAllMusic();
				_sfxControl.pauseAllHitSfx();
				_cursorControl.toggleAllCursors(true);

				if(_bsControl.showShadows)
				{
					_scControl.toggleMenuCam(true);
				}
			}
		}
	}

	/// <summary>
	/// Has no range check, so pos must be a valid player index.
	/// </summary>
	public GameObject getPlayerAtPos(int pos)
	{
		return players[pos];
	}

	/// <summary>
	/// Returns the live array rather than a copy, so changes made by callers show up here.
	/// </summary>
	public GameObject[] getPlayers()
	{
		return players;
	}

	public float getSlowMoLength()
	{
		return slowMoLength;
	}

	public int getWinnerCode()
	{
		return winnerCode;
	}
}
