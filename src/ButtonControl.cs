/*
 * A sprite button that reacts to mouse and gamepad input by tinting a child sprite and showing its
 * label in a textbox, then runs its action by calling, through MonoBehaviour.Invoke, the method of
 * this class named in buttonFunction. Input only counts while CurtainControl.transitionState is
 * Still. A scene-changing button sets the curtain to Closing and starts a half-second timer, and
 * Update fires the action when it runs out, so the curtain closes before the scene loads; other
 * buttons fire at once. Most actions edit the shared BattleSettingsControl, swap menu panels or
 * load a scene, and the mode buttons pass on which input device was used.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonControl : MonoBehaviour, UIObject {
	// Controllers:
    private BattleSettingsControl _bsControl;
    private MusicControl _musicControl; // Call this to mute and unmute the background music.
    private SfxControl _sfxControl; // Call this to alter sound levels.
	private TextBoxControl _cursorTextBoxControl; // The main textbox control.
	// Properties in the inspector:
	public string buttonName; // The name this button will show up as in the textbox.
	/// <summary>
	/// Must exactly match the name of a parameterless method in this class, because every
	/// activation dispatches it by name through Invoke.
	/// </summary>
	public string buttonFunction; // The button's function.
	/// <summary>
	/// Passed unchanged to SfxControl.playButtonSfx each time the button is activated, by click,
	/// gamepad release or Escape.
	/// </summary>
	public int soundNum; // The button's random chance that it will play a sound when clicked on.
	public bool isCheckBox; // Is this a toggle button?
	/// <summary>
	/// When true, activation closes the curtain and delays the action by invokeLength instead of
	/// running it immediately.
	/// </summary>
	public bool sceneChange; // Does this button change scenes when pressed?
	/// <summary>
	/// Enables the Escape key shortcut in Update for this button.
	/// </summary>
	public bool isBackButton; // Is this the main menu's back button?
	/// <summary>
	/// Panel shown by the navigation and slot buttons after they hide their own parent panel, so
	/// the inspector value decides where each one leads.
	/// </summary>
	public GameObject gotoMenu; // Game Object for the main character setup menu.
	/// <summary>
	/// Needs at least three entries, since indices 0 to 2 are read directly; hover code also
	/// compares the tint against colors[0] to tell whether the button is in its resting look.
	/// </summary>
	public Color[] colors; // The sprite color of this button. [0] Standard, [1] Hover, [2] Click Down
	// Button attributes:
	private SpriteRenderer buttonTint;
	private AudioSource audioSource; // The sound to play.
	/// <summary>
	/// Set on press and cleared on release or when a transition starts during hover, so re-entering
	/// while still held shows the click colour instead of the hover colour.
	/// </summary>
	private bool buttonDown = false; // Has this button been pressed?
	/// <summary>
	/// The mouse, click and Escape paths store 1 and the gamepad release path stores 3; the mode
	/// buttons hand this value to setFirstController.
	/// </summary>
	private int controllerUsed = 1; // The controller used to select this button.
	/// <summary>
	/// Seconds left before a delayed action fires; zero means nothing is pending.
	/// </summary>
	private float invokeTimer;
	/// <summary>
	/// Delay for scene-changing buttons, in unscaled seconds.
	/// </summary>
	private float invokeLength = 0.5f;

	/// <summary>
	/// BattleSettings is found twice: once to test that it exists and once to fetch its component.
	/// </summary>
	void Start() {
		if (GameObject.Find("BattleSettings") != null) {
			_bsControl = GameObject.Find("BattleSettings").GetComponent<BattleSettingsControl>();
		}
		// Unlike BattleSettings, these lookups have no null check, so each of these objects must
		// exist in any scene that holds a button.
		_musicControl = GameObject.Find("MusicController").GetComponent<MusicControl>();
        _sfxControl = GameObject.Find("SfxController").GetComponent<SfxControl>();
        _cursorTextBoxControl = GameObject.Find("CursorTextBox").GetComponent<TextBoxControl>();
        
        buttonTint = transform.Find("ButtonTint").GetComponent<SpriteRenderer>();
	}

    void Update() {
        // Button invocation:
        if (invokeTimer > 0f) {
            // Unscaled time keeps the countdown running while Time.timeScale is 0, as it is when
            // the game is paused; at 60 frames per second, 0.5 seconds lasts about 30 frames.
            invokeTimer -= Time.unscaledDeltaTime;
            if (invokeTimer <= 0f) {
                // Clamped to zero so the timer reads as idle and the action fires only once.
                invokeTimer = 0f;
                // The tutorial is told which function ran before the action itself, in the same
                // order as the immediate paths.
                if (TutorialControl.tutorialOn) {
                    GameObject.Find("TutorialController").GetComponent<TutorialControl>().proceedTutorial(buttonFunction);
                }
                Invoke(buttonFunction, 0f);
            }
        }
        // Back button functionality:
        if (SceneManager.GetActiveScene().name != "Battle" && !TutorialControl.tutorialOn && isBackButton && CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                _sfxControl.playButtonSfx(soundNum);
                // Escape counts as the same device as the mouse.
                controllerUsed = 1;
                CurtainControl.transitionState = CurtainControl.TransitionStates.Closing;
                // Reuses the delayed path, so the back button's buttonFunction runs once the timer
                // expires.
                invokeTimer = invokeLength;
                GameObject.Find("CursorController").GetComponent<CursorControl>().hideAllTextBoxes();
            }
        }
    }
    
    // Button behaviors:
    #region buttonBehaviors
	void OnMouseEnter() {
		// While the curtain is moving, entering the button resets it to the resting look and
		// clears the label instead of highlighting it.
		if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            if (buttonDown) {
                buttonTint.color = colors[2];
            } else {
                buttonTint.color = colors[1];
            }
            _cursorTextBoxControl.setText(buttonName);
        } else {
            buttonTint.color = colors[0];
            _cursorTextBoxControl.setText("");
        }
	}
	void OnMouseExit() {
        buttonTint.color = colors[0];
        _cursorTextBoxControl.setText("");
	}
	void OnMouseOver() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            // OnMouseOver runs every frame the cursor stays on the collider; this only fires when
            // the tint is still at its resting colour, which restores the highlight after a
            // transition ends with the cursor already over the button.
            if (buttonTint.color == colors[0]) {
                buttonTint.color = colors[1];
                _cursorTextBoxControl.setText(buttonName);
            }
        } else {
            // Dropping the press during a transition keeps a stale click colour from showing when
            // the curtain comes to rest.
            buttonDown = false;
        }
	}
	void OnMouseDown() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            buttonTint.color = colors[2];
            buttonDown = true;
        }
	}
    void OnMouseUp() {
        // Runs even when the mouse is released away from the button, so the press flag is always
        // cleared; the action itself comes only from OnMouseUpAsButton, which Unity sends only
        // when release happens over the same collider that was pressed.
        buttonDown = false;
    }
	void OnMouseUpAsButton() {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            // Returns to the hover colour, since the cursor is still over the button after a
            // click.
            buttonTint.color = colors[1];
            _sfxControl.playButtonSfx(soundNum);
            if (sceneChange) {
                CurtainControl.transitionState = CurtainControl.TransitionStates.Closing;
                controllerUsed = 1;
                // Update will invoke buttonFunction once this half second has passed; the tutorial
                // is notified there, not here.
                invokeTimer = invokeLength;
                GameObject.Find("CursorController").GetComponent<CursorControl>().hideAllTextBoxes();
            } else {
                if (TutorialControl.tutorialOn) {
                    GameObject.Find("TutorialController").GetComponent<TutorialControl>().proceedTutorial(buttonFunction);
                }
                // Non-scene actions run without the curtain or timer, so panel swaps and toggles
                // respond immediately.
                Invoke(buttonFunction, 0f);
            }
        }
	}
    // Gamepad behaviors:
    public void gamepadEnter(TextBoxControl textBox, int gamepadNum) {
        // Unlike OnMouseEnter, nothing is reset here while the curtain is moving; the button keeps
        // whatever tint it had.
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            if (buttonDown) {
                buttonTint.color = colors[2];
            } else {
                buttonTint.color = colors[1];
            }
            textBox.setText(buttonName);
        }
    }
    public void gamepadExit(TextBoxControl textBox, int gamepadNum) {
        buttonTint.color = colors[0];
        textBox.setText("");
    }
    public void gamepadOver(TextBoxControl textBox, int gamepadNum) {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            if (buttonTint.color == colors[0]) {
                buttonTint.color = colors[1];
                textBox.setText(buttonName);
            }
        } else {
            buttonDown = false;
        }
    }
    public void gamepadDown(TextBoxControl textBox, int gamepadNum) {
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            buttonTint.color = colors[2];
            buttonDown = true;
        }
    }
    /// <summary>
    /// For a gamepad, release is also the activation; the press flag is cleared first, even during
    /// a transition.
    /// </summary>
    public void gamepadUp(TextBoxControl textBox, int gamepadNum) {
        buttonDown = false;
        if (CurtainControl.transitionState == CurtainControl.TransitionStates.Still) {
            buttonTint.color = colors[1];
            _sfxControl.playButtonSfx(soundNum);
            // Set before the branch so both the delayed and the immediate action see the gamepad
            // as the device used.
            controllerUsed = 3;
            if (sceneChange) {
                CurtainControl.transitionState = CurtainControl.TransitionStates.Closing;
                invokeTimer = invokeLength;
                GameObject.Find("CursorController").GetComponent<CursorControl>().hideAllTextBoxes();
            } else {
                if (TutorialControl.tutorialOn) {
                    GameObject.Find("TutorialController").GetComponent<TutorialControl>().proceedTutorial(buttonFunction);
                }
                Invoke(buttonFunction, 0f);
            }
        }
    }
    #endregion
    // Main Menu button functions:
	#region menuButtonFunctions
	void menuButton() {
		// Gravity is reset to (0, -1) before leaving, since the change to Physics2D.gravity
		// persists across scene loads.
		Physics2D.gravity = new Vector2(0, -1);
		SceneManager.LoadScene("Menu");
	}
	void menuFromSetupButton() {
		Physics2D.gravity = new Vector2(0, -1);
        // In solo mode the first player's setup is saved to slot 0 before reset runs, so the order
        // of these two calls matters.
        if (_bsControl.gameMode == "solo") {
            _bsControl.saveCharacter(_bsControl.getPlayerSettingsArray()[0].playerSetup, 0);
        }
		_bsControl.reset();
		SceneManager.LoadScene("Menu");
	}
	void returnToSetupButton() {
        GameObject.Find("TournamentController").GetComponent<TournamentControl>().reset();
		SceneManager.LoadScene("Setup");
	}
    /// <summary>
    /// Undoes the pause state before leaving: hit sounds back to normal pitch, music faded in, the
    /// FallingItems trailer re-enabled and time scale restored to 1, which would otherwise stay 0
    /// in the next scene.
    /// </summary>
    void restartBattleButton() {
        _sfxControl.pitchAllHitSfx(false);
        _musicControl.fadeInMusic(0);
        GameObject.Find("FallingItems").GetComponent<Trailer>().enabled = true;
        Time.timeScale = 1f;
        GameControl.paused = false;
        // Solo progress restarts at level 1 and any tournament state is reset before returning to
        // setup.
        _bsControl.levelNum = 1;
        GameObject.Find("TournamentController").GetComponent<TournamentControl>().reset();
        SceneManager.LoadScene("Setup");
    }
    /// <summary>
    /// Same pause clean-up as restartBattleButton, but it also resets the battle settings and goes
    /// to the Intro scene.
    /// </summary>
    void menuFromBattleButton() {
        _sfxControl.pitchAllHitSfx(false);
        _musicControl.fadeInMusic(0);
        _bsControl.reset();
        GameObject.Find("TournamentController").GetComponent<TournamentControl>().reset();
        GameObject.Find("FallingItems").GetComponent<Trailer>().enabled = true;
        Time.timeScale = 1f;
        GameControl.paused = false;
        SceneManager.LoadScene("Intro");
    }
    void pauseMenuButton() {
        // Swaps sibling panels: the grandparent's child named Menu is shown and this button's own
        // panel, including the button itself, is hidden.
        transform.parent.parent.Find("Menu").gameObject.SetActive(true);
        transform.parent.gameObject.SetActive(false);
    }
	void exitButton() {
		// Application.Quit has no effect inside the Unity editor, only in a built player.
		Application.Quit();
	}
	void tutorialButton() {
        GameObject.Find("TutorialController").GetComponent<TutorialControl>().startTutorial();
    }
    void achievementsButton() {
        GameObject.Find("SteamController").GetComponent<SteamControl>().openAchievementsOverlay();
    }
    void creditsButton() {
        GameObject.Find("CreditsController").transform.Find("Credits").gameObject.SetActive(true);
    }
    void closeCreditsButton() {
        GameObject.Find("CreditsController").transform.Find("Credits").gameObject.SetActive(false);
    }
    void tutorialNextButton() {
    }
	void cancelTutorialButton() {
    }
	void settingsButton() {
		SceneManager.LoadScene("Settings");
    }
    void pauseSettingsButton() {
        // Same panel swap as pauseMenuButton, aimed at the sibling named Settings.
        transform.parent.parent.Find("Settings").gameObject.SetActive(true);
        transform.parent.gameObject.SetActive(false);
    }
	void modeButton() {
		// Clears the battle settings before the player picks a new mode.
		_bsControl.reset();
		SceneManager.LoadScene("ModeSelect");
	}
	void stageSelectButton() {
        if (_bsControl.gameMode == "solo") {
        }
		SceneManager.LoadScene("StageSelect");
	}
	void battleButton() {
        // The solo path stores the first player's setup in slot 0 and then adds the enemies before
        // the Battle scene loads.
        if (_bsControl.gameMode == "solo") {
        	_bsControl.saveCharacter(_bsControl.getPlayerSettingsArray()[0].playerSetup, 0);
            _bsControl.addSoloEnemies();
        }
        SceneManager.LoadScene("Battle");
	}
	void rematchButton() {
		// Reloads Battle with the settings unchanged, replaying the same match.
		SceneManager.LoadScene("Battle");
	}
    void continueSoloButton() {
        // Stage size goes back to 1 and the solo enemies are cleared and added again before the
        // next battle.
        _bsControl.stageSize = 1f;
        _bsControl.removeSoloEnemies();
        _bsControl.addSoloEnemies();
        SceneManager.LoadScene("Battle");
    }
    void beginTournamentButton() {
        SceneManager.LoadScene("Tournament");
    }
    /// <summary>
    /// Same pause clean-up as restartBattleButton, but it keeps tournament state and returns to the
    /// Tournament scene.
    /// </summary>
    public void continueTournamentButton() {
        _sfxControl.pitchAllHitSfx(false);
        _musicControl.fadeInMusic(0);
        GameObject.Find("FallingItems").GetComponent<Trailer>().enabled = true;
        Time.timeScale = 1f;
        GameControl.paused = false;
        SceneManager.LoadScene("Tournament");
    }
    void resumeButton() {
        GameObject.Find("GameController").GetComponent<GameControl>().pause(true);
    }
    void toggleBloodButton() {
        // The child named Check holds the toggle's state: it is flipped first, its new visibility
        // is copied into the battle settings, and it is stored as 1 or 0; a visible check becomes
        // hidden, giving showBlood false and ShowBlood 0.
        GameObject buttonCheck = transform.Find("Check").gameObject;
        buttonCheck.SetActive(!buttonCheck.activeSelf);
        _bsControl.showBlood = buttonCheck.activeSelf;
        int showBlood;
        if (buttonCheck.activeSelf) {
            showBlood = 1;
        } else {
            showBlood = 0;
        }
        PlayerPrefs.SetInt("ShowBlood", showBlood);
    }
    void toggleShadowsButton() {
        GameObject buttonCheck = transform.Find("Check").gameObject;
        // Besides storing the setting, the shadow toggle passes the new state to both the battle
        // and the menu shadow cameras.
        ShadowCamControl shadowCamControl = GameObject.Find("ShadowCamController").GetComponent<ShadowCamControl>();
        buttonCheck.SetActive(!buttonCheck.activeSelf);
        _bsControl.showShadows = buttonCheck.activeSelf;
        shadowCamControl.toggleCam(buttonCheck.activeSelf);
        shadowCamControl.toggleMenuCam(buttonCheck.activeSelf);
        int showShadows;
        if (buttonCheck.activeSelf) {
            showShadows = 1;
        } else {
            showShadows = 0;
        }
        PlayerPrefs.SetInt("ShowShadows", showShadows);
    }
    void toggleWeaponTrailsButton() {
        // Same Check-child pattern as the blood toggle, stored under ShowWeaponTrails.
        GameObject buttonCheck = transform.Find("Check").gameObject;
        buttonCheck.SetActive(!buttonCheck.activeSelf);
        _bsControl.showWeaponTrails = buttonCheck.activeSelf;
        int showWeaponTrails;
        if (buttonCheck.activeSelf) {
            showWeaponTrails = 1;
        } else {
            showWeaponTrails = 0;
        }
        PlayerPrefs.SetInt("ShowWeaponTrails", showWeaponTrails);
    }
    void chestButton() {
        GetComponent<ChestControl>().clickChest();
    }
	#endregion
	// Mode Select button functions:
	#region modeButtonFunctions
	void soloModeButton() {
        // Each mode button records the activating device first, then stores the mode string that
        // other code compares, such as solo, and opens Setup.
        _bsControl.setFirstController(controllerUsed);
		_bsControl.gameMode = "solo";
		SceneManager.LoadScene("Setup");
	}
	void teamModeButton() {
        _bsControl.setFirstController(controllerUsed);
        _bsControl.gameMode = "team";
		SceneManager.LoadScene("Setup");
	}
    void titanModeButton() {
        _bsControl.setFirstController(controllerUsed);
        _bsControl.gameMode = "titan";
        SceneManager.LoadScene("Setup");
    }
    void tournamentModeButton() {
        _bsControl.setFirstController(controllerUsed);
        _bsControl.gameMode = "tournament";
        SceneManager.LoadScene("Setup");
    }
	#endregion
	// Stage Select button functions:
	#region stageButtonFunctions
	void stageButton() {
		// The stage number is the last character of the object name minus 48, the code of '0': a
		// button named Stage3 ends in '3', 51 minus 48 gives 3, so only a single trailing digit is
		// read.
		_bsControl.stageNum = gameObject.name[gameObject.name.Length-1] - 48;
        // Moves the selection marker onto the chosen stage button.
        GameObject.Find("Stages/Selection").transform.position = transform.position;
	}
	#endregion
	// Character Setup button functions:
	#region setupButtonFunctions
	void addPlayerButton() {
		_bsControl.addPlayer();
	}
	void removePlayerButton() {
		// The player's setup object is the button's grandparent: the button sits in a panel inside
		// that object, and the other setup actions pass the same object.
		_bsControl.removePlayer(transform.parent.parent.gameObject);
	}
	void capeButton() {
		_bsControl.changeTeam(transform.parent.parent.gameObject);
	}
	void controllerButton() {
		_bsControl.changeController(transform.parent.parent.gameObject);
    }
    void sizeButton() {
        _bsControl.changeSize(transform.parent.parent.gameObject);
    }
    void equipmentButton() {
        // All the submenu navigation buttons only hide the current panel and show gotoMenu; which
        // menu appears is set in the inspector.
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void backButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void weaponsButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void armorButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void bodyButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void randomButton() {
        // Passes this player's setup object, true and -1 to randomizeCharacter.
        _bsControl.randomizeCharacter(transform.parent.parent.gameObject, true, -1);
    }
    void saveButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void loadButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void saveSlotButton() {
        // The slot number comes from the last digit of the button's name, as in stageButton; Slot2
        // gives 2. The character is saved before the panel closes.
        _bsControl.saveCharacter(transform.parent.parent.gameObject, gameObject.name[gameObject.name.Length-1] - 48);
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void loadSlotButton() {
        // Loads from the slot named by the last digit of the button's name, then returns to
        // gotoMenu.
        _bsControl.loadCharacter(transform.parent.parent.gameObject, gameObject.name[gameObject.name.Length-1] - 48);
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void hairButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void beardButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void mouthButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void skinColorButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void hairColorButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void beardColorButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void armorHeadButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void armorTorsoButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void armorArmsButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void armorLegsButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void weaponRButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void weaponLButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void weaponTButton() {
        transform.parent.gameObject.SetActive(false);
        gotoMenu.gameObject.SetActive(true);
    }
    void weaponFlipButton() {
        // The active state of the child named Off decides whether true or false is passed, and the
        // parent panel's name decides which weapon is flipped; any other panel name does nothing.
        if (transform.Find("Off").gameObject.activeSelf) {
            if (transform.parent.gameObject.name == "WeaponRMenu") {
                _bsControl.flipWeaponR(transform.parent.parent.gameObject, true);
            } else if (transform.parent.gameObject.name == "WeaponLMenu") {
                _bsControl.flipWeaponL(transform.parent.parent.gameObject, true);
            } else if (transform.parent.gameObject.name == "WeaponTMenu") {
                _bsControl.flipWeaponT(transform.parent.parent.gameObject, true);
            }
        } else {
            if (transform.parent.gameObject.name == "WeaponRMenu") {
                _bsControl.flipWeaponR(transform.parent.parent.gameObject, false);
            } else if (transform.parent.gameObject.name == "WeaponLMenu") {
                _bsControl.flipWeaponL(transform.parent.parent.gameObject, false);
            } else if (transform.parent.gameObject.name == "WeaponTMenu") {
                _bsControl.flipWeaponT(transform.parent.parent.gameObject, false);
            }
        }
    }
    void previousButton() {
        // The parent panel's exact name chooses which setting steps back by one; a panel whose
        // name matches none of these makes the button do nothing.
        if (transform.parent.gameObject.name == "HairMenu") {
            _bsControl.changeHair(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "BeardMenu") {
            _bsControl.changeBeard(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "MouthMenu") {
            _bsControl.changeMouth(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "ArmorHeadMenu") {
            _bsControl.changeHeadArmor(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "ArmorTorsoMenu") {
            _bsControl.changeTorsoArmor(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "ArmorArmsMenu") {
            _bsControl.changeArmsArmor(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "ArmorLegsMenu") {
            _bsControl.changeLegsArmor(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "WeaponRMenu") {
            _bsControl.changeWeaponR(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "WeaponLMenu") {
            _bsControl.changeWeaponL(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "WeaponTMenu") {
            _bsControl.changeWeaponT(transform.parent.parent.gameObject, -1);
        }
    }
    void nextButton() {
        // Same name dispatch as previousButton, stepping forward by one.
        if (transform.parent.gameObject.name == "HairMenu") {
            _bsControl.changeHair(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "BeardMenu") {
            _bsControl.changeBeard(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "MouthMenu") {
            _bsControl.changeMouth(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "ArmorHeadMenu") {
            _bsControl.changeHeadArmor(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "ArmorTorsoMenu") {
            _bsControl.changeTorsoArmor(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "ArmorArmsMenu") {
            _bsControl.changeArmsArmor(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "ArmorLegsMenu") {
            _bsControl.changeLegsArmor(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "WeaponRMenu") {
            _bsControl.changeWeaponR(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "WeaponLMenu") {
            _bsControl.changeWeaponL(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "WeaponTMenu") {
            _bsControl.changeWeaponT(transform.parent.parent.gameObject, 1);
        }
    }
    void previousColorButton() {
        // HairMenu and BeardMenu also appear in previousButton; the method the button names, style
        // or colour, decides which setting changes, here the colour stepping back by one.
        if (transform.parent.gameObject.name == "BodyMenu") {
            _bsControl.changeSkinColor(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "HairMenu") {
            _bsControl.changeHairColor(transform.parent.parent.gameObject, -1);
        } else if (transform.parent.gameObject.name == "BeardMenu") {
            _bsControl.changeBeardColor(transform.parent.parent.gameObject, -1);
        }
    }
    void nextColorButton() {
        // Colour counterpart of nextButton, stepping the chosen colour forward by one.
        if (transform.parent.gameObject.name == "BodyMenu") {
            _bsControl.changeSkinColor(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "HairMenu") {
            _bsControl.changeHairColor(transform.parent.parent.gameObject, 1);
        } else if (transform.parent.gameObject.name == "BeardMenu") {
            _bsControl.changeBeardColor(transform.parent.parent.gameObject, 1);
        }
    }
    #endregion
}
