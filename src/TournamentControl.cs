using UnityEngine;

public class TournamentControl : MonoBehaviour {

	public Color glowColor;
	public PlayerSettings[] nextPlayers; // array of playerSettings that will fight next

	private BattleSettingsControl _bsControl; // script that deals with custom settings
	private PlayerSettings[] _playerSettings;
	private bool initialized = false;

	private SfxControl _sfxControl;

	private float accel = 0.2f;

	private GameObject menuButton;
	private GameObject battleButton;

	// GFX variables
	private Vector2[] bracketPos = { // the position of the players on the board (at indecies 0-7)
		new Vector2(-13f, 10f), new Vector2(-5f, 10f), new Vector2(-13f, -10f), new Vector2(-5f, -10f),
		new Vector2(13f, 10f), new Vector2(5f, 10f), new Vector2(13f, -10f), new Vector2(5f, -10f),
		new Vector2(-9f, 5f), new Vector2(-9f, -5f), new Vector2(9f, 5f), new Vector2(9f, -5f),
		new Vector2(-5f, 0f), new Vector2(5f, 0f), new Vector2(0f, 0f)
	};
	/* mapping of positional values
	 * 0 0 | 4 4
	 * 1 1 | 5 5
	 * 2 2 | 6 6
	 * 3 3 | 7 7
	 *  8 |  10
	 *    |
	 *    | 
	 *  9 |  11
	 * 12 | 12
	 * 13 | 13
	 *    14
	 */

	// tournament Variables
	private int[] roster; // player numbers (index 0-3 on one side, 4-7 on the other)
	private bool[] alive; // player is alive/eliminate (idex 0-7)
	private int[] posNum; // position number of player (index 0-7)

	// current game variables
	private int[] curFighters; // the current figters. indexs of players alive
	private int curFighterNum;
	private int winnerNum;
	private SpriteRenderer glowA;
	private SpriteRenderer glowB;

	// move player on new round
	private bool movingWinner = false;
	private Vector2 winnerDestPos;
	private float speed = 0f;
	private bool tournamentWon = false;

	void Awake() {
		DontDestroyOnLoad(gameObject); // won't get destroyed when loaded a new level
		_bsControl = GameObject.Find ("BattleSettings").GetComponent<BattleSettingsControl>();
		_sfxControl = GameObject.Find ("SfxController").GetComponent<SfxControl>();
	}

	// called once to setup all the player settings
	public void setup() {

		_playerSettings = _bsControl.getPlayerSettingsArray();

		// initialize the null array (8 people)
		roster = new int[8];
		alive = new bool[8];
		posNum = new int[8];
		curFighters = new int[2];

		// setup roster (-1 if player doesn't exist)
		for (int i = 0; i < roster.Length; i++){
			if (i < _playerSettings.Length) {
				roster[i] = i;
				// disable buttons
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/RemoveButton").gameObject.SetActive (false);
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/EquipmentButton").gameObject.SetActive (false);
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/CapeButton").gameObject.SetActive (false);
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/ControllerButton").GetComponent<BoxCollider2D>().enabled = false;
			}
			else {
				roster[i] = -1; // null
			}
			alive[i] = true;

		}

		shufflePlayers();
		setPlayerPos();
		nextPlayers = getNextPlayers();
		setGlow();

		initialized = true;
	}

	public void continueTournament() {
		_playerSettings = _bsControl.getPlayerSettingsArray();

		for (int i = 0; i < _playerSettings.Length; i++) {
			if (i < _playerSettings.Length) {
				// disable buttons
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/RemoveButton").gameObject.SetActive (false);
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/EquipmentButton").gameObject.SetActive (false);
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/CapeButton").gameObject.SetActive (false);
				_playerSettings[i].playerSetup.transform.Find ("MainMenu/ControllerButton").GetComponent<BoxCollider2D>().enabled = false;
			}
		}

		updatePlayerPos();
		if (!tournamentWon) {
			nextPlayers = getNextPlayers();
			setGlow();
		}
		menuButton = GameObject.Find ("Buttons/MenuButton").gameObject;
		battleButton = GameObject.Find ("Buttons/BattleButton").gameObject;


		menuButton.SetActive(false);
		battleButton.SetActive(false);
	}

	// resets the tournament
	public void reset() {
		_playerSettings = null;
		roster = null;
		alive = null;
		posNum = null;
		nextPlayers = null;
		curFighters = null;
		curFighterNum = 0;
		tournamentWon = false;
		initialized = false;
	}

	public void setWinner(int winner) {
		winnerNum = curFighters[winner];
		alive[curFighters[1 - winner]] = false;
	}

	public bool getInitialized() {
		return initialized;
	}



	private void shufflePlayers() {

		int random;
		int temp;
		int gapLoc; // location of the gap where the null players are ie. 1 0 -1 | 4 5
		// Free slots past the fighters plus one; e.g. 5 fighters gives 8 - 6 = 2 gaps to spread.
		int extraSpace = roster.Length - (_playerSettings.Length + 1);

		//Shuffling first few
		for (int i = 0; i < _playerSettings.Length - 1; i++) {
			// Range's int overload excludes the max, so this picks from i up to the last real
			// fighter; the final index is left to whatever remains.
			random = Random.Range(i, _playerSettings.Length);
			temp = roster[i];
			roster[i] = roster[random];
			roster[random] = temp;
		}

		// Starts at the last real fighter and walks left, swapping each with an empty slot further
		// right.
		gapLoc = _playerSettings.Length - 1; // roster[x-4] = -1

		// move -1 (null) to next to battle op ((n - 4)th index)
		while(extraSpace > 0) {
			temp = roster[gapLoc];
			roster[gapLoc] = roster[gapLoc + extraSpace];
			roster[gapLoc + extraSpace] = temp;
			gapLoc--;
			extraSpace--;
		}

		// Empty slots count as already eliminated so pairing skips them.
		for (int i = 0; i < roster.Length; i++) {
			if (roster[i] == -1) {
				alive[i] = false;
			}
		}

	}

	// put the players in their respective position
	private void setPlayerPos() {
		for (int i = 0; i < roster.Length; i++) {
			if (roster[i] >= 0) {
				_playerSettings[roster[i]].playerSetup.transform.position = bracketPos[i];	
				posNum[i] = i;
				// Slots 4-7 stand on the right half and face the other way.
				if (i > 3) { // flip right side
					_playerSettings[roster[i]].playerSetup.transform.Find ("Player").GetComponent<PlayerControl>().flipPlayer();
				}
			}
			else {
				// A -1 slot always follows a real fighter, who skips the first round and sits at
				// the next bracket spot; e.g. i = 3 gives 8 + 1 = 9.
				_playerSettings[roster[i - 1]].playerSetup.transform.position = bracketPos[8 + (i / 2)];
				posNum[i - 1] = 8 + (i / 2);
			}
		}
	}
		
	private void updatePlayerPos() {
		for (int i = 0; i < roster.Length; i++) {
			if (roster[i] >= 0) {
				// flipPlayer toggles, so calling it again on return undoes the flip made for the
				// right half.
				if (i > 3) { // flip right side (sets everyone but winner back to normal)
					_playerSettings[roster[i]].playerSetup.transform.Find ("Player").GetComponent<PlayerControl>().flipPlayer();
				}
				// winnerNum is a roster slot index, which is why it is compared with i.
				if (i == winnerNum) {
					movingWinner = true;
					// The winner is first placed on its old spot and then slid to the new one in
					// Update.
					_playerSettings[roster[i]].playerSetup.transform.position = bracketPos[posNum[i]];
					if (posNum[i] < 8) {
						// Slot i always moves to 8 + i / 2; e.g. slot 5 goes to spot 10.
						posNum[i] = 8 + i / 2; // sets new winning position (middle position)
					}
					else if (posNum[i] >= 8 && posNum[i] < 12) {
						// Spots 8-11 fold into 12 and 13; e.g. spot 11 gives 12 + 3 / 2 = 13.
						posNum[i] = 12 + (posNum[i] - 8) / 2;
					}
					else { // tournament winner (center bracket)
						posNum[i] = 14;
						tournamentWon = true;
					}
					winnerDestPos = bracketPos[posNum[i]];
				}
				else {
					_playerSettings[roster[i]].playerSetup.transform.position = bracketPos[posNum[i]];

				}
			}
		}
	}

	private void setGlow() {
		// find glow objects
		glowA = GameObject.Find("Glow/A").GetComponent<SpriteRenderer>();
		glowB = GameObject.Find("Glow/B").GetComponent<SpriteRenderer>();

		// put them in position
		glowA.transform.position = bracketPos[posNum[curFighters[0]]];
		glowB.transform.position = bracketPos[posNum[curFighters[1]]];
	}


	// slot index into curFighters
	public PlayerSettings[] getNextPlayers() {
		PlayerSettings[] nextplayers = new PlayerSettings[2]; 
		int playerCount = 0;
		// Resumes after the last pair and wraps back to slot 0, at the first living fighter with a
		// living fighter on its sibling spot (the two spots that feed the same next spot share
		// posNum / 2), and pairs the two.
		for (int n = 0; n < roster.Length && playerCount < 2; n++) {
			int i = (curFighterNum + n) % roster.Length;
			for (int j = 0; j < roster.Length && playerCount < 2; j++) {
				if (alive[i] && alive[j] && j != i && posNum[j] / 2 == posNum[i] / 2) {
					curFighters[0] = i;
					curFighters[1] = j;
					playerCount = 2;
				}
			}
		}
		for (playerCount = 0; playerCount < 2; playerCount++) {
			nextplayers[playerCount] = _playerSettings[roster[curFighters[playerCount]]];
			// The two fighters are put on teams 0 and 1, which matches the index setWinner
			// expects.
			nextplayers[playerCount].teamNum = playerCount;
		}
		// The next pick starts after the later slot of the pair.
		curFighterNum = (Mathf.Max(curFighters[0], curFighters[1]) + 1) % roster.Length;

		return nextplayers;
	}


	void Update() {
		if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) { // not in the middle of curtain transition
			if (movingWinner) {
				// move the winner over
				GameObject winner = _playerSettings[roster[winnerNum]].playerSetup;
				Vector3 pos = winner.transform.position;
				// Speed grows each frame and is added as a distance, so the slide accelerates
				// until it overshoots and snaps.
				speed += accel * Time.deltaTime;
				// The x axis is finished before y moves, giving an L-shaped path along the bracket
				// lines.
				if (pos.x != winnerDestPos.x) {
					if (pos.x < winnerDestPos.x) {
						pos.x += speed;
						if (pos.x > winnerDestPos.x) {
							pos.x = winnerDestPos.x;
							speed = 0f;
							_sfxControl.playOtherSfx(2);
						}
					}
					else {
						pos.x -= speed;
						if (pos.x < winnerDestPos.x) {
							pos.x = winnerDestPos.x;
							speed = 0f;
							_sfxControl.playOtherSfx(2);
						}
					}
				}
				else if (pos.y != winnerDestPos.y) {
					if (pos.y < winnerDestPos.y) {
						
						
						pos.y += speed;
						if (pos.y > winnerDestPos.y) {
							pos.y = winnerDestPos.y;
							speed = 0f;
							_sfxControl.playOtherSfx(2);
						}
					}
					else {
						pos.y -= speed;
						if (pos.y < winnerDestPos.y) {
							pos.y = winnerDestPos.y;
							speed = 0f;
							_sfxControl.playOtherSfx(2);
						}
					}
				}
				else {
					movingWinner = false;
					menuButton.SetActive(true);
					if (!tournamentWon) {
						battleButton.SetActive(true);
					}
					else {
						GameObject.Find ("Effects/ConfettiEffect").GetComponent<ParticleSystem> ().Play();
						_sfxControl.playOtherSfx(3);
					}
				}
				winner.transform.position = pos;
			}
			
			// pulse the two glows
			else if (glowA != null) {
				Color col = glowColor;
				// Alpha eases between 0.4 and 0.9 over a 1.2 second half cycle.
				col.a = Mathf.SmoothStep(0f,1f, Mathf.PingPong(Time.time / 1.2f, 1f))*0.5f + 0.4f;
				glowA.color = col;
				glowB.color = col;
			}

		}
	}
}
