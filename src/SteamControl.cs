/*
 * Keeps achievement and stat values for the game and mirrors them to Steam when the Steam API is
 * up. The object survives scene loads; Start registers callbacks and asks Steam for the current
 * stats, and the stats callback then overwrites the local fields. Each update method stores the
 * new value locally and, if Steam is initialized, sets it and calls StoreStats, while the getters
 * return the local copies. Opening the Steam overlay during the Battle scene pauses the game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Steamworks;

public class SteamControl : MonoBehaviour {
	
	/// <summary>
	/// Held in fields so the callback registrations live as long as this component.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	
	private CGameID m_GameID;
	
	private bool tutorialComplete;
	private int levelComplete;
	private int levelCompleteNoHelm;
	/// <summary>
	/// Starting values used until Steam reports the stored ones, and kept if it never does.
	/// </summary>
	private int headUnlocked = 3;
	private int torsoUnlocked = 3;
	private int armUnlocked = 3;
	private int legUnlocked = 3;
	private int oneHandedUnlocked = 4;
	private int twoHandedUnlocked = 4;

	void Start() {
		DontDestroyOnLoad(gameObject);
		
		// initialize achievements if applicable
		if (SteamManager.Initialized) {
			// The app ID is kept to match incoming stats callbacks against this game.
			m_GameID = new CGameID(SteamUtils.GetAppID());

            m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
			
            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
			
			// Asynchronous; the result arrives later through OnUserStatsReceived.
			SteamUserStats.RequestCurrentStats();
		}
	}
	
    private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
        if (SteamManager.Initialized) {
			// Ignores stats for other game IDs and failed requests, leaving the current field
			// values.
			if ((ulong) m_GameID == pCallback.m_nGameID) {
                if (pCallback.m_eResult == EResult.k_EResultOK)
                {
                    print("User stats received!");

                    // These overwrite any values set through the update methods before the stats
                    // arrived.
                    SteamUserStats.GetAchievement("tutorialComplete", out tutorialComplete);

                    SteamUserStats.GetStat("levelComplete", out levelComplete);
					
					SteamUserStats.GetStat("levelCompleteNoHelm", out levelCompleteNoHelm);
					
                    SteamUserStats.GetStat("headUnlocked", out headUnlocked);
                    SteamUserStats.GetStat("torsoUnlocked", out torsoUnlocked);
                    SteamUserStats.GetStat("armUnlocked", out armUnlocked);
                    SteamUserStats.GetStat("legUnlocked", out legUnlocked);

                    SteamUserStats.GetStat("oneHandedUnlocked", out oneHandedUnlocked);
                    SteamUserStats.GetStat("twoHandedUnlocked", out twoHandedUnlocked);
                }
			}
		}
	}
	
    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
        // Nonzero means the overlay has just opened; closing it does nothing here.
        if (pCallback.m_bActive != 0)
        {
            if (SceneManager.GetActiveScene().name == "Battle")
            {
                GameObject.Find("GameController").GetComponent<GameControl>().pauseFromOverlay();
            }
        }
	}
	
	// open achievement overlay
	public void openAchievementsOverlay() {
		// Opens the Steam overlay on its achievements page.
		SteamFriends.ActivateGameOverlay("Achievements");
	}

    /* Achievements */
    public void updateTutorialComplete() {
        tutorialComplete = true;
        if (SteamManager.Initialized) {
            SteamUserStats.SetAchievement("tutorialComplete");

            // Each setter calls StoreStats right after the change so it is sent to Steam at once.
            SteamUserStats.StoreStats();
        }
    }
	
	public void updateLevelComplete(int newValue) {
		// The local field is updated first, so the getters return the new value even when Steam is
		// not running.
		levelComplete = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("levelComplete", levelComplete);

            SteamUserStats.StoreStats();
        }
	}
	
	public void updateLevelCompleteNoHelm(int newValue) {
		levelCompleteNoHelm = newValue;
        if (SteamManager.Initialized)
        {
            SteamUserStats.SetStat("levelCompleteNoHelm", levelCompleteNoHelm);

            SteamUserStats.StoreStats();
        }
	}
	
    /* Statistics */
    public void updateHeadUnlocked(int newValue) {
        headUnlocked = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("headUnlocked", headUnlocked);

            SteamUserStats.StoreStats();
        }
    }

    public void updateTorsoUnlocked(int newValue) {
        torsoUnlocked = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("torsoUnlocked", torsoUnlocked);

            SteamUserStats.StoreStats();
        }
    }

    public void updateArmUnlocked(int newValue) {
        armUnlocked = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("armUnlocked", armUnlocked);

            SteamUserStats.StoreStats();
        }
    }

    public void updateLegUnlocked(int newValue) {
        legUnlocked = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("legUnlocked", legUnlocked);

            SteamUserStats.StoreStats();
        }
    }



    public void updateOneHandedUnlocked(int newValue) {
        oneHandedUnlocked = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("oneHandedUnlocked", oneHandedUnlocked);

            SteamUserStats.StoreStats();
        }
    }

    public void updateTwoHandedUnlocked(int newValue) {
        twoHandedUnlocked = newValue;
        if (SteamManager.Initialized) {
            SteamUserStats.SetStat("twoHandedUnlocked", twoHandedUnlocked);

            SteamUserStats.StoreStats();
        }
    }




    /// <summary>
    /// The getters never query Steam; they return the last value received or set.
    /// </summary>
    public bool getTutorialComplete() {
        return tutorialComplete;
    }
	
	public int getLevelComplete() {
        return levelComplete;
    }
	
	public int getLevelCompleteNoHelm() {
        return levelCompleteNoHelm;
    }
	
	public int getHeadUnlocked() {
        return headUnlocked;
    }
	
	public int getTorsoUnlocked() {
        return torsoUnlocked;
    }
	
	public int getArmUnlocked() {
        return armUnlocked;
    }
	
	public int getLegUnlocked() {
        return legUnlocked;
    }
	
	public int getOneHandedUnlocked() {
        return oneHandedUnlocked;
    }
	
	public int getTwoHandedUnlocked() {
        return twoHandedUnlocked;
    }
}
