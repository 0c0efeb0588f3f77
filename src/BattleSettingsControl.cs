/*
 * Keeps one session's match setup in a single object that DontDestroyOnLoad carries across scene
 * loads. That object holds a list of per-player settings and three display flags read from
 * PlayerPrefs. On each scene load, OnLevelWasLoaded rebuilds what that scene needs from the stored
 * data. The Setup scene gets one instantiated setup box per entry, laid out by game mode, and
 * other scenes get checkbox, stage-marker or tournament updates. Menu buttons call the public add,
 * remove, change and flip methods with a box GameObject, which is matched back to its list entry
 * by reference, so an entry's playerSetup must be set before any of them run. Appearance and
 * equipment are stored as indexes into the armory's arrays, skip locked items, and can be saved to
 * and loaded from small per-slot files.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Text;
using System;
using System.IO;

/// <summary>
/// Lives on one persistent object. The playerSettings list is the source of truth, and the boxes in
/// the scene are rebuilt from it by reAddPlayer whenever the Setup or Tournament scene loads.
/// </summary>
public class BattleSettingsControl : MonoBehaviour
{
    /// <summary>
    /// Compared against the literals solo, team, titan and tournament. Any other value, including
    /// the empty string reset leaves, gets no per-index roles in addPlayer and is laid out by the
    /// default branch with calculatePlayerPosTeam(8).
    /// </summary>
    public string gameMode;

    /// <summary>
    /// Display flags loaded in Start from PlayerPrefs, where a missing key is first written as 1.
    /// The Battle and Settings scenes copy them onto their checkbox tick marks when they load.
    /// </summary>
    public bool showBlood;
    public bool showShadows;
    public bool showWeaponTrails;

    /// <summary>
    /// Prefab instantiated once per player by addPlayer and reAddPlayer. The code below reaches its
    /// children by fixed paths such as Player, Titan, MainMenu/CapeButton and WeaponRMenu/Stats, so
    /// renaming those children in the prefab makes the lookups return null.
    /// </summary>
    public GameObject PlayerSetup;
    /// <summary>
    /// Found again by path on every Setup scene load. addPlayer and the layout methods move it to
    /// the next free grid cell and hide it once the mode's player limit is reached.
    /// </summary>
    public GameObject addPlayerButton;

    /// <summary>
    /// Sprites indexed directly by a stat value: mass truncated to int, max health, melee damage or
    /// projectile damage. Every value shown on a stat panel must therefore be smaller than this
    /// array's length.
    /// </summary>
    public Sprite[] menuNumbers;
    public Sprite[] levelNumbers;

    /// <summary>
    /// Palettes whose lengths bound skinColorNum, hairColorNum and beardColorNum when those indexes
    /// are stepped or randomized. Beard color uses the hair palette.
    /// </summary>
    public Color[] skinColors;
    public Color[] hairColors;

    /// <summary>
    /// Solo progression level. addSoloEnemies builds an enemy group for levels 1 to 10, and
    /// adjustSoloEnemyEquipment restricts enemy gear at level 3 or below.
    /// </summary>
    public int levelNum = 1;
    /// <summary>
    /// Number of the StageButton the StageSelect scene highlights. The solo Setup load and reset
    /// put it back to 5.
    /// </summary>
    public int stageNum = 5;
    /// <summary>
    /// Stage scale factor. It is reset to 1 on every Setup load, raised to 1.5 or 2 by some solo
    /// levels, and set to sizeNum / 3 by the titan's size button and by reAddPlayer.
    /// </summary>
    public float stageSize = 1f;

    /// <summary>
    /// Looked up once in Start. It holds the item prefab arrays and their unlock flags, and every
    /// equipment index in PlayerSettings points into these arrays.
    /// </summary>
    private ArmoryControl _armoryControl;
    /// <summary>
    /// Used only when the Tournament scene loads, to either start or resume the tournament.
    /// </summary>
    private TournamentControl _tournamentControl;

    /// <summary>
    /// One entry per player in display order, and the list index doubles as the player number used
    /// throughout. Entries are reference objects: fields are assigned through the indexer, and
    /// addSoloEnemies edits ps after Add. So changes made here are seen by holders of
    /// getPlayerSettingsArray's result.
    /// </summary>
    private List<PlayerSettings> playerSettings;
    /// <summary>
    /// Controller number given to the human slot when addPlayer creates it. It starts at 1 and
    /// changes only through setFirstController.
    /// </summary>
    private int firstController = 1;
    /// <summary>
    /// Set after the first Setup load has built the roster. Later Setup loads then re-create boxes
    /// from the stored entries instead of adding players again. reset clears it.
    /// </summary>
    private bool initialized = false;

    // Use this for initialization
    void Start ()
    {
        // Keeps this component, and so the roster, alive when scenes change. Without this, every
        // later scene load would lose the player list.
        DontDestroyOnLoad(gameObject);
        // Both controllers must exist under these exact names when Start runs. GameObject.Find
        // returns null when nothing matches, and GetComponent on that would throw a
        // NullReferenceException.
        _armoryControl = GameObject.Find("ArmoryController").GetComponent<ArmoryControl>();
        _tournamentControl = GameObject.Find("TournamentController").GetComponent<TournamentControl>();

        // Created here and replaced only by reset. The methods below use it without null checks,
        // so none of them may run before Start.
        playerSettings = new List<PlayerSettings>();

        // A fresh install gets each flag stored as 1, so blood, shadows and weapon trails start
        // on. Any stored value above 0 reads as true.
        if (!PlayerPrefs.HasKey("ShowBlood"))
        {
            PlayerPrefs.SetInt("ShowBlood", 1);
        }
        showBlood = PlayerPrefs.GetInt("ShowBlood") > 0 ? true : false;

        if (!PlayerPrefs.HasKey("ShowShadows"))
        {
            PlayerPrefs.SetInt("ShowShadows", 1);
        }
        showShadows = PlayerPrefs.GetInt("ShowShadows") > 0 ? true : false;

        if (!PlayerPrefs.HasKey("ShowWeaponTrails"))
        {
            PlayerPrefs.SetInt("ShowWeaponTrails", 1);
        }
        showWeaponTrails = PlayerPrefs.GetInt("ShowWeaponTrails") > 0 ? true : false;
        // Only the off state is acted on here. With shadows disabled, both the in-game and the
        // menu shadow camera are switched off once at startup.
        if(!showShadows)
        {
            ShadowCamControl _shadowCamControl = GameObject.Find("ShadowCamController").GetComponent<ShadowCamControl>();
            _shadowCamControl.toggleCam(false);
            _shadowCamControl.toggleMenuCam(false);
        }
    }

    /// <summary>
    /// Runs every frame on the persistent object, but changes gravity only while the Setup or
    /// Tournament scene is active.
    /// </summary>
    void Update()
    {
        if(SceneManager.GetActiveScene().name == "Setup" || SceneManager.GetActiveScene().name == "Tournament")
        {
            // Physics2D.gravity is a global setting, so the value left by the last call stays in
            // effect in any scene where this branch does not run.
            swayGravity();
        }
    }

    /// <summary>
    /// Unity calls this after a scene loads. It branches on the active scene's name and rebuilds
    /// that scene's objects from the stored settings, creating new box instances rather than
    /// reusing earlier ones.
    /// </summary>
    void OnLevelWasLoaded()
    {
        if(SceneManager.GetActiveScene().name == "Setup")
        {
            // Recomputed from scratch on each visit. addSoloEnemies and a titan's size in
            // reAddPlayer may raise it again afterwards.
            stageSize = 1f;
            addPlayerButton = GameObject.Find("Buttons/AddPlayerButton");
            // The first visit since reset creates the roster for the chosen mode. Later visits
            // only re-create boxes for the entries that already exist.
            if (!initialized)
            {
                // Solo shows a single customization box. Stage select is skipped by showing the
                // battle button directly, adding players is disabled, and the human's saved
                // character is loaded right after the box is created.
                if (gameMode == "solo")
                {
                    ButtonControl _buttonControl = GameObject.Find("Buttons/MenuButton").GetComponent<ButtonControl>();
                    _buttonControl.buttonName = "Return to menu";
                    _buttonControl.buttonFunction = "menuFromSetupButton";
                    GameObject.Find("Buttons/StageSelectButton").SetActive(false);
                    GameObject.Find("Buttons").transform.Find("BattleButton").gameObject.SetActive(true);
                    stageNum = 5;
                    addPlayerButton.SetActive(false);
                    initSolo();
                    // Must follow initSolo, which creates entry 0 and assigns its playerSetup.
                    // loadCharacter then finds that entry through the GameObject passed in.
                    loadCharacter(playerSettings[0].playerSetup, 0);
                }
                else if (gameMode == "team")
                {
                    initTeam();
                }
                else if (gameMode == "titan")
                {
                    initTitan();
                }
                else if (gameMode == "tournament")
                {
                    initTournament();
                }

                // Set even when gameMode matched none of the branches, so a later Setup load will
                // not run any init for this roster.
                initialized = true;
            }
            else
            {
                // On later solo visits, the enemies added for the previous fight are dropped
                // first, so only the human's entry is rebuilt. The menu button is given a
                // different function name here than on the first visit.
                if (gameMode == "solo")
                {
                    ButtonControl _buttonControl = GameObject.Find("Buttons/MenuButton").GetComponent<ButtonControl>();
                    _buttonControl.buttonName = "Return to menu";
                    _buttonControl.buttonFunction = "menuButton";
                    GameObject.Find("Buttons/StageSelectButton").SetActive(false);
                    GameObject.Find("Buttons").transform.Find("BattleButton").gameObject.SetActive(true);
                    stageNum = 5;
                    addPlayerButton.SetActive(false);
                    removeSoloEnemies();
                    reAddPlayer(0);
                }
                else
                {
                    // Re-creates every stored player in order. Each reAddPlayer call re-runs the
                    // mode's layout over the whole list, so the final positions come from the last
                    // call.
                    for (int i = 0; i < playerSettings.Count; i++)
                    {
                        reAddPlayer(i);
                    }
                }
            }
        }
        else if(SceneManager.GetActiveScene().name == "StageSelect")
        {
            // Puts the selection marker on the button named after stageNum. A stageNum with no
            // matching StageButton makes Find return null, and this line then throws.
            GameObject.Find("Stages/Selection").transform.position = GameObject.Find("Stages/StageButton" + stageNum).transform.position;
            if(gameMode == "tournament")
            {
                // In tournament mode the same battle button is relabelled and pointed at the
                // tournament start function.
                ButtonControl _buttonControl = GameObject.Find("BattleButton").GetComponent<ButtonControl>();
                _buttonControl.buttonName = "Begin tournament";
                _buttonControl.buttonFunction = "beginTournamentButton";
            }
        }
        else if(SceneManager.GetActiveScene().name == "Tournament")
        {
            // Shows every entrant again. Then, depending on the tournament control's own
            // initialized flag, either sets the tournament up or continues it.
            for (int i = 0; i < playerSettings.Count; i++)
            {
                reAddPlayer(i);
            }

            if (!_tournamentControl.getInitialized())
            {
                _tournamentControl.setup();
            }
            else
            {
                _tournamentControl.continueTournament();
            }
            
        }
        else if(SceneManager.GetActiveScene().name == "Battle")
        {
            // Plays sound index 0 and the level music, then sets the pause menu's three tick marks
            // from the current flags.
            GameObject.Find("SfxController").GetComponent<SfxControl>().playOtherSfx(0);
            GameObject.Find("MusicController").GetComponent<MusicControl>().playLevelMusic();
            GameObject checkboxes = GameObject.Find("GameController").GetComponent<GameControl>().pauseMenu.transform.Find("Settings").gameObject;
            checkboxes.transform.Find("BloodCheckbox/Check").gameObject.SetActive(showBlood);
            checkboxes.transform.Find("ShadowsCheckbox/Check").gameObject.SetActive(showShadows);
            checkboxes.transform.Find("WeaponTrailsCheckbox/Check").gameObject.SetActive(showWeaponTrails);
        }
        else if(SceneManager.GetActiveScene().name == "Settings")
        {
            // The Settings scene keeps its checkboxes under a root object named Checkboxes. The
            // same three tick marks are set from the flags here.
            GameObject checkboxes = GameObject.Find("Checkboxes");
            checkboxes.transform.Find("BloodCheckbox/Check").gameObject.SetActive(showBlood);
            checkboxes.transform.Find("ShadowsCheckbox/Check").gameObject.SetActive(showShadows);
            checkboxes.transform.Find("WeaponTrailsCheckbox/Check").gameObject.SetActive(showWeaponTrails);
        }
    }

    /// <summary>
    /// Restores the session defaults and clears initialized, so the next Setup load runs the mode's
    /// init again. The old entries are dropped without destroying their boxes. firstController and
    /// the three display flags are kept.
    /// </summary>
    public void reset()
    {
        gameMode = string.Empty;
        levelNum = 1;
        stageNum = 5;
        stageSize = 1f;
        playerSettings = new List<PlayerSettings>();
        initialized = false;
    }

    /// <summary>
    /// Each init method only calls addPlayer: 1 time for solo, 4 for team and tournament, 2 for
    /// titan. The role of each index comes from addPlayer's gameMode branches, so gameMode must be
    /// set before any of these run.
    /// </summary>
    public void initSolo()
    {
        addPlayer();
    }

    public void initTeam()
    {
        addPlayer();
        addPlayer();
        addPlayer();
        addPlayer();
    }

    public void initTitan()
    {
        addPlayer();
        addPlayer();
    }

    public void initTournament()
    {
        addPlayer();
        addPlayer();
        addPlayer();
        addPlayer();
    }

    private void swayGravity()
    {
        // Horizontal gravity swings between -0.8 and 0.2 over a 2-second cycle while vertical
        // stays at -1. Example: at time 0.3, PingPong gives 0.3 and x is -0.5; at time 1.5 it
        // gives 0.5 and x is -0.3.
        float gravityX = Mathf.PingPong(Time.time, 1f);
        gravityX -= 0.8f;
        Physics2D.gravity = new Vector2(gravityX, -1f);
    }

    private void calculatePlayerPosTeamOLD(int playerLimit)
    {
        int teamSize = playerSettings.Count;
        int teamRowLimit = Mathf.CeilToInt(playerLimit / 4f);
        int teamRows = Mathf.CeilToInt(teamSize / 4f);
        int extraPlayers = teamSize % 4;

        float spaceSize = 6f;
        float xL = -9f; // set left x
        float xR = 0f; // set right x
        float yT = 9f; // set top y

        Vector3 playerPos = Vector3.zero;

        if (extraPlayers == 0)
        {
            teamRows += 1;
        }

        if (teamRows == 0)
        {
            yT = 0f;
        }
        else
        {
            yT = Mathf.Clamp((teamRows - 1) * 3f, 0f, 12f);

            if (teamRows > teamRowLimit)
            {
                yT -= 3f;
            }
        }

        if (extraPlayers == 0)
        {
            xR = -9f;
        }
        else
        {
            xR = extraPlayers * -3f;
        }

        for (int i = 0; i < teamSize; i++)
        {
            if (i < (teamRows - 1) * 4)
            {
                playerPos = new Vector3(xL + spaceSize * (i % 4), yT - spaceSize * (i / 4), 0f);
            }
            else
            {
                playerPos = new Vector3(xR + spaceSize * (i % 4), yT - spaceSize * (i / 4), 0f);
            }

            if (playerSettings[i].playerSetup != null)
            {
                playerSettings[i].playerSetup.transform.position = playerPos;
            }
        }

        playerPos.x += spaceSize;

        if (playerPos.x > 9f)
        {
            playerPos.x = 0f;
            playerPos.y -= spaceSize;
        }

        if (teamSize == 0)
        {
            playerPos = Vector3.zero;
        }

        addPlayerButton.transform.position = playerPos;

        if (teamSize >= playerLimit)
        {
            addPlayerButton.SetActive(false);
        }
        else if (!addPlayerButton.activeSelf)
        {
            addPlayerButton.SetActive(true);
        }
    }

    /// <summary>
    /// Lays out up to playerLimit boxes in rows of 3 cells spaced 6.5 apart. The grid is centred
    /// around the origin, any partial last row is offset, and the add-player button goes in the
    /// cell after the last player.
    /// </summary>
    private void calculatePlayerPosTeam(int playerLimit)
    {
        int teamSize = playerSettings.Count;
        // Example: with 5 players this gives 2 rows and 2 leftover players, and with 3 players 1
        // row and none leftover.
        int teamRows = Mathf.CeilToInt(teamSize / 3f);
        int extraPlayers = teamSize % 3;

        float spaceSize = 6.5f;
        float xL = -spaceSize; // set left x
        float xR = 0f; // set right x
        float yT = 9f; // set top y

        Vector3 playerPos = Vector3.zero;

        // A full last row (remainder 0) counts one extra row, so the vertical centring leaves room
        // for the add-player button on a new line below it.
        if (extraPlayers == 0)
        {
            teamRows += 1;
        }

        if (teamRows == 0)
        {
            yT = 0f;
        }
        else
        {
            // Each row beyond the first lifts the top row by half a cell, capped at ±6.5. Example:
            // 5 players give 2 rows, a top row at y 3.25 and a second row at y -3.25.
            yT = Mathf.Clamp((teamRows - 1) * (spaceSize / 2), -spaceSize, spaceSize);
        }

        if (extraPlayers == 0)
        {
            xR = -spaceSize;
        }
        else
        {
            // Sets the start x of the last partial row: 1 leftover starts at -3.25 and 2 leftovers
            // at -6.5. Full rows start at xL, which puts their columns at -6.5, 0 and 6.5.
            xR = extraPlayers * -(spaceSize / 2);
        }

        for (int i = 0; i < teamSize; i++)
        {
            // Indices before the last row use the full-row start; the rest use xR. The row is i /
            // 3 and the column is i % 3. Example with 5 players: indices 3 and 4 land at (-6.5,
            // -3.25) and (0, -3.25).
            if (i < (teamRows - 1) * 3)
            {
                playerPos = new Vector3(xL + spaceSize * (i % 3), yT - spaceSize * (i / 3), 0f);
            }
            else
            {
                playerPos = new Vector3(xR + spaceSize * (i % 3), yT - spaceSize * (i / 3), 0f);
            }

            // An entry with no box is skipped but still keeps its cell, so the entries after it do
            // not close the gap.
            if (playerSettings[i].playerSetup != null)
            {
                playerSettings[i].playerSetup.transform.position = playerPos;
            }
        }

        // The button goes one cell right of the last player placed, and past the right column it
        // wraps to x 0 on the next row. Example with 3 players: the last is at (6.5, 3.25), 13 is
        // greater than 6.5, so the button lands at (0, -3.25).
        playerPos.x += spaceSize;

        if (playerPos.x > spaceSize)
        {
            playerPos.x = 0f;
            playerPos.y -= spaceSize;
        }

        // With no players the loop never runs and the button sits at the origin.
        if (teamSize == 0)
        {
            playerPos = Vector3.zero;
        }

        addPlayerButton.transform.position = playerPos;

        // At the limit the button is hidden. For the 8-player limit, entries 6 and 7 sit at x -6.5
        // and 0 on the last row. Shifting them right by 3.25 puts them at -3.25 and 3.25, centred
        // under the three columns above.
        if (teamSize >= playerLimit)
        {
            if (playerLimit == 8)
            {
                for (int i = playerLimit - 2; i < playerLimit; i++)
                {
                    if (playerSettings[i].playerSetup != null)
                    {
                        playerPos = playerSettings[i].playerSetup.transform.position;
                        playerPos.x += spaceSize / 2;
                        playerSettings[i].playerSetup.transform.position = playerPos;
                    }
                }
            }

            addPlayerButton.SetActive(false);
        }
        else if (!addPlayerButton.activeSelf)
        {
            addPlayerButton.SetActive(true);
        }
    }

    /// <summary>
    /// Same 3-column grid as calculatePlayerPosTeam, but only for the entries after entry 0. Entry
    /// 0 is the titan, which addPlayer and reAddPlayer place alone at (0, 6.3). Entry i + 1 takes
    /// grid cell i.
    /// </summary>
    private void calculatePlayerPosTitan(int playerLimit)
    {
        int teamSize = playerSettings.Count;
        // Example: 3 entries leave 2 others, which gives 1 row with 2 leftover players, so xR is
        // -6.5. The two others are placed at x -6.5 and 0, at y 0 - 4.6 = -4.6.
        int teamRows = Mathf.CeilToInt((teamSize - 1) / 3f);
        int extraPlayers = (teamSize - 1) % 3;

        float spaceSize = 6.5f;
        float xL = -spaceSize; // set left x
        float xR = 0f; // set right x
        float yT = 9f; // set top y

        Vector3 playerPos = Vector3.zero;

        float extraHeight = -4.6f;

        if (extraPlayers == 0)
        {
            teamRows += 1;
        }

        if (teamRows == 0)
        {
            yT = 0f;
        }
        else
        {
            // Vertical centring here is capped at ±3.25, half of the team layout's range.
            yT = Mathf.Clamp((teamRows - 1) * (spaceSize / 2), -(spaceSize / 2), (spaceSize / 2));
        }

        if (extraPlayers == 0)
        {
            xR = -spaceSize;
        }
        else
        {
            xR = extraPlayers * -(spaceSize / 2);
        }

        for (int i = 0; i < teamSize - 1; i++)
        {
            if (i < (teamRows - 1) * 3)
            {
                playerPos = new Vector3(xL + spaceSize * (i % 3), yT - spaceSize * (i / 3), 0f);
            }
            else
            {
                playerPos = new Vector3(xR + spaceSize * (i % 3), yT - spaceSize * (i / 3), 0f);
            }

            if (playerSettings[i + 1].playerSetup != null)
            {
                // The 4.6 drop is applied to the shared playerPos, so the button placed after the
                // loop inherits it. With only the titan present, the loop does not run and the
                // button goes to (6.5, 0).
                playerPos.y += extraHeight;
                playerSettings[i + 1].playerSetup.transform.position = playerPos;
            }
        }

        playerPos.x += spaceSize;

        if (playerPos.x > spaceSize)
        {
            playerPos.x = 0f;
            playerPos.y -= spaceSize;
        }

        if (teamSize == 0)
        {
            playerPos = Vector3.zero;
        }

        addPlayerButton.transform.position = playerPos;

        // A limit of 7 allows the titan plus 6 others.
        if (teamSize >= playerLimit)
        {
            addPlayerButton.SetActive(false);
        }
        else if (!addPlayerButton.activeSelf)
        {
            addPlayerButton.SetActive(true);
        }
    }

    // adjust setup if is solo
    private void soloPlayerSetup()
    {
        // Turns entry 0's box into an always-open customize panel: the random button moves, the
        // back button and main menu are hidden, and the box is fixed at (-3, 6). Callers have
        // already scaled the box by 1.1, so its joint distances end at 1.43 times the prefab's
        // while localScale ends at 1.3.
        const float scaleUp = 1.3f;

        playerSettings[0].playerSetup.transform.Find("CustomizeMenu/RandomButton").localPosition = new Vector3(2f, -2f, 0f);
        playerSettings[0].playerSetup.transform.Find("CustomizeMenu").gameObject.SetActive(true);
        playerSettings[0].playerSetup.transform.Find("CustomizeMenu/BackButton").gameObject.SetActive(false);
        playerSettings[0].playerSetup.transform.Find("MainMenu").gameObject.SetActive(false);
        
        playerSettings[0].playerSetup.transform.position = new Vector3(-3f, 6f, 0f);

        scalePlayerBox(0, scaleUp);
    }

    // scale the player box
    private void scalePlayerBox(int playerNum, float scaleNum)
    {
        // Sets the box's scale outright but multiplies each SpringJoint2D distance under Player,
        // so joint lengths follow the new size. Repeated calls compound the joint distances but
        // not the transform scale.
        playerSettings[playerNum].playerSetup.transform.localScale = new Vector3(scaleNum, scaleNum, 1f);

        SpringJoint2D[] joints = playerSettings[playerNum].playerSetup.transform.Find("Player").GetComponentsInChildren<SpringJoint2D>();
        foreach (SpringJoint2D j in joints)
        {
            j.distance *= scaleNum;
        }
    }

    private void limitHeadArmorHealth(int index, int limit)
    {
        // Walks head armor indexes in one random direction until it finds an armor whose maxHealth
        // is at or below limit. The walk wraps within 1..Length-1, so 0 is never chosen. Example:
        // with Length 6, index 5 stepping +1 wraps to 1. The loop ends only when such an armor is
        // reached.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        while(_armoryControl.headArmors[playerSettings[index].headArmorNum].GetComponent<ArmorControl>().maxHealth > limit)
        {
            playerSettings[index].headArmorNum += changeDir;
            if (playerSettings[index].headArmorNum >= _armoryControl.headArmors.Length)
            {
                playerSettings[index].headArmorNum = 1;
            }
            else if (playerSettings[index].headArmorNum < 1)
            {
                playerSettings[index].headArmorNum = _armoryControl.headArmors.Length - 1;
            }
        }
    }

    private void limitTorsoArmorHealth(int index, int limit)
    {
        // Same walk as limitHeadArmorHealth, run over torso armors.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        while (_armoryControl.torsoArmors[playerSettings[index].torsoArmorNum].GetComponent<ArmorControl>().maxHealth > limit)
        {
            playerSettings[index].torsoArmorNum += changeDir;
            if (playerSettings[index].torsoArmorNum >= _armoryControl.torsoArmors.Length)
            {
                playerSettings[index].torsoArmorNum = 1;
            }
            else if (playerSettings[index].torsoArmorNum < 1)
            {
                playerSettings[index].torsoArmorNum = _armoryControl.torsoArmors.Length - 1;
            }
        }
    }

    // adjust weapon / armor choices if solo
    private void adjustSoloEnemyEquipment(int index)
    {
        // Overrides part of the gear randomizeCharacter already picked for enemy index. rand is
        // drawn once and used only to choose which limb armor to drop.
        float rand = UnityEngine.Random.value;
        int changeDir;

        if (levelNum <= 3)
        {
            // always left hand weapon, no ranged, cant use weapon with required hands, only one armor with no lacking extremities
            playerSettings[index].weaponRNum = 0;
            // Any two-hand or right weapon randomizeCharacter chose is replaced by a random left
            // weapon from 1..Length-1. Random.Range with int bounds excludes the upper bound.
            playerSettings[index].weaponLNum = UnityEngine.Random.Range(1, _armoryControl.weaponsL.Length);
            playerSettings[index].weaponTNum = 0;

            changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;
            // Steps in one random direction, wrapping within 1..Length-1, until the left weapon is
            // not right-hand-only.
            while (_armoryControl.weaponsL[playerSettings[index].weaponLNum].GetComponent<WeaponControl>().rightHandOnly)
            {
                playerSettings[index].weaponLNum += changeDir;
                if (playerSettings[index].weaponLNum >= _armoryControl.weaponsL.Length)
                {
                    playerSettings[index].weaponLNum = 1;
                }
                else if (playerSettings[index].weaponLNum < 1)
                {
                    playerSettings[index].weaponLNum = _armoryControl.weaponsL.Length - 1;
                }
            }

            // The flip flag was set for the weapon randomizeCharacter picked. It is cleared when
            // the new left weapon cannot flip.
            if (!_armoryControl.weaponsL[playerSettings[index].weaponLNum].GetComponent<WeaponControl>().flippable)
            {
                playerSettings[index].weaponLFlip = false;
            }

            // Even odds of removing arm armor or leg armor, so exactly one of the two is emptied.
            if (rand < 0.5f)
            {
                playerSettings[index].armsArmorNum = 0;
            }
            else
            {
                playerSettings[index].legsArmorNum = 0;
            }
        }
        else if (levelNum <= 6)
        {
            
        }
    }

    // add solo enemies
    public void addSoloEnemies()
    {
        // Appends the enemy group for levelNum after the human at index 0, so enemy i lands at
        // index i, which randomizeCharacter and adjustSoloEnemyEquipment address directly. That
        // only holds when the list contains just the human, as removeSoloEnemies leaves it. All
        // enemies go to team 1, and levels outside 1 to 10 add nothing and leave stageSize
        // unchanged.
        PlayerSettings ps;

        if (levelNum == 1)
        {
            for (int i = 1; i <= 1; i++)// 1
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                // Called with no box and playerExists false: only indexes are written, with no
                // unlock checks and nothing shown on screen.
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                // Setting teamNum on ps after Add works because the list holds the same object.
                ps.teamNum = 1;
            }
        }
        else if (levelNum == 2)
        {
            for (int i = 1; i <= 2; i++) // 2
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
            }
        }
        else if (levelNum == 3)
        {
            for (int i = 1; i <= 1; i++) // 1 big
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
                // Levels 3 and 6 give sizeNum 2, and levels 8 and 10 give 3; the other levels keep
                // the entry's starting size.
                ps.sizeNum = 2;
            }
        }
        else if (levelNum == 4)
        {
            for (int i = 1; i <= 2; i++) // 2
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
            }
        }
        else if (levelNum == 5)
        {
            for (int i = 1; i <= 3; i++) // 3
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
            }
        }
        else if (levelNum == 6)
        {
            for (int i = 1; i <= 2; i++) // 2 big
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
                ps.sizeNum = 2;
            }
            // Levels 6, 8 and 10 enlarge the stage to 1.5, 1.5 and 2.
            stageSize = 1.5f;
        }
        else if (levelNum == 7)
        {
            for (int i = 1; i <= 2; i++) // 2
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
            }
        }
        else if (levelNum == 8)
        {
            for (int i = 1; i <= 1; i++) // 1 big
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
                ps.sizeNum = 3;
            }
            stageSize = 1.5f;
        }
        else if (levelNum == 9)
        {
            for (int i = 1; i <= 3; i++) // 3
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
            }
        }
        else if (levelNum == 10)
        {
            for (int i = 1; i <= 2; i++) // 2 big
            {
                ps = new PlayerSettings();
                playerSettings.Add(ps);
                randomizeCharacter(null, false, i);
                adjustSoloEnemyEquipment(i);
                ps.teamNum = 1;
                ps.sizeNum = 3;
            }
            stageSize = 2f;
        }
    }

    // remove solo enemies
    public void removeSoloEnemies()
    {
        // Keeps only entry 0. The list must hold at least one entry: with an empty list,
        // RemoveRange(1, -1) throws ArgumentOutOfRangeException.
        playerSettings.RemoveRange(1, playerSettings.Count - 1);
    }

    // re-add player
    public void reAddPlayer(int playerNum)
    {
        GameObject newPlayerSetup;
        // Starting cell on a 4-column grid with 6-unit spacing that begins at (-9, 9). For
        // playerNum 5 that is (-3, 3). The mode layout called below usually moves the box again.
        Vector3 newPosition = new Vector3(-9f + 6f * (playerNum % 4), 9f - 6f * (playerNum / 4), 0f);
        // The stored size is kept here because sizeNum is forced to 1 before PlayerControl.setup
        // runs. Titans get the saved value back through setSize; everyone else keeps 1.
        int size = playerSettings[playerNum].sizeNum;

        if (gameMode == "tournament")
        {
            // Tournament entrants are put back on team 4 each time they are re-created.
            playerSettings[playerNum].teamNum = 4;
        }

        newPlayerSetup = Instantiate(PlayerSetup, newPosition, transform.rotation) as GameObject;
        newPlayerSetup.transform.SetParent(GameObject.Find("Players").transform);

        playerSettings[playerNum].sizeNum = 1;

        newPlayerSetup.transform.Find("Player").GetComponent<PlayerControl>().setup(playerSettings[playerNum].playerNum, playerSettings[playerNum]);
        newPlayerSetup.transform.Find("MainMenu/CapeButton/CapeColor").GetComponent<SpriteRenderer>().color = newPlayerSetup.GetComponentInChildren<CapeControl>().getCapeColor(playerSettings[playerNum].teamNum);
        newPlayerSetup.transform.Find("MainMenu/ControllerButton").Find(playerSettings[playerNum].controllerNum.ToString()).gameObject.SetActive(true);
        if (!playerSettings[playerNum].canRemove)
        {
            newPlayerSetup.transform.Find("MainMenu").Find("RemoveButton").gameObject.SetActive(false);
        }

        // Must be assigned before setSize and scalePlayerBox, because both reach the entry through
        // this reference.
        playerSettings[playerNum].playerSetup = newPlayerSetup;

        // Titan boxes show the Titan child and the size button, and are scaled by 1.4 and fixed at
        // (0, 6.3). The button's child 3 is switched off and the child named after sizeNum
        // switched on, and stageSize follows: size 9 gives 9 / 3 = 3.
        if(playerSettings[playerNum].isTitan)
        {
            GameObject sizeButton = playerSettings[playerNum].playerSetup.transform.Find("MainMenu/SizeButton").gameObject;
            newPlayerSetup.transform.Find("Titan").gameObject.SetActive(true);
            sizeButton.SetActive(true);
            setSize(newPlayerSetup, size);
            scalePlayerBox(playerNum, 1.4f);

            playerSettings[playerNum].playerSetup.transform.position = new Vector3(0f, 6.3f, 0f);
            sizeButton.transform.Find("3").gameObject.SetActive(false);
            stageSize = playerSettings[playerNum].sizeNum / 3f;
            sizeButton.transform.Find(playerSettings[playerNum].sizeNum.ToString()).gameObject.SetActive(true);
        }
        else
        {
            scalePlayerBox(playerNum, 1.1f);
        }

        // Default button cell is the one after the last entry; the mode layout may move it again.
        // The null check lets this run when no button reference is held.
        newPosition = new Vector3(-9f + 6f * (playerSettings.Count % 4), 9f - 6f * (playerSettings.Count / 4), 0f);

        if (addPlayerButton != null)
        {
            addPlayerButton.transform.position = newPosition;
        }

        // position players based on gameMode
        if (gameMode == "solo")
        {
            // Solo skips the grid layout; soloPlayerSetup places and enlarges the single box.
            soloPlayerSetup();
        }
        else if (gameMode == "titan")
        {
            // In titan mode the cape button's collider and ButtonControl are disabled and it is
            // dimmed with a 30% black tint. Its outline is moved to sorting order -3.
            calculatePlayerPosTitan(7);
            Transform button = newPlayerSetup.transform.Find("MainMenu/CapeButton");
            button.GetComponent<BoxCollider2D>().enabled = false;
            button.GetComponent<ButtonControl>().enabled = false;
            button.Find("Outline").GetComponent<SpriteRenderer>().sortingOrder = -3;
            button.Find("ButtonTint").GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.3f);
        }
        else if (gameMode == "tournament")
        {
            // In the Tournament scene the box is only shrunk, which leaves joint distances at 0.77
            // of the prefab's after the earlier 1.1, and it stays at its grid cell. On the Setup
            // screen the full 8-player layout runs and the cape button is disabled and its swatch
            // hidden.
            if(SceneManager.GetActiveScene().name == "Tournament")
            {
                scalePlayerBox(playerNum, 0.7f);
            }
            else
            {
                calculatePlayerPosTeam(8);
                Transform button = newPlayerSetup.transform.Find("MainMenu/CapeButton");
                button.GetComponent<BoxCollider2D>().enabled = false;
                button.GetComponent<ButtonControl>().enabled = false;
                button.Find("Outline").GetComponent<SpriteRenderer>().sortingOrder = -3;
                button.Find("ButtonTint").GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.3f);
                button.Find("CapeColor").gameObject.SetActive(false);
            }
        }
        else
        {
            calculatePlayerPosTeam(8);
        }

        // Stat panels are refreshed last, once the box exists and has been placed.
        resetArmorSetup(playerSettings[playerNum]);
        resetWeaponSetup(playerSettings[playerNum]);
    }

    // reset armor info display
    private void resetArmorSetup(PlayerSettings ps)
    {
        // Refreshes the four armor stat panels from the stored indexes without changing the
        // character. Index 0 hides a panel. The arm and leg panels read armRArmors and
        // footRArmors, the arrays those slots index.
        GameObject pSetup = ps.playerSetup;

        GameObject stats = pSetup.transform.Find("ArmorHeadMenu/Stats").gameObject;
        stats.SetActive(ps.headArmorNum > 0 ? true : false);
        GameObject armorData;
        if(ps.headArmorNum > 0)
        {
            armorData = _armoryControl.headArmors[ps.headArmorNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)armorData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().damage];
        }

        stats = pSetup.transform.Find("ArmorTorsoMenu/Stats").gameObject;
        stats.SetActive(ps.torsoArmorNum > 0 ? true : false);
        if (ps.torsoArmorNum > 0)
        {
            armorData = _armoryControl.torsoArmors[ps.torsoArmorNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)armorData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().damage];
        }

        stats = pSetup.transform.Find("ArmorArmsMenu/Stats").gameObject;
        stats.SetActive(ps.armsArmorNum > 0 ? true : false);
        if (ps.armsArmorNum > 0)
        {
            armorData = _armoryControl.armRArmors[ps.armsArmorNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)armorData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().damage];
        }

        stats = pSetup.transform.Find("ArmorLegsMenu/Stats").gameObject;
        stats.SetActive(ps.legsArmorNum > 0 ? true : false);
        if (ps.legsArmorNum > 0)
        {
            armorData = _armoryControl.footRArmors[ps.legsArmorNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)armorData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[armorData.GetComponent<ArmorControl>().damage];
        }
    }

    // reset weapon info display
    private void resetWeaponSetup(PlayerSettings ps)
    {
        // Same refresh for the three weapon panels. The Ranged row shows only when the weapon has
        // a projectile, and its number is the projectile's damage.
        GameObject pSetup = ps.playerSetup;

        GameObject stats = pSetup.transform.Find("WeaponRMenu/Stats").gameObject;
        stats.SetActive(ps.weaponRNum > 0 ? true : false);
        GameObject weaponData;
        if (ps.weaponRNum > 0)
        {
            weaponData = _armoryControl.weaponsR[ps.weaponRNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)weaponData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().damage];
            if (weaponData.GetComponent<WeaponControl>().projectile != null)
            {
                stats.transform.Find("Ranged").gameObject.SetActive(true);
                stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
            }
            else
            {
                stats.transform.Find("Ranged").gameObject.SetActive(false);
            }
        }

        stats = pSetup.transform.Find("WeaponLMenu/Stats").gameObject;
        stats.SetActive(ps.weaponLNum > 0 ? true : false);
        if (ps.weaponLNum > 0)
        {
            weaponData = _armoryControl.weaponsL[ps.weaponLNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)weaponData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().damage];
            if (weaponData.GetComponent<WeaponControl>().projectile != null)
            {
                stats.transform.Find("Ranged").gameObject.SetActive(true);
                stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
            }
            else
            {
                stats.transform.Find("Ranged").gameObject.SetActive(false);
            }
        }

        stats = pSetup.transform.Find("WeaponTMenu/Stats").gameObject;
        stats.SetActive(ps.weaponTNum > 0 ? true : false);
        if (ps.weaponTNum > 0)
        {
            weaponData = _armoryControl.weaponsT[ps.weaponTNum];
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)weaponData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().damage];
            if (weaponData.GetComponent<WeaponControl>().projectile != null)
            {
                stats.transform.Find("Ranged").gameObject.SetActive(true);
                stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
            }
            else
            {
                stats.transform.Find("Ranged").gameObject.SetActive(false);
            }
        }

        // Each flip button shows only for a chosen, flippable weapon. Its On and Off halves are
        // then set from the stored flags, even while the button itself is hidden.
        GameObject[] wflips = new GameObject[] {
                ps.playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton").gameObject,
                ps.playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton").gameObject,
                ps.playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton").gameObject};
        wflips[0].SetActive(ps.weaponRNum > 0 && _armoryControl.weaponsR[ps.weaponRNum].GetComponent<WeaponControl>().flippable ? true : false);
        wflips[1].SetActive(ps.weaponLNum > 0 && _armoryControl.weaponsL[ps.weaponLNum].GetComponent<WeaponControl>().flippable ? true : false);
        wflips[2].SetActive(ps.weaponTNum > 0 && _armoryControl.weaponsT[ps.weaponTNum].GetComponent<WeaponControl>().flippable ? true : false);

        wflips[0].transform.Find("Off").gameObject.SetActive(!ps.weaponRFlip);
        wflips[0].transform.Find("On").gameObject.SetActive(ps.weaponRFlip);
        wflips[1].transform.Find("Off").gameObject.SetActive(!ps.weaponLFlip);
        wflips[1].transform.Find("On").gameObject.SetActive(ps.weaponLFlip);
        wflips[2].transform.Find("Off").gameObject.SetActive(!ps.weaponTFlip);
        wflips[2].transform.Find("On").gameObject.SetActive(ps.weaponTFlip);
    }

    // add player
    public void addPlayer()
    {
        // The new entry's index equals the count before Add, so the roles below are assigned by
        // join order.
        int playerNumber = playerSettings.Count;
        GameObject newPlayerSetup;
        // Starting grid cell, worked out as in reAddPlayer; the mode layout called later overrides
        // it.
        Vector3 newPosition = new Vector3(-9f + 6f * (playerNumber % 4), 9f - 6f * (playerNumber / 4), 0f);

        playerSettings.Add(new PlayerSettings());

        // adjust setting based on gameMode
        if (gameMode == "solo")
        {
            if (playerNumber == 0) // only one who can't be removed is the human player
            {
                playerSettings[playerNumber].controllerNum = firstController;
                playerSettings[playerNumber].canRemove = false;
            }
        }
        else if (gameMode == "team")
        {
            // In team mode, index 0 is the human on firstController and index 1 is fixed to team
            // 1, and neither can be removed. Indexes 2 and 3 get teams 2 and 3, and later players
            // keep the entry's starting team.
            if (playerNumber == 0)
            {
                playerSettings[playerNumber].controllerNum = firstController;
                playerSettings[playerNumber].canRemove = false;
            }
            else if (playerNumber == 1)
            {
                playerSettings[playerNumber].teamNum = 1;
                playerSettings[playerNumber].canRemove = false;
            }
            else if (playerNumber == 2)
            {
                playerSettings[playerNumber].teamNum = 2;
            }
            else if (playerNumber == 3)
            {
                playerSettings[playerNumber].teamNum = 3;
            }
        }
        else if (gameMode == "titan")
        {
            // In titan mode, index 0 is the titan on team 1 and index 1 is the human on team 0.
            // Both are unremovable.
            if (playerNumber == 0)
            {
                playerSettings[playerNumber].teamNum = 1;
                playerSettings[playerNumber].canRemove = false;
                playerSettings[playerNumber].isTitan = true;
            }
            else if (playerNumber == 1)
            {
                playerSettings[playerNumber].teamNum = 0;
                playerSettings[playerNumber].controllerNum = firstController;
                playerSettings[playerNumber].canRemove = false;
            }
        }
        else if (gameMode == "tournament")
        {
            // Every tournament entrant is on team 4. The first four cannot be removed, and only
            // index 0 gets firstController.
            playerSettings[playerNumber].teamNum = 4;
            if (playerNumber == 0)
            {
                playerSettings[playerNumber].controllerNum = firstController;
            }
            if (playerNumber < 4)
            {
                playerSettings[playerNumber].canRemove = false;
            }
        }

        // instantiate prefab
        newPlayerSetup = Instantiate(PlayerSetup, newPosition, transform.rotation) as GameObject;
        newPlayerSetup.transform.SetParent(GameObject.Find("Players").transform);

        // PlayerControl.setup receives the entry object itself along with its player number.
        newPlayerSetup.transform.Find("Player").GetComponent<PlayerControl>().setup(playerSettings[playerNumber].playerNum, playerSettings[playerNumber]);
        newPlayerSetup.transform.Find("MainMenu").Find("CapeButton").Find("CapeColor").GetComponent<SpriteRenderer>().color = newPlayerSetup.GetComponentInChildren<CapeControl>().getCapeColor(playerSettings[playerNumber].teamNum);
        newPlayerSetup.transform.Find("MainMenu").Find("ControllerButton").Find(playerSettings[playerNumber].controllerNum.ToString()).gameObject.SetActive(true);
        if (!playerSettings[playerNumber].canRemove)
        {
            newPlayerSetup.transform.Find("MainMenu").Find("RemoveButton").gameObject.SetActive(false);
        }

        // Assigned before setSize, scalePlayerBox, the layout methods and randomizeCharacter, all
        // of which reach the box through this field or look the entry up by it.
        playerSettings[playerNumber].playerSetup = newPlayerSetup;

        if(playerSettings[playerNumber].isTitan)
        {
            newPlayerSetup.transform.Find("Titan").gameObject.SetActive(true);
            newPlayerSetup.transform.Find("MainMenu/SizeButton").gameObject.SetActive(true);
            // A new titan starts at size 3, the smallest step changeSize cycles through. That
            // matches the stageSize of 1 set on the Setup load.
            setSize(newPlayerSetup, 3);
            scalePlayerBox(playerNumber, 1.4f);

            playerSettings[playerNumber].playerSetup.transform.position = new Vector3(0f, 6.3f, 0f);
        }
        else
        {
            scalePlayerBox(playerNumber, 1.1f);
        }

        newPosition = new Vector3(-9f + 6f * (playerSettings.Count % 4), 9f - 6f * (playerSettings.Count / 4), 0f);

        // Used without a null check, so addPlayer relies on the Setup load having found the button
        // first.
        addPlayerButton.transform.position = newPosition;

        // position players based on gameMode
        if (gameMode == "solo")
        {
            soloPlayerSetup();
        }
        else if(gameMode == "titan")
        {
            calculatePlayerPosTitan(7);
            Transform button = newPlayerSetup.transform.Find("MainMenu/CapeButton");
            button.GetComponent<BoxCollider2D>().enabled = false;
            button.GetComponent<ButtonControl>().enabled = false;
            button.Find("Outline").GetComponent<SpriteRenderer>().sortingOrder = - 3;
            button.Find("ButtonTint").GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.3f);
        }
        else if(gameMode == "tournament")
        {
            calculatePlayerPosTeam(8);
            Transform button = newPlayerSetup.transform.Find("MainMenu/CapeButton");
            button.GetComponent<BoxCollider2D>().enabled = false;
            button.GetComponent<ButtonControl>().enabled = false;
            button.Find("Outline").GetComponent<SpriteRenderer>().sortingOrder = -3;
            button.Find("ButtonTint").GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.3f);
            button.Find("CapeColor").gameObject.SetActive(false);
        }
        else
        {
            calculatePlayerPosTeam(8);
        }

        // The solo human is not randomized; OnLevelWasLoaded loads the saved character instead.
        // Every other new player gets random looks and unlocked gear.
        if(gameMode != "solo")
        {
            randomizeCharacter(newPlayerSetup, true, playerNumber);
        }
    }

    // remove player
    public void removePlayer(GameObject playerSetup)
    {
        // Destroys the box and drops the entry, which shifts every later entry down one index.
        // Those entries are first moved to their new 4-column grid cells, and the mode layout then
        // repositions everyone. A GameObject not in the list gives index -1, and the indexer then
        // throws.
        int pNum = findPlayerIndex(playerSetup);
        Destroy(playerSettings[pNum].playerSetup);
        playerSettings.RemoveAt(pNum);

        // reposition existing players
        Vector3 newPosition;
        for (int i = pNum; i < playerSettings.Count; i++)
        {
            newPosition = new Vector3(-9f + 6f * (i % 4), 9f - 6f * (i / 4), 0f);
            playerSettings[i].playerSetup.transform.position = newPosition;
        }

        newPosition = new Vector3(-9f + 6f * (playerSettings.Count % 4), 9f - 6f * (playerSettings.Count / 4), 0f);
        addPlayerButton.transform.position = newPosition;

        // position players based on gameMode
        if (gameMode == "titan")
        {
            calculatePlayerPosTitan(7);
        }
        else if (gameMode == "tournament")
        {
            calculatePlayerPosTeam(8);
        }
        else
        {
            calculatePlayerPosTeam(8);
        }
    }

    // change player team
    public void changeTeam(GameObject playerSetup)
    {
        int playerNum = findPlayerIndex(playerSetup);
        // Cycles the team 0 → 1 → 2 → 3 → 0, then updates both the character's cape and the
        // button's swatch from the new value.
        playerSettings[playerNum].teamNum = (playerSettings[playerNum].teamNum + 1) % 4;

        playerSettings[playerNum].playerSetup.GetComponentInChildren<CapeControl>().setCapeColor(playerSettings[playerNum].teamNum);
        playerSettings[playerNum].playerSetup.transform.Find("MainMenu/CapeButton/CapeColor").GetComponent<SpriteRenderer>().color = playerSettings[playerNum].playerSetup.GetComponentInChildren<CapeControl>().getCapeColor(playerSettings[playerNum].teamNum);
    }

    // change player controller
    public void changeController(GameObject playerSetup)
    {
        // Hides the current number child, steps the controller through 0..6 with % 7, then shows
        // the new child.
        int playerNum = findPlayerIndex(playerSetup);
        GameObject controlButton = playerSettings[playerNum].playerSetup.transform.Find("MainMenu/ControllerButton").gameObject;
        if(gameMode == "solo")
        {
            // In solo the button is in player 0's CustomizeMenu instead of the main menu.
            controlButton = playerSettings[0].playerSetup.transform.Find("CustomizeMenu/ControllerButton").gameObject;
        }
        controlButton.transform.Find(playerSettings[playerNum].controllerNum.ToString()).gameObject.SetActive(false);
        playerSettings[playerNum].controllerNum = (playerSettings[playerNum].controllerNum + 1) % 7;

        // Player 0 in solo skips controller 0: from 6 the step gives 0, which then becomes 1.
        if (gameMode == "solo" && playerSettings[0].controllerNum == 0)
        {
            playerSettings[0].controllerNum = 1;
        }

        controlButton.transform.Find(playerSettings[playerNum].controllerNum.ToString()).gameObject.SetActive(true);
    }

    // change player size
    public void changeSize(GameObject playerSetup)
    {
        // Steps the size 3 → 6 → 9 → 3, sets stageSize to size / 3 (1, 2 or 3) and swaps which
        // number child of the size button is visible.
        int playerNum = findPlayerIndex(playerSetup);
        GameObject sizeButton = playerSettings[playerNum].playerSetup.transform.Find("MainMenu/SizeButton").gameObject;

        sizeButton.transform.Find(playerSettings[playerNum].sizeNum.ToString()).gameObject.SetActive(false);
        playerSettings[playerNum].sizeNum += 3;
        if (playerSettings[playerNum].sizeNum > 9)
        {
            playerSettings[playerNum].sizeNum = 3;
        }
        stageSize = playerSettings[playerNum].sizeNum / 3f;
        sizeButton.transform.Find(playerSettings[playerNum].sizeNum.ToString()).gameObject.SetActive(true);
    }

    // set player size to specific value
    public void setSize(GameObject playerSetup, int newSize)
    {
        // Writes only the stored value; the size button and stageSize are left as they are.
        int playerNum = findPlayerIndex(playerSetup);
        playerSettings[playerNum].sizeNum = newSize;
    }

    // find player index matching playerSetup game object
    private int findPlayerIndex(GameObject playerSetup)
    {
        // Linear search by reference. It returns the first match, or -1 when the object belongs to
        // no entry. Callers use the result as an index without checking it.
        int playerNum = -1;

        for (int i = 0; i < playerSettings.Count; i++)
        {
            if (playerSetup == playerSettings[i].playerSetup)
            {
                playerNum = i;
                break;
            }
        }

        return playerNum;
    }

    // get array of playerSettings
    public PlayerSettings[] getPlayerSettingsArray()
    {
        // A new array on each call, holding the same entry objects as the list.
        return playerSettings.ToArray();
    }

    // set firstController number
    public void setFirstController(int newValue)
    {
        // Affects only players that addPlayer creates afterwards.
        firstController = newValue;
    }

    //--- Start Customization ---//

    // change which hair selected
    public void changeHair(GameObject playerSetup, int changeNum)
    {
        // changeNum is a step, usually ±1. A step of 0 re-applies the stored index after bringing
        // it into range, which is how loading and randomizing push values onto the character.
        // Example: with Length 4, index 3 + 1 wraps to 0 and 0 - 1 wraps to 3; any stored value of
        // 4 or more becomes 0.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].hairNum += changeNum;
        if (playerSettings[playerNum].hairNum >= _armoryControl.hair.Length)
        {
            playerSettings[playerNum].hairNum = 0;
        }
        else if (playerSettings[playerNum].hairNum < 0)
        {
            playerSettings[playerNum].hairNum = _armoryControl.hair.Length - 1;
        }

        // Hair color is applied again after the hair itself is swapped.
        playerController.changeHair(playerSettings[playerNum].hairNum);
        playerController.changeHairColor(playerSettings[playerNum].hairColorNum);
    }

    // change which beard selected
    public void changeBeard(GameObject playerSetup, int changeNum)
    {
        // Same step and wrap as changeHair, over the armory's beards.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].beardNum += changeNum;
        if (playerSettings[playerNum].beardNum >= _armoryControl.beards.Length)
        {
            playerSettings[playerNum].beardNum = 0;
        }
        else if (playerSettings[playerNum].beardNum < 0)
        {
            playerSettings[playerNum].beardNum = _armoryControl.beards.Length - 1;
        }

        // Beard color is applied again after the beard is swapped.
        playerController.changeBeard(playerSettings[playerNum].beardNum);
        playerController.changeBeardColor(playerSettings[playerNum].beardColorNum);
    }

    // change which mouth selected
    public void changeMouth(GameObject playerSetup, int changeNum)
    {
        // Same step and wrap as changeHair, over the armory's mouths.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].mouthNum += changeNum;
        if (playerSettings[playerNum].mouthNum >= _armoryControl.mouths.Length)
        {
            playerSettings[playerNum].mouthNum = 0;
        }
        else if (playerSettings[playerNum].mouthNum < 0)
        {
            playerSettings[playerNum].mouthNum = _armoryControl.mouths.Length - 1;
        }

        playerController.changeMouth(playerSettings[playerNum].mouthNum);
    }

    // change skin color
    public void changeSkinColor(GameObject playerSetup, int changeNum)
    {
        // Same step and wrap as changeHair, bounded by this class's skinColors palette.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].skinColorNum += changeNum;
        if (playerSettings[playerNum].skinColorNum >= skinColors.Length)
        {
            playerSettings[playerNum].skinColorNum = 0;
        }
        else if (playerSettings[playerNum].skinColorNum < 0)
        {
            playerSettings[playerNum].skinColorNum = skinColors.Length - 1;
        }

        playerController.changeSkinColor(playerSettings[playerNum].skinColorNum);
    }

    // change hair color
    public void changeHairColor(GameObject playerSetup, int changeNum)
    {
        // Same step and wrap, bounded by hairColors.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].hairColorNum += changeNum;
        if (playerSettings[playerNum].hairColorNum >= hairColors.Length)
        {
            playerSettings[playerNum].hairColorNum = 0;
        }
        else if (playerSettings[playerNum].hairColorNum < 0)
        {
            playerSettings[playerNum].hairColorNum = hairColors.Length - 1;
        }

        playerController.changeHairColor(playerSettings[playerNum].hairColorNum);
    }

    // change beard color
    public void changeBeardColor(GameObject playerSetup, int changeNum)
    {
        // Beard color is bounded by the hair palette, not a palette of its own.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].beardColorNum += changeNum;
        if (playerSettings[playerNum].beardColorNum >= hairColors.Length)
        {
            playerSettings[playerNum].beardColorNum = 0;
        }
        else if (playerSettings[playerNum].beardColorNum < 0)
        {
            playerSettings[playerNum].beardColorNum = hairColors.Length - 1;
        }

        playerController.changeBeardColor(playerSettings[playerNum].beardColorNum);
    }

    // change which headArmor selected
    public void changeHeadArmor(GameObject playerSetup, int changeNum)
    {
        // Random direction used to skip locked armor when changeNum is 0. It is drawn on every
        // call, even when unused.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        // Steps and wraps as changeHair does, then skips locked entries. A non-zero step keeps
        // moving the way the button pressed; a 0 step moves in the random direction. This wrap
        // includes 0, so the result may be no head armor. The loop ends only at an unlocked index.
        playerSettings[playerNum].headArmorNum += changeNum;
        if (playerSettings[playerNum].headArmorNum >= _armoryControl.headArmors.Length)
        {
            playerSettings[playerNum].headArmorNum = 0;
        }
        else if (playerSettings[playerNum].headArmorNum < 0)
        {
            playerSettings[playerNum].headArmorNum = _armoryControl.headArmors.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.headArmorsUnlocked[playerSettings[playerNum].headArmorNum])
        {
            if (changeNum == 0)
            {
                playerSettings[playerNum].headArmorNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].headArmorNum += changeNum;
            }

            if (playerSettings[playerNum].headArmorNum >= _armoryControl.headArmors.Length)
            {
                playerSettings[playerNum].headArmorNum = 0;
            }
            else if (playerSettings[playerNum].headArmorNum < 0)
            {
                playerSettings[playerNum].headArmorNum = _armoryControl.headArmors.Length - 1;
            }
        }

        // The character is updated before the panel. Index 0 hides the panel; otherwise the mass,
        // health and damage sprites come from menuNumbers.
        playerController.changeHeadArmor(playerSettings[playerNum].headArmorNum);

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("ArmorHeadMenu/Stats").gameObject;
        if (playerSettings[playerNum].headArmorNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)_armoryControl.headArmors[playerSettings[playerNum].headArmorNum].GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.headArmors[playerSettings[playerNum].headArmorNum].GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.headArmors[playerSettings[playerNum].headArmorNum].GetComponent<ArmorControl>().damage];
        }
        else
        {
            stats.SetActive(false);
        }
    }

    // change which torsoArmor selected
    public void changeTorsoArmor(GameObject playerSetup, int changeNum)
    {
        // Same steps as changeHeadArmor, over torsoArmors and torsoArmorsUnlocked.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].torsoArmorNum += changeNum;
        if (playerSettings[playerNum].torsoArmorNum >= _armoryControl.torsoArmors.Length)
        {
            playerSettings[playerNum].torsoArmorNum = 0;
        }
        else if (playerSettings[playerNum].torsoArmorNum < 0)
        {
            playerSettings[playerNum].torsoArmorNum = _armoryControl.torsoArmors.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.torsoArmorsUnlocked[playerSettings[playerNum].torsoArmorNum])
        {
            if (changeNum == 0)
            {
                playerSettings[playerNum].torsoArmorNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].torsoArmorNum += changeNum;
            }

            if (playerSettings[playerNum].torsoArmorNum >= _armoryControl.torsoArmors.Length)
            {
                playerSettings[playerNum].torsoArmorNum = 0;
            }
            else if (playerSettings[playerNum].torsoArmorNum < 0)
            {
                playerSettings[playerNum].torsoArmorNum = _armoryControl.torsoArmors.Length - 1;
            }
        }

        playerController.changeTorsoArmor(playerSettings[playerNum].torsoArmorNum);

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("ArmorTorsoMenu/Stats").gameObject;
        if (playerSettings[playerNum].torsoArmorNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)_armoryControl.torsoArmors[playerSettings[playerNum].torsoArmorNum].GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.torsoArmors[playerSettings[playerNum].torsoArmorNum].GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.torsoArmors[playerSettings[playerNum].torsoArmorNum].GetComponent<ArmorControl>().damage];
        }
        else
        {
            stats.SetActive(false);
        }
    }

    // change which armArmor selected
    public void changeArmsArmor(GameObject playerSetup, int changeNum)
    {
        // Same steps as changeHeadArmor. armRArmors gives the range and the stats for the arm
        // slot, while unlock flags come from armArmorsUnlocked.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].armsArmorNum += changeNum;
        if (playerSettings[playerNum].armsArmorNum >= _armoryControl.armRArmors.Length)
        {
            playerSettings[playerNum].armsArmorNum = 0;
        }
        else if (playerSettings[playerNum].armsArmorNum < 0)
        {
            playerSettings[playerNum].armsArmorNum = _armoryControl.armRArmors.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.armArmorsUnlocked[playerSettings[playerNum].armsArmorNum])
        {
            if (changeNum == 0)
            {
                playerSettings[playerNum].armsArmorNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].armsArmorNum += changeNum;
            }

            if (playerSettings[playerNum].armsArmorNum >= _armoryControl.armRArmors.Length)
            {
                playerSettings[playerNum].armsArmorNum = 0;
            }
            else if (playerSettings[playerNum].armsArmorNum < 0)
            {
                playerSettings[playerNum].armsArmorNum = _armoryControl.armRArmors.Length - 1;
            }
        }

        playerController.changeArmsArmor(playerSettings[playerNum].armsArmorNum);

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("ArmorArmsMenu/Stats").gameObject;
        if (playerSettings[playerNum].armsArmorNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)_armoryControl.armRArmors[playerSettings[playerNum].armsArmorNum].GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.armRArmors[playerSettings[playerNum].armsArmorNum].GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.armRArmors[playerSettings[playerNum].armsArmorNum].GetComponent<ArmorControl>().damage];
        }
        else
        {
            stats.SetActive(false);
        }
    }

    // change which legsArmor selected
    public void changeLegsArmor(GameObject playerSetup, int changeNum)
    {
        // Same steps as changeHeadArmor. footRArmors gives the range and the stats for the leg
        // slot, while unlock flags come from legArmorsUnlocked.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].legsArmorNum += changeNum;
        if (playerSettings[playerNum].legsArmorNum >= _armoryControl.footRArmors.Length)
        {
            playerSettings[playerNum].legsArmorNum = 0;
        }
        else if (playerSettings[playerNum].legsArmorNum < 0)
        {
            playerSettings[playerNum].legsArmorNum = _armoryControl.footRArmors.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.legArmorsUnlocked[playerSettings[playerNum].legsArmorNum])
        {
            if (changeNum == 0)
            {
                playerSettings[playerNum].legsArmorNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].legsArmorNum += changeNum;
            }

            if (playerSettings[playerNum].legsArmorNum >= _armoryControl.footRArmors.Length)
            {
                playerSettings[playerNum].legsArmorNum = 0;
            }
            else if (playerSettings[playerNum].legsArmorNum < 0)
            {
                playerSettings[playerNum].legsArmorNum = _armoryControl.footRArmors.Length - 1;
            }
        }

        playerController.changeLegsArmor(playerSettings[playerNum].legsArmorNum);

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("ArmorLegsMenu/Stats").gameObject;
        if (playerSettings[playerNum].legsArmorNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)_armoryControl.footRArmors[playerSettings[playerNum].legsArmorNum].GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Health/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.footRArmors[playerSettings[playerNum].legsArmorNum].GetComponent<ArmorControl>().maxHealth];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[_armoryControl.footRArmors[playerSettings[playerNum].legsArmorNum].GetComponent<ArmorControl>().damage];
        }
        else
        {
            stats.SetActive(false);
        }
    }

    // change which right hand weapon selected
    public void changeWeaponR(GameObject playerSetup, int changeNum)
    {
        // Random direction for skipping locked weapons when changeNum is 0.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].weaponRNum += changeNum;
        // Choosing a one-hand weapon clears the two-hand slot. The two-hand flip button, flag and
        // stat panel are turned off further down to match.
        playerSettings[playerNum].weaponTNum = 0;

        // The right shoulder and arm bodies are set to rotation 0 before the weapon is swapped.
        Transform[] arms = { playerController.transform.Find("shoulder_r"), playerController.transform.Find("arm_r") };
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].GetComponent<Rigidbody2D>().rotation = 0f;
        }

        if (playerSettings[playerNum].weaponRNum >= _armoryControl.weaponsR.Length)
        {
            playerSettings[playerNum].weaponRNum = 0;
        }
        else if (playerSettings[playerNum].weaponRNum < 0)
        {
            playerSettings[playerNum].weaponRNum = _armoryControl.weaponsR.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.weaponsLRUnlocked[playerSettings[playerNum].weaponRNum])
        {
            if(changeNum == 0)
            {
                playerSettings[playerNum].weaponRNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].weaponRNum += changeNum;
            }

            if (playerSettings[playerNum].weaponRNum >= _armoryControl.weaponsR.Length)
            {
                playerSettings[playerNum].weaponRNum = 0;
            }
            else if (playerSettings[playerNum].weaponRNum < 0)
            {
                playerSettings[playerNum].weaponRNum = _armoryControl.weaponsR.Length - 1;
            }
        }

        playerController.changeWeaponR(playerSettings[playerNum].weaponRNum);

        GameObject[] wflips = { playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton").gameObject,
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton").gameObject,
            playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton").gameObject};

        // The flip button shows only for a chosen flippable weapon. A non-flippable pick also
        // clears the stored flip.
        if(playerSettings[playerNum].weaponRNum > 0)
        {
            if(_armoryControl.weaponsR[playerSettings[playerNum].weaponRNum].GetComponent<WeaponControl>().flippable)
            {
                wflips[0].SetActive(true);
            }
            else
            {
                wflips[0].SetActive(false);
                playerSettings[playerNum].weaponRFlip = false;
            }
        }
        else
        {
            wflips[0].SetActive(false);
        }

        wflips[2].transform.Find("On").gameObject.SetActive(false);
        wflips[2].transform.Find("Off").gameObject.SetActive(true);
        wflips[2].SetActive(false);
        playerSettings[playerNum].weaponTFlip = false;

        // A player's step resets the flip to off. A 0 step keeps the stored flag, so loading and
        // randomizing can re-apply it through flipWeaponR.
        if (changeNum != 0)
        {
            wflips[0].transform.Find("On").gameObject.SetActive(false);
            wflips[0].transform.Find("Off").gameObject.SetActive(true);
            playerSettings[playerNum].weaponRFlip = false;
        }

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/Stats").gameObject;
        // Index 0 is also read here, so each weapon array needs an entry at 0 even though its
        // stats are never shown.
        GameObject weaponData = _armoryControl.weaponsR[playerSettings[playerNum].weaponRNum];
        if (playerSettings[playerNum].weaponRNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)weaponData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().damage];
            if (weaponData.GetComponent<WeaponControl>().projectile != null)
            {
                stats.transform.Find("Ranged").gameObject.SetActive(true);
                stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
            }
            else
            {
                stats.transform.Find("Ranged").gameObject.SetActive(false);
            }
        }
        else
        {
            stats.SetActive(false);
        }
        playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/Stats").gameObject.SetActive(false);
    }

    // change which left hand weapon selected
    public void changeWeaponL(GameObject playerSetup, int changeNum)
    {
        // Same flow as changeWeaponR for the left hand.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].weaponLNum += changeNum;
        playerSettings[playerNum].weaponTNum = 0;

        Transform[] arms = { playerController.transform.Find("shoulder_l"), playerController.transform.Find("arm_l") };
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].GetComponent<Rigidbody2D>().rotation = 0f;
        }

        if (playerSettings[playerNum].weaponLNum >= _armoryControl.weaponsL.Length)
        {
            playerSettings[playerNum].weaponLNum = 0;
        }
        else if (playerSettings[playerNum].weaponLNum < 0)
        {
            playerSettings[playerNum].weaponLNum = _armoryControl.weaponsL.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.weaponsLRUnlocked[playerSettings[playerNum].weaponLNum] || (playerSettings[playerNum].weaponLNum > 0 && _armoryControl.weaponsL[playerSettings[playerNum].weaponLNum].GetComponent<WeaponControl>().rightHandOnly))
        {
            if (changeNum == 0)
            {
                playerSettings[playerNum].weaponLNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].weaponLNum += changeNum;
            }

            if (playerSettings[playerNum].weaponLNum >= _armoryControl.weaponsL.Length)
            {
                playerSettings[playerNum].weaponLNum = 0;
            }
            else if (playerSettings[playerNum].weaponLNum < 0)
            {
                playerSettings[playerNum].weaponLNum = _armoryControl.weaponsL.Length - 1;
            }
        }

        playerController.changeWeaponL(playerSettings[playerNum].weaponLNum);

        GameObject[] wflips = { playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton").gameObject,
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton").gameObject,
            playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton").gameObject};

        if (playerSettings[playerNum].weaponLNum > 0)
        {
            if (_armoryControl.weaponsL[playerSettings[playerNum].weaponLNum].GetComponent<WeaponControl>().flippable)
            {
                wflips[1].SetActive(true);
            }
            else
            {
                wflips[1].SetActive(false);
                playerSettings[playerNum].weaponLFlip = false;
            }
        }
        else
        {
            wflips[1].SetActive(false);
        }

        wflips[2].transform.Find("On").gameObject.SetActive(false);
        wflips[2].transform.Find("Off").gameObject.SetActive(true);
        wflips[2].SetActive(false);

        if (changeNum != 0)
        {
            wflips[1].transform.Find("On").gameObject.SetActive(false);
            wflips[1].transform.Find("Off").gameObject.SetActive(true);
            playerSettings[playerNum].weaponLFlip = false;
        }

        playerSettings[playerNum].weaponTFlip = false;

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/Stats").gameObject;
        GameObject weaponData = _armoryControl.weaponsL[playerSettings[playerNum].weaponLNum];
        if (playerSettings[playerNum].weaponLNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)weaponData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().damage];
            if (weaponData.GetComponent<WeaponControl>().projectile != null)
            {
                stats.transform.Find("Ranged").gameObject.SetActive(true);
                stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
            }
            else
            {
                stats.transform.Find("Ranged").gameObject.SetActive(false);
            }
        }
        else
        {
            stats.SetActive(false);
        }
        playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/Stats").gameObject.SetActive(false);
    }

    // change which two hand weapon selected
    public void changeWeaponT(GameObject playerSetup, int changeNum)
    {
        // Same flow as changeWeaponR for the two-hand slot.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;

        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();

        playerSettings[playerNum].weaponTNum += changeNum;
        // A two-hand pick empties both one-hand slots. Their flip buttons, flags and stat panels
        // are cleared below.
        playerSettings[playerNum].weaponRNum = 0;
        playerSettings[playerNum].weaponLNum = 0;

        // All four arm bodies are set to rotation 0, since the weapon uses both arms.
        Transform[] arms = { playerController.transform.Find("shoulder_r"), playerController.transform.Find("shoulder_l"),
            playerController.transform.Find("arm_r"), playerController.transform.Find("arm_l")};
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].GetComponent<Rigidbody2D>().rotation = 0f;
        }

        if (playerSettings[playerNum].weaponTNum >= _armoryControl.weaponsT.Length)
        {
            playerSettings[playerNum].weaponTNum = 0;
        }
        else if (playerSettings[playerNum].weaponTNum < 0)
        {
            playerSettings[playerNum].weaponTNum = _armoryControl.weaponsT.Length - 1;
        }

        // while not unlocked, inspect next
        while (!_armoryControl.weaponsTUnlocked[playerSettings[playerNum].weaponTNum])
        {
            if (changeNum == 0)
            {
                playerSettings[playerNum].weaponTNum += changeDir;
            }
            else
            {
                playerSettings[playerNum].weaponTNum += changeNum;
            }

            if (playerSettings[playerNum].weaponTNum >= _armoryControl.weaponsT.Length)
            {
                playerSettings[playerNum].weaponTNum = 0;
            }
            else if (playerSettings[playerNum].weaponTNum < 0)
            {
                playerSettings[playerNum].weaponTNum = _armoryControl.weaponsT.Length - 1;
            }
        }

        playerController.changeWeaponT(playerSettings[playerNum].weaponTNum);

        GameObject[] wflips = { playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton").gameObject,
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton").gameObject,
            playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton").gameObject};

        if (playerSettings[playerNum].weaponTNum > 0)
        {
            if (_armoryControl.weaponsT[playerSettings[playerNum].weaponTNum].GetComponent<WeaponControl>().flippable)
            {
                wflips[2].SetActive(true);
            }
            else
            {
                wflips[2].SetActive(false);
                playerSettings[playerNum].weaponTFlip = false;
            }
        }
        else
        {
            wflips[2].SetActive(false);
        }

        wflips[0].transform.Find("On").gameObject.SetActive(false);
        wflips[0].transform.Find("Off").gameObject.SetActive(true);
        wflips[0].SetActive(false);
        wflips[1].transform.Find("On").gameObject.SetActive(false);
        wflips[1].transform.Find("Off").gameObject.SetActive(true);
        wflips[1].SetActive(false);
        playerSettings[playerNum].weaponRFlip = false;
        playerSettings[playerNum].weaponLFlip = false;

        if (changeNum != 0)
        {
            wflips[2].transform.Find("On").gameObject.SetActive(false);
            wflips[2].transform.Find("Off").gameObject.SetActive(true);
            playerSettings[playerNum].weaponTFlip = false;
        }

        GameObject stats = playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/Stats").gameObject;
        GameObject weaponData = _armoryControl.weaponsT[playerSettings[playerNum].weaponTNum];
        if (playerSettings[playerNum].weaponTNum > 0)
        {
            stats.SetActive(true);
            stats.transform.Find("Mass/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[(int)weaponData.GetComponent<Rigidbody2D>().mass];
            stats.transform.Find("Melee/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().damage];
            if (weaponData.GetComponent<WeaponControl>().projectile != null)
            {
                stats.transform.Find("Ranged").gameObject.SetActive(true);
                stats.transform.Find("Ranged/Number").GetComponent<SpriteRenderer>().sprite = menuNumbers[weaponData.GetComponent<WeaponControl>().projectile.GetComponent<ProjectileControl>().damage];
            }
            else
            {
                stats.transform.Find("Ranged").gameObject.SetActive(false);
            }
        }
        else
        {
            stats.SetActive(false);
        }
        playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/Stats").gameObject.SetActive(false);
        playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/Stats").gameObject.SetActive(false);
    }

    // flip weapon for right hand
    public void flipWeaponR(GameObject playerSetup, bool flipOn)
    {
        // Both arm bodies on the right are set to rotation 0 first. Turning the flip on calls
        // flipWeapon(false) on each right-hand weapon under the character and records the flag.
        // Turning it off re-creates the weapon through PlayerControl.changeWeaponR with the same
        // index.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();
        WeaponControl[] weapons = playerController.gameObject.GetComponentsInChildren<WeaponControl>();

        Transform[] arms = { playerController.transform.Find("shoulder_r"), playerController.transform.Find("arm_r") };
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].GetComponent<Rigidbody2D>().rotation = 0f;
        }

        if (flipOn)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].wieldHand == WeaponControl.WieldHand.RightHand)
                {
                    weapons[i].flipWeapon(false);
                    // The flag is set only when a right-hand weapon is found, but the button below
                    // switches to On either way.
                    playerSettings[playerNum].weaponRFlip = true;
                }
            }

            playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton/Off").gameObject.SetActive(false);
            playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton/On").gameObject.SetActive(true);
        }
        else
        {
            playerController.changeWeaponR(playerSettings[playerNum].weaponRNum);
            playerSettings[playerNum].weaponRFlip = false;
            playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton/Off").gameObject.SetActive(true);
            playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/WeaponFlipButton/On").gameObject.SetActive(false);
        }
    }

    // flip weapon for left hand
    public void flipWeaponL(GameObject playerSetup, bool flipOn)
    {
        // Same as flipWeaponR for weapons held in the left hand.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();
        WeaponControl[] weapons = playerController.gameObject.GetComponentsInChildren<WeaponControl>();

        Transform[] arms = { playerController.transform.Find("shoulder_l"), playerController.transform.Find("arm_l") };
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].GetComponent<Rigidbody2D>().rotation = 0f;
        }

        if (flipOn)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].wieldHand == WeaponControl.WieldHand.LeftHand)
                {
                    weapons[i].flipWeapon(false);
                    playerSettings[playerNum].weaponLFlip = true;
                }
            }

            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton/Off").gameObject.SetActive(false);
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton/On").gameObject.SetActive(true);
        }
        else
        {
            playerController.changeWeaponL(playerSettings[playerNum].weaponLNum);
            playerSettings[playerNum].weaponLFlip = false;
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton/Off").gameObject.SetActive(true);
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/WeaponFlipButton/On").gameObject.SetActive(false);
        }
    }

    // flip weapon for two hands
    public void flipWeaponT(GameObject playerSetup, bool flipOn)
    {
        // Same as flipWeaponR for the two-hand weapon, except that the button halves switch to On
        // only when a two-hand weapon is actually found.
        int playerNum = findPlayerIndex(playerSetup);
        PlayerControl playerController = playerSettings[playerNum].playerSetup.GetComponentInChildren<PlayerControl>();
        WeaponControl[] weapons = playerController.gameObject.GetComponentsInChildren<WeaponControl>();

        Transform[] arms = { playerController.transform.Find("shoulder_r"), playerController.transform.Find("shoulder_l"),
            playerController.transform.Find("arm_r"), playerController.transform.Find("arm_l")};
        for (int i = 0; i < arms.Length; i++)
        {
            arms[i].GetComponent<Rigidbody2D>().rotation = 0f;
        }

        if (flipOn)
        {
            for (int i = 0; i < weapons.Length; i++)
            {
                if (weapons[i].wieldHand == WeaponControl.WieldHand.TwoHand)
                {
                    weapons[i].flipWeapon(false);
                    playerSettings[playerNum].weaponTFlip = true;
                    playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton/Off").gameObject.SetActive(false);
                    playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton/On").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            playerController.changeWeaponT(playerSettings[playerNum].weaponTNum);
            playerSettings[playerNum].weaponTFlip = false;
            playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton/Off").gameObject.SetActive(true);
            playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/WeaponFlipButton/On").gameObject.SetActive(false);
        }
    }

    // save character to file
    public void saveCharacter(GameObject playerSetup, int fileNum)
    {
        // Writes the 16-character record from psToString, passed through ed, to
        // character{fileNum}.dat under persistentDataPath. Any earlier file for that slot is
        // replaced.
        int playerNum = findPlayerIndex(playerSetup);
        string saveString = psToString(playerSettings[playerNum]);

        saveString = ed(saveString);
        File.WriteAllText(Application.persistentDataPath + "/character" + fileNum + ".dat", saveString, Encoding.UTF8);
    }

    // load character from file and set appropriate values
    public void loadCharacter(GameObject playerSetup, int fileNum)
    {
        // A missing file gives a 16-value record of zeros. A file that fails to read or parse is
        // reported with print, replaced by zeros for this load, and deleted; a record shorter than
        // 16 makes loadValuesToCharacter index past the array and lands here. Either way the
        // values pass through the change methods, which wrap them and skip locked items.
        int[] psValues;

        string savePath = Application.persistentDataPath + "/character" + fileNum + ".dat";

        if (File.Exists(savePath))
        {
            try
            {
                string saveString = File.ReadAllText(savePath, Encoding.UTF8);
                saveString = ed(saveString);
                psValues = stringToPsIntArray(saveString);

                loadValuesToCharacter(playerSetup, psValues);
            }
            catch (Exception ex)
            {
                print(ex.Message);
                psValues = new int[16];
                loadValuesToCharacter(playerSetup, psValues);
                File.Delete(savePath);
            }
        }
        else
        {
            psValues = new int[16];
            loadValuesToCharacter(playerSetup, psValues);
        }
    }

    // load values into character based on psValues
    private void loadValuesToCharacter(GameObject playerSetup, int[] values)
    {
        // Each stored index is written to the entry, then pushed to the character by the matching
        // change method with a step of 0. Positions follow psToString, where 8 is arms and 9 is
        // legs.
        int playerNum = findPlayerIndex(playerSetup);

        playerSettings[playerNum].hairNum = values[0];
        changeHair(playerSetup, 0);

        playerSettings[playerNum].beardNum = values[1];
        changeBeard(playerSetup, 0);

        playerSettings[playerNum].mouthNum = values[2];
        changeMouth(playerSetup, 0);

        playerSettings[playerNum].skinColorNum = values[3];
        changeSkinColor(playerSetup, 0);

        playerSettings[playerNum].hairColorNum = values[4];
        changeHairColor(playerSetup, 0);

        playerSettings[playerNum].beardColorNum = values[5];
        changeBeardColor(playerSetup, 0);

        playerSettings[playerNum].headArmorNum = values[6];
        changeHeadArmor(playerSetup, 0);

        playerSettings[playerNum].torsoArmorNum = values[7];
        changeTorsoArmor(playerSetup, 0);

        playerSettings[playerNum].legsArmorNum = values[9];
        changeLegsArmor(playerSetup, 0);

        playerSettings[playerNum].weaponRNum = values[10];
        playerSettings[playerNum].weaponLNum = values[11];
        playerSettings[playerNum].weaponTNum = values[12];
        playerSettings[playerNum].weaponRFlip = values[13] > 0 ? true : false;
        playerSettings[playerNum].weaponLFlip = values[14] > 0 ? true : false;
        playerSettings[playerNum].weaponTFlip = values[15] > 0 ? true : false;

        // With a stored two-hand weapon, changeWeaponT zeroes the right and left indexes.
        // Otherwise changeWeaponR zeroes weaponTNum. The flip methods then re-apply the saved
        // flags, which a 0 step leaves untouched.
        if(playerSettings[playerNum].weaponTNum > 0)
        {
            playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/Stats").gameObject.SetActive(false);
            playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/Stats").gameObject.SetActive(false);
            changeWeaponT(playerSetup, 0);
            flipWeaponT(playerSetup, values[15] > 0);
        }
        else
        {
            playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/Stats").gameObject.SetActive(false);
            changeWeaponR(playerSetup, 0);
            flipWeaponR(playerSetup, values[13] > 0);
            changeWeaponL(playerSetup, 0);
            flipWeaponL(playerSetup, values[14] > 0);
        }

        // Arm armor is applied after the weapons, using the value from position 8.
        playerSettings[playerNum].armsArmorNum = values[8];
        changeArmsArmor(playerSetup, 0);
    }

    // randomize player's character
    public void randomizeCharacter(GameObject playerSetup, bool playerExists, int playerIndex = -1)
    {
        // With playerIndex -1 the entry is found from playerSetup; addSoloEnemies instead passes
        // null with an explicit index. With playerExists false only indexes are written, with no
        // unlock checks and no visuals. With true, each pick goes through the unlock walks and the
        // change methods.
        int playerNum;
        if (playerIndex == -1)
        {
            playerNum = findPlayerIndex(playerSetup);
        }
        else
        {
            playerNum = playerIndex;
        }


        // always have hair and armor

        playerSettings[playerNum].hairNum = UnityEngine.Random.Range(0, _armoryControl.hair.Length);
        if (playerExists)
        {
            changeHair(playerSetup, 0);
        }

        playerSettings[playerNum].beardNum = UnityEngine.Random.Range(0, _armoryControl.beards.Length);
        if (playerExists)
        {
            changeBeard(playerSetup, 0);
        }

        playerSettings[playerNum].mouthNum = UnityEngine.Random.Range(0, _armoryControl.mouths.Length);
        if (playerExists)
        {
            changeMouth(playerSetup, 0);
        }

        playerSettings[playerNum].skinColorNum = UnityEngine.Random.Range(0, skinColors.Length);
        if (playerExists)
        {
            changeSkinColor(playerSetup, 0);
        }

        playerSettings[playerNum].hairColorNum = UnityEngine.Random.Range(0, hairColors.Length);
        if (playerExists)
        {
            changeHairColor(playerSetup, 0);
        }

        playerSettings[playerNum].beardColorNum = UnityEngine.Random.Range(0, hairColors.Length);
        if (playerExists)
        {
            changeBeardColor(playerSetup, 0);
        }

        // Random.Range with int bounds excludes the upper one. Cosmetics pick from 0..Length-1,
        // while armor picks from 1..Length-1, so this method never chooses an empty armor slot.
        playerSettings[playerNum].headArmorNum = UnityEngine.Random.Range(1, _armoryControl.headArmors.Length);
        // The unlock walk wraps within 1..Length-1, so the no-empty rule survives. changeHeadArmor
        // with step 0 then finds the index already unlocked and leaves it as is.
        int changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;
        if (playerExists)
        {
            while (!_armoryControl.headArmorsUnlocked[playerSettings[playerNum].headArmorNum])
            {
                playerSettings[playerNum].headArmorNum += changeDir;
                if (playerSettings[playerNum].headArmorNum >= _armoryControl.headArmors.Length)
                {
                    playerSettings[playerNum].headArmorNum = 1;
                }
                else if (playerSettings[playerNum].headArmorNum < 1)
                {
                    playerSettings[playerNum].headArmorNum = _armoryControl.headArmors.Length - 1;
                }
            }
            changeHeadArmor(playerSetup, 0);
        }

        playerSettings[playerNum].torsoArmorNum = UnityEngine.Random.Range(1, _armoryControl.torsoArmors.Length);
        // This direction is drawn again for torso and then reused for legs, weapons and arm armor.
        changeDir = UnityEngine.Random.value > 0.5f ? 1 : -1;
        if (playerExists)
        {
            // while not unlocked, inspect next
            while (!_armoryControl.torsoArmorsUnlocked[playerSettings[playerNum].torsoArmorNum])
            {
                playerSettings[playerNum].torsoArmorNum += changeDir;
                if (playerSettings[playerNum].torsoArmorNum >= _armoryControl.torsoArmors.Length)
                {
                    playerSettings[playerNum].torsoArmorNum = 1;
                }
                else if (playerSettings[playerNum].torsoArmorNum < 1)
                {
                    playerSettings[playerNum].torsoArmorNum = _armoryControl.torsoArmors.Length - 1;
                }
            }
            changeTorsoArmor(playerSetup, 0);
        }

        playerSettings[playerNum].legsArmorNum = UnityEngine.Random.Range(1, _armoryControl.footRArmors.Length);
        if (playerExists)
        {
            // while not unlocked, inspect next
            while (!_armoryControl.legArmorsUnlocked[playerSettings[playerNum].legsArmorNum])
            {
                playerSettings[playerNum].legsArmorNum += changeDir;
                if (playerSettings[playerNum].legsArmorNum >= _armoryControl.footRArmors.Length)
                {
                    playerSettings[playerNum].legsArmorNum = 1;
                }
                else if (playerSettings[playerNum].legsArmorNum < 1)
                {
                    playerSettings[playerNum].legsArmorNum = _armoryControl.footRArmors.Length - 1;
                }
            }
            changeLegsArmor(playerSetup, 0);
        }

        // Even odds between a pair of one-hand weapons and a single two-hand weapon. Each
        // flippable pick gets its own random flip.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            // pick one handed weapons
            playerSettings[playerNum].weaponRNum = UnityEngine.Random.Range(1, _armoryControl.weaponsR.Length);
            // Clearing the two-hand slot and all flags first means only the weapons picked here
            // can end up flipped.
            playerSettings[playerNum].weaponLNum = UnityEngine.Random.Range(1, _armoryControl.weaponsL.Length);
            playerSettings[playerNum].weaponTNum = 0;
            playerSettings[playerNum].weaponRFlip = false;
            playerSettings[playerNum].weaponLFlip = false;
            playerSettings[playerNum].weaponTFlip = false;

            if (playerSettings[playerNum].weaponRNum > 0 && _armoryControl.weaponsR[playerSettings[playerNum].weaponRNum].GetComponent<WeaponControl>().flippable)
            {
                playerSettings[playerNum].weaponRFlip = UnityEngine.Random.Range(0, 2) == 1;
            }

            if (playerSettings[playerNum].weaponLNum > 0)
            {
                // In solo, the left weapon skips right-hand-only weapons even when playerExists is
                // false. This is the only such check enemies get, because they never pass through
                // changeWeaponL.
                if (gameMode == "solo")
                {
                    while (_armoryControl.weaponsL[playerSettings[playerNum].weaponLNum].GetComponent<WeaponControl>().rightHandOnly)
                    {
                        playerSettings[playerNum].weaponLNum += changeDir;
                        if (playerSettings[playerNum].weaponLNum >= _armoryControl.weaponsL.Length)
                        {
                            playerSettings[playerNum].weaponLNum = 1;
                        }
                        else if (playerSettings[playerNum].weaponLNum < 1)
                        {
                            playerSettings[playerNum].weaponLNum = _armoryControl.weaponsL.Length - 1;
                        }
                    }
                }
                if (_armoryControl.weaponsL[playerSettings[playerNum].weaponLNum].GetComponent<WeaponControl>().flippable)
                {
                    playerSettings[playerNum].weaponLFlip = UnityEngine.Random.Range(0, 2) == 1;
                }
            }
        }
        else
        {
            // pick two hand weapon
            playerSettings[playerNum].weaponRNum = 0;
            // The two-hand branch empties both one-hand slots before picking from 1..Length-1.
            playerSettings[playerNum].weaponLNum = 0;
            playerSettings[playerNum].weaponTNum = UnityEngine.Random.Range(1, _armoryControl.weaponsT.Length);
            playerSettings[playerNum].weaponRFlip = false;
            playerSettings[playerNum].weaponLFlip = false;
            playerSettings[playerNum].weaponTFlip = false;

            if (playerSettings[playerNum].weaponTNum > 0 && _armoryControl.weaponsT[playerSettings[playerNum].weaponTNum].GetComponent<WeaponControl>().flippable)
            {
                playerSettings[playerNum].weaponTFlip = UnityEngine.Random.Range(0, 2) == 1;
            }

            // In solo a two-hand weapon is never flipped.
            if (gameMode == "solo")
            {
                playerSettings[playerNum].weaponTFlip = false;
            }
        }

        if (playerExists)
        {
            // Before the change and flip calls apply the picks, locked weapons are skipped within
            // 1..Length-1 in the shared direction. The left walk also skips right-hand-only
            // weapons, as changeWeaponL does.
            if(playerSettings[playerNum].weaponTNum > 0)
            {
                playerSettings[playerNum].playerSetup.transform.Find("WeaponRMenu/Stats").gameObject.SetActive(false);
                playerSettings[playerNum].playerSetup.transform.Find("WeaponLMenu/Stats").gameObject.SetActive(false);
                while (!_armoryControl.weaponsTUnlocked[playerSettings[playerNum].weaponTNum])
                {
                    playerSettings[playerNum].weaponTNum += changeDir;
                    if (playerSettings[playerNum].weaponTNum >= _armoryControl.weaponsT.Length)
                    {
                        playerSettings[playerNum].weaponTNum = 1;
                    }
                    else if (playerSettings[playerNum].weaponTNum < 1)
                    {
                        playerSettings[playerNum].weaponTNum = _armoryControl.weaponsT.Length - 1;
                    }
                }
                changeWeaponT(playerSetup, 0);
                flipWeaponT(playerSetup, playerSettings[playerNum].weaponTFlip);
            }
            else
            {
                playerSettings[playerNum].playerSetup.transform.Find("WeaponTMenu/Stats").gameObject.SetActive(false);
                while (!_armoryControl.weaponsLRUnlocked[playerSettings[playerNum].weaponRNum])
                {
                    playerSettings[playerNum].weaponRNum += changeDir;
                    if (playerSettings[playerNum].weaponRNum >= _armoryControl.weaponsR.Length)
                    {
                        playerSettings[playerNum].weaponRNum = 1;
                    }
                    else if (playerSettings[playerNum].weaponRNum < 1)
                    {
                        playerSettings[playerNum].weaponRNum = _armoryControl.weaponsR.Length - 1;
                    }
                }

                while (!_armoryControl.weaponsLRUnlocked[playerSettings[playerNum].weaponLNum] || (playerSettings[playerNum].weaponLNum > 0 && _armoryControl.weaponsL[playerSettings[playerNum].weaponLNum].GetComponent<WeaponControl>().rightHandOnly))
                {
                    playerSettings[playerNum].weaponLNum += changeDir;
                    if (playerSettings[playerNum].weaponLNum >= _armoryControl.weaponsL.Length)
                    {
                        playerSettings[playerNum].weaponLNum = 1;
                    }
                    else if (playerSettings[playerNum].weaponLNum < 1)
                    {
                        playerSettings[playerNum].weaponLNum = _armoryControl.weaponsL.Length - 1;
                    }
                }

                changeWeaponR(playerSetup, 0);
                flipWeaponR(playerSetup, playerSettings[playerNum].weaponRFlip);
                changeWeaponL(playerSetup, 0);
                flipWeaponL(playerSetup, playerSettings[playerNum].weaponLFlip);
            }
        }

        // Arm armor is rolled last, after the weapons have been applied.
        playerSettings[playerNum].armsArmorNum = UnityEngine.Random.Range(1, _armoryControl.armRArmors.Length);
        if (playerExists)
        {
            while (!_armoryControl.armArmorsUnlocked[playerSettings[playerNum].armsArmorNum])
            {
                playerSettings[playerNum].armsArmorNum += changeDir;
                if (playerSettings[playerNum].armsArmorNum >= _armoryControl.armRArmors.Length)
                {
                    playerSettings[playerNum].armsArmorNum = 1;
                }
                else if (playerSettings[playerNum].armsArmorNum < 1)
                {
                    playerSettings[playerNum].armsArmorNum = _armoryControl.armRArmors.Length - 1;
                }
            }
            changeArmsArmor(playerSetup, 0);
        }
    }

    //--- End Customization ---//

    //--- Start Save Format Conversion ---//

    // convert playerSettings to string
    private string psToString(PlayerSettings ps)
    {
        // Each field becomes one character: value + 65 + its position. Example: hairNum 2 at
        // position 0 gives 67 ('C'), and weaponTNum 0 at position 12 gives 77 ('M'). The flip
        // flags store 1 or 0. This order is the file format that stringToPsIntArray and
        // loadValuesToCharacter read.
        string saveString = string.Empty;

        saveString += (char)(ps.hairNum + 65 + 0);
        saveString += (char)(ps.beardNum + 65 + 1);
        saveString += (char)(ps.mouthNum + 65 + 2);
        saveString += (char)(ps.skinColorNum + 65 + 3);
        saveString += (char)(ps.hairColorNum + 65 + 4);
        saveString += (char)(ps.beardColorNum + 65 + 5);
        saveString += (char)(ps.headArmorNum + 65 + 6);
        saveString += (char)(ps.torsoArmorNum + 65 + 7);
        saveString += (char)(ps.armsArmorNum + 65 + 8);
        saveString += (char)(ps.legsArmorNum + 65 + 9);
        saveString += (char)(ps.weaponRNum + 65 + 10);
        saveString += (char)(ps.weaponLNum + 65 + 11);
        saveString += (char)(ps.weaponTNum + 65 + 12);
        saveString += (char)((ps.weaponRFlip ? 1 : 0) + 65 + 13);
        saveString += (char)((ps.weaponLFlip ? 1 : 0) + 65 + 14);
        saveString += (char)((ps.weaponTFlip ? 1 : 0) + 65 + 15);

        return saveString;
    }

    // convert string to playerSettings
    private int[] stringToPsIntArray(string s)
    {
        // Inverse of psToString: subtracts 65 plus the position from each character, so 'C' at
        // position 0 gives 2. The array is as long as the input, so a shorter string yields fewer
        // than 16 values.
        int[] values = new int[s.Length];

        for (int i = 0; i < s.Length; i++)
        {
            values[i] = s[i] - (65 + i);
        }

        return values;
    }

    // encode/decode save string
    private string ed(string s)
    {
        // XORs each UTF-16 code unit with 129, so applying it twice returns the input, and both
        // saveCharacter and loadCharacter call it. Example: 'A' (65) becomes 192, and 192 becomes
        // 65 again. Results above 127 are written as multi-byte UTF-8, which ReadAllText with
        // UTF-8 reads back as the same characters. An empty input returns an empty string.
        StringBuilder stringBuilder = new StringBuilder(s);
        StringBuilder encodedString = new StringBuilder(s.Length);

        for (int i = 0; i < s.Length; i++)
        {
            char c = stringBuilder[i];
            c = (char)(c ^ 129);
            encodedString.Append(c);
        }

        return encodedString.ToString();
    }

    //--- End Save Format Conversion ---//
}
