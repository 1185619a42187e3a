/*
 * Drives one level of play from a single manager component found through the "_GAME_MANAGER" tag.
 * StartMap resets state, spawns one player per stored controller hash, builds the three missions
 * and hides the loading overlay. SetGameMode then runs the per-mode setup, and Update does
 * per-frame work only in deathmatch. Pause and Resume fan out to the input manager, every player
 * and every active pooled object, and Resume schedules a fallback spawn after startDelay. Finish
 * records completion, missions, best time, coins and diamond under the map hash, then posts
 * leaderboard and achievement calls; StartNextMap or FinishWorldMap move on. playerList holds
 * every spawned player, while cameraFollowList holds only those currently alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InControl;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Also serves as the info overlay's listener, so every overlay opening ends by re-enabling custom
/// input.
/// </summary>
public class CCGameManager : MonoBehaviour, CCInfoOverlayListener
{
	/// <summary>
	/// SetGameMode matches these names against an upper-cased string, so a new member must be all
	/// upper case to be selectable; CUSTOM has no case in that switch and gets no setup.
	/// </summary>
	public enum GameMode
	{
		NORMAL,
		CUSTOM,
		DEATHMATCH,
		WAVE,
		SMASH
	}

	public CCInfoOverlay infoOverlay;
	public CCUnityAdsManager unityAdsManager;
	public GameMode gameMode;
	/// <summary>
	/// Seconds left in a deathmatch round, counted down in UpdateGameModeDeathmatch only while not
	/// paused.
	/// </summary>
	public float deathmatchTimeRemain;
	/// <summary>
	/// Kill count at which any single player ends the deathmatch round.
	/// </summary>
	public int deathmatchKills;

	/// <summary>
	/// Cached by GetInstance on first use; Unity's null check also treats a destroyed manager as
	/// null, so it is looked up again after a scene reload.
	/// </summary>
	private static CCGameManager instance;
	/// <summary>
	/// Lets GameModeNormal make its menu-or-skip decision only once per scene load.
	/// </summary>
	private bool firstStart = true;
	/// <summary>
	/// Starts true; Pause sets it and Resume clears it. Deathmatch timing and the focus and pause
	/// handlers read it.
	/// </summary>
	public bool paused = true;

	/// <summary>
	/// Suffix Unity adds to the names of instantiated objects; RemoveUnityCloneSufix strips it.
	/// </summary>
	private string unityCloneSufix = "(Clone)";

	/// <summary>
	/// Every spawned player in spawn order; a player's index here at spawn time becomes its number
	/// and its saved controller slot.
	/// </summary>
	[HideInInspector]
	public List<CCPlayer> playerList = new List<CCPlayer>();

	/// <summary>
	/// Players the camera tracks. A dead player is taken out here but stays in playerList until
	/// removed.
	/// </summary>
	public List<CCPlayer> cameraFollowList = new List<CCPlayer>();

	public GameObject playerSpinePrefab;
	/// <summary>
	/// Index 0 is the time mission, 1 the coin mission and 2 the damage mission, in the order
	/// CreateMissions adds them; Finish and StartMap rely on that order.
	/// </summary>
	public List<CCMission> missions = new List<CCMission>();

	/// <summary>
	/// Guard that makes ResetGameObjects ignore a nested call while it walks all objects.
	/// </summary>
	private bool resetInProgress;
	/// <summary>
	/// Decides what happens when no player is left alive: true reloads the scene after a short
	/// delay, false resets every CCObject in place.
	/// </summary>
	public bool restartOnDeath;

	public GameObject[] parallax;

	private AudioClip musicClip;

	/// <summary>
	/// Seconds Resume waits before calling SpawnPlayerWithDelay.
	/// </summary>
	public float startDelay;
	/// <summary>
	/// Set from outside or by GameModeNormal; when it is true, Reset resumes play instead of
	/// pausing.
	/// </summary>
	public bool skipMenu;

	public CCTileMap tilemap;

	public Camera gameCamera;
	public Camera guiCamera;

	/// <summary>
	/// Keys held by the team, one entry per key and duplicates allowed. Reset recreates it empty,
	/// so the key methods need Reset to have run first.
	/// </summary>
	private List<CCKey.KeyType> collectedKeys;

	public CCInputManager ccInputManager;
	public CCPoolManager poolManager;
	public CCStatsManager statsManager;

	/// <summary>
	/// Filled by StartMap with every CCReflection in the scene.
	/// </summary>
	private CCReflection[] allObjects;

	/// <summary>
	/// FindGameObjectWithTag returns null when no object has the tag, so a missing manager object
	/// ends in an exception here rather than a null result.
	/// </summary>
	public static CCGameManager GetInstance()
	{
		if (instance == null)
		{
			instance = GameObject.FindGameObjectWithTag("_GAME_MANAGER").GetComponent<CCGameManager>();
		}
		return instance;
	}

	/// <summary>
	/// Leaves the game paused until a mode setup or overlay resumes it. Volume comes from saved
	/// settings and the frame rate is capped at 60.
	/// </summary>
	private void Start()
	{
		paused = true;
        firstStart = true;
		GetComponent<AudioSource>().volume = CCDataManager.LoadMusicVolumeSettings();
		Application.targetFrameRate = 60;
	    ccInputManager.UpdateTouchManager();

        this.infoOverlay.RegisterListener(this);
	}

    /// <summary>
    /// Reports a visit only for story maps in normal mode. Unknown episode names do nothing, and a
    /// social backend that throws NotImplementedException is only logged.
    /// </summary>
    private void VisitEpisodeAchievement()
    {
        try
        {
            if (gameMode == GameMode.NORMAL && CCStateMachine.getInstance().map.episodeName != null && !CCStateMachine.getInstance().map.customMap)
            {
                switch (CCStateMachine.getInstance().map.episodeName)
                {
                    case "StoneAge": SocialManager.socialFeatures.getAchievements().VisitStoneAge();
                        break;
                    case "Pirates": SocialManager.socialFeatures.getAchievements().VisitPirates();
                        break;
                    case "Future": SocialManager.socialFeatures.getAchievements().VisitFuture();
                        break;
                }
            }
        }
        catch (NotImplementedException e)
        {
            Debug.Log(e.Message);
        }
    }

	/// <summary>
	/// Instantiates every prefab whose name matches exactly, not just the first one. Each is
	/// parented to the game camera so it moves with the view.
	/// </summary>
	public void SetParallax(string name)
	{
		for (int i = 0; i < parallax.Length; i++)
		{
			if (parallax[i].name == name)
			{
				var go = Instantiate(parallax[i]);
				go.transform.parent = gameCamera.transform;
				go.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Returns a new list with the highest kills first; OrderByDescending is stable, so tied
	/// players keep their spawn order.
	/// </summary>
	public List<CCPlayer> SortedPlayersByKills()
	{
		return playerList.OrderByDescending(o => o.kills).ToList();
	}

	/// <summary>
	/// Matching is case-insensitive because the input is upper-cased first, so "wave" selects WAVE.
	/// Any unknown name, such as "coop", falls back to NORMAL. SMASH runs the normal setup, and
	/// CUSTOM runs none.
	/// </summary>
	public void SetGameMode(string gameModeStr)
	{
		gameModeStr = gameModeStr.ToUpper();
		if (Enum.IsDefined(typeof(GameMode), gameModeStr))
		{
			gameMode = (GameMode) Enum.Parse(typeof (GameMode), gameModeStr);
		}
		else
		{
			gameMode = GameMode.NORMAL;
		}
		switch (gameMode)
		{
			case GameMode.WAVE:
				GameModeWave();
				break;
			case GameMode.NORMAL:
				GameModeNormal();
				break;
			case GameMode.SMASH:
				GameModeNormal();
				break;
			case GameMode.DEATHMATCH:
				GameModeDeathmatch();
				break;
		}
	}

	public void SetStartDelay(int delay)
	{
		startDelay = delay;
	}

	public void SetSkipMenu(bool skip)
	{
		skipMenu = skip;
	}

	/// <summary>
	/// Resumes first, which also schedules the fallback spawn. Saved settings define the round: a
	/// time of zero or below becomes 60 seconds, and only a kill target of exactly 0 is replaced
	/// with 5.
	/// </summary>
	public void GameModeDeathmatch()
	{
		Resume();
		SetFixedCameraPosition();
		var time = CCDataManager.LoadSetting("mp_time");
		if (time <= 0)
		{
			time = 60;
		}
		deathmatchTimeRemain = (float) time;
		var mp_kills = CCDataManager.LoadSetting("mp_kills");
		if (mp_kills == 0)
		{
			mp_kills = 5;
		}
		deathmatchKills = mp_kills;
		ccInputManager.gameObject.SetActive(true);
		CCDeathmatchManager.instance.StartRound();
	}

	/// <summary>
	/// Runs every frame from Update. It re-enables collisions between PlayerHittable and
	/// PlayerBullet, which GameModeNormal switches off, so players can shoot each other.
	/// </summary>
	public void UpdateGameModeDeathmatch()
	{
		var playerLayer = LayerMask.NameToLayer("PlayerHittable");
		var bulletLayer = LayerMask.NameToLayer("PlayerBullet");
		Physics2D.IgnoreLayerCollision(playerLayer, bulletLayer, false);

		if (!paused)
		{
			// The clock counts down only while not paused; at 0 or below the round finishes.
			deathmatchTimeRemain -= Time.deltaTime;
			if (deathmatchTimeRemain <= 0)
			{
				Finish();
			}
			// Each player at or above deathmatchKills triggers Finish.
			playerList.ForEach(player =>
			{
				if (player.kills >= deathmatchKills)
				{
					Finish();
				}
			});
		}
	}

	/// <summary>
	/// In this mode player bullets cannot hit players. On the first call after load, the saved skip
	/// flag or skipMenu decides what happens. Without either, the mission overlay opens. With
	/// either, the game stays paused, input is re-enabled and skipMenu is set, so later Resets
	/// resume play. The saved flag is always cleared afterwards, so a Restart skips the menu only
	/// once.
	/// </summary>
	public void GameModeNormal()
	{
		var playerLayer = LayerMask.NameToLayer("PlayerHittable");
		var bulletLayer = LayerMask.NameToLayer("PlayerBullet");
		Physics2D.IgnoreLayerCollision(playerLayer, bulletLayer);

		if (firstStart)
		{
			firstStart = false;
			var skip = CCDataManager.LoadSkipMenu();
			if (!skip && !skipMenu)
			{
				CCGuiManager.GetInstance().OpenMissionOverlay();
			}
			else
			{
				Pause();
				this.ccInputManager.CustomEnable();
				skipMenu = true;
			}
			CCDataManager.SaveSkipMenu(false);
		}
	}

	public void GameModeWave()
	{
		SetFixedCameraPosition();
	}

	public void GameModeSmash()
	{
		SetFixedCameraPosition();
	}

	/// <summary>
	/// Makes the camera follower stop tracking players; the wave and deathmatch setups use it.
	/// </summary>
	public void SetFixedCameraPosition(bool center = true)
	{
		gameCamera.GetComponent<CCCameraFollow>().fixedPosition = true;
	}

	/// <summary>
	/// In normal mode the map is first marked complete under its hash. Then the three missions,
	/// best time, best coins and diamond are saved, the finish overlay opens, and achievement
	/// counts are posted. Each achievement call is wrapped so a backend throwing
	/// NotImplementedException is only logged. Deathmatch only opens the multiplayer finish
	/// overlay, and other modes only stop sound effects.
	/// </summary>
	public void Finish()
	{
		SoundManager.StopSFX();

		if (gameMode == GameMode.NORMAL)
		{
		    var map = CCStateMachine.getInstance().map;
		    CCDataManager.SaveMapComplete(map.GetHash());
            // Indices 0 to 2 follow the order CreateMissions adds the missions.
            for (var i = 0; i < 3; i++)
            {
                EvaluateAndSaveFinishMission(map.GetHash(), i);
            }
            SaveTime(map.GetHash());
			SaveCoins(map.GetHash());
            SaveDiamond(map.GetHash());
			ShowTimeAndCoins(map.GetHash());
			
            CCGuiManager.GetInstance().OpenFinishOverlay();

            // More than one player means the story level was played together.
            if (playerList.Count > 1)
            {
                try
                {
                    SocialManager.socialFeatures.getAchievements().PlayStoryWith2Players();
                }
                catch (NotImplementedException e)
                {
                    Debug.Log(e.Message);
                }
            }

		    try
		    {
		        // This run's coins, kills and deaths are posted only when above zero.
		        int coins = statsManager.GetPlayerCollectedCoins();
                if (coins > 0)
                {
                    SocialManager.socialFeatures.getAchievements().CollectCoins(coins);
                }
            }
            catch (NotImplementedException e)
            {
                Debug.Log(e.Message);
            }

            try
            {
                int killCount = statsManager.GetPlayerKillCount();
                if (killCount > 0)
                {
                    SocialManager.socialFeatures.getAchievements().KillEnemys(killCount);
                }
            }
            catch (NotImplementedException e)
            {
                Debug.Log(e.Message);
            }

            try
            {
                int deathCount = statsManager.GetPlayerDeathCount();
                if (deathCount > 0)
                {
                    SocialManager.socialFeatures.getAchievements().DieSeveralTimes(deathCount);
                }
            }
            catch (NotImplementedException e)
            {
                Debug.Log(e.Message);
            }

            CompleteLevelAchievement();
            CollectStarsAndDiamondsAchievement();
            CCLevelManagerData.UpdateMissions();
            CCLevelManagerData.UpdateDiamonds();
		}
		if (gameMode == GameMode.DEATHMATCH)
		{
			CCGuiManager.GetInstance().OpenMultiplayerFinishOverlay();
		}
	}

    /// <summary>
    /// Uses the map's index within its episode to report progress, plus a boss achievement on the
    /// listed maps. Stone Age bosses sit at 5, 10, 15, 20, 25 and 33; the other episodes have
    /// bosses at 10, 20 and 30. For example, Pirates map 20 reports CompletePirates(20) and
    /// BossBattle2Pirates. Custom maps and other modes report nothing.
    /// </summary>
    private void CompleteLevelAchievement()
    {
        try
        {
            if (gameMode == GameMode.NORMAL && !CCStateMachine.getInstance().map.customMap)
            {
                CCLevelData map = CCStateMachine.getInstance().map;

                int mapNr = map.GetIdWithinEpisode();

                switch (map.episodeName)
                {
                    case "StoneAge":
                    {
                        SocialManager.socialFeatures.getAchievements().CompleteStoneAge(mapNr);

                        switch (mapNr)
                        {
                            case 5:
                                SocialManager.socialFeatures.getAchievements().BossBattle1StoneAge();
                                break;
                            case 10:
                                SocialManager.socialFeatures.getAchievements().BossBattle2StoneAge();
                                break;
                            case 15:
                                SocialManager.socialFeatures.getAchievements().BossBattle3StoneAge();
                                break;
                            case 20:
                                SocialManager.socialFeatures.getAchievements().BossBattle4StoneAge();
                                break;
                            case 25:
                                SocialManager.socialFeatures.getAchievements().BossBattle5StoneAge();
                                break;
                            case 33:
                                SocialManager.socialFeatures.getAchievements().BossBattle6StoneAge();
                                break;
                        }
                    }
                        break;
                    case "Pirates":
                    {
                        SocialManager.socialFeatures.getAchievements().CompletePirates(mapNr);

                        switch (mapNr)
                        {
                            case 10:
                                SocialManager.socialFeatures.getAchievements().BossBattle1Pirates();
                                break;
                            case 20:
                                SocialManager.socialFeatures.getAchievements().BossBattle2Pirates();
                                break;
                            case 30:
                                SocialManager.socialFeatures.getAchievements().BossBattle3Pirates();
                                break;
                        }
                    }
                        break;
                    case "Future":
                    {
                        SocialManager.socialFeatures.getAchievements().CompleteFuture(mapNr);

                        switch (mapNr)
                        {
                            case 10:
                                SocialManager.socialFeatures.getAchievements().BossBattle1Future();
                                break;
                            case 20:
                                SocialManager.socialFeatures.getAchievements().BossBattle2Future();
                                break;
                            case 30:
                                SocialManager.socialFeatures.getAchievements().BossBattle3Future();
                                break;
                        }
                    }
                        break;
                }
            }
        }
        catch (NotImplementedException e)
        {
            Debug.Log(e.Message);
        }
    }

    /// <summary>
    /// Walks all episodes, reporting each one's completed-mission count as stars and its diamond
    /// count, and adds them to running totals. For example, episodes with 12 and 7 stars report 12
    /// and 7 separately and 19 for all stars. Episodes with other names still add to the totals.
    /// </summary>
    private void CollectStarsAndDiamondsAchievement()
    {
        try
        {
            if (gameMode == GameMode.NORMAL && !CCStateMachine.getInstance().map.customMap)
            {
                int stars = 0;
                int diamonds = 0;

                foreach (CCEpisodeData episode in CCLevelManagerData.episodes)
                {
                    int starsPerEpisode = episode.getMissionCompletedCount();
                    stars += starsPerEpisode;

                    int diamondsPerEpisode = episode.getDiamondsCollectedCount();
                    diamonds += diamondsPerEpisode;

                    switch (episode.GetName())
                    {
                        case "StoneAge":
                        {
                            SocialManager.socialFeatures.getAchievements().CollectStarsStoneAge(starsPerEpisode);
                            SocialManager.socialFeatures.getAchievements()
                                .CollectDiamondsStoneAge(diamondsPerEpisode);
                        }
                            break;
                        case "Pirates":
                        {
                            SocialManager.socialFeatures.getAchievements().CollectStarsPirates(starsPerEpisode);
                            SocialManager.socialFeatures.getAchievements().CollectDiamondsPirates(diamondsPerEpisode);
                        }
                            break;
                        case "Future":
                        {
                            SocialManager.socialFeatures.getAchievements().CollectStarsFuture(starsPerEpisode);
                            SocialManager.socialFeatures.getAchievements().CollectDiamondsFuture(diamondsPerEpisode);
                        }
                            break;
                    }
                }

                SocialManager.socialFeatures.getAchievements().CollectAllStars(stars);
                SocialManager.socialFeatures.getAchievements().CollectAllDiamonds(diamonds);
            }
        }
        catch (NotImplementedException e)
        {
            Debug.Log(e.Message);
        }
    }

	/// <summary>
	/// Once saved, a mission stays completed. It is saved again when it passes now or was already
	/// saved, and a failed run never clears it.
	/// </summary>
	private void EvaluateAndSaveFinishMission(string hash, int missionID)
	{
		bool missionCompletedNow = missions[missionID].FinishEvaluate();
		if (missionCompletedNow || CCDataManager.LoadMissionCompleted(hash, missionID))
		{
			CCDataManager.SaveMissionComplete(hash, missionID);
		}
	}

    /// <summary>
    /// Story maps use the level's own leaderboard name. Custom maps in normal mode get a name built
    /// from the tile map's author and title, in the form "Custom-&lt;author&gt;-&lt;title&gt;".
    /// </summary>
    public string GetLeadboardName()
    {
        string name = CCStateMachine.getInstance().map.GetLeadboardName();

        if (gameMode == GameMode.NORMAL && CCStateMachine.getInstance().map.customMap)
        {
            name = String.Format("Custom-{0}-{1}", tilemap.map.author, tilemap.map.title);
        }

        return name;
    }

	/// <summary>
	/// Keeps the lower of this run's time and the stored best; for example, 42.5 now against 50.1
	/// stored saves 42.5. In normal mode the kept best is sent to the leaderboard in milliseconds.
	/// The upload is skipped when the leaderboard name is empty.
	/// </summary>
	private void SaveTime(string hash)
	{
		float timeCurrent = statsManager.GetTimeElapsed();
		float timeFormerBest = CCDataManager.LoadMinRequiredTime(hash);
		float timeBest = 999.99f;
		if (timeCurrent < timeFormerBest)
		{
			timeBest = timeCurrent;
		}
		else
		{
			timeBest = timeFormerBest;
		}
		CCDataManager.SaveMinRequiredTime(hash, timeBest);
        if (gameMode == GameMode.NORMAL)
        {
            // The cast truncates toward zero, so 42.5 becomes 42500 and any fraction of a
            // millisecond is dropped.
            int prefTimeInt = (int)(timeBest * 1000);
            
            Debug.Log("Float time " + timeBest + " int time " + prefTimeInt);

            string leaderboardName = GetLeadboardName();
	        Debug.Log("SAVE TIME LEADERBOARDID:" + leaderboardName);
            if (leaderboardName != string.Empty)
            {
                try
                {
                    Debug.Log("TRY SocialManager.socialFeatures.getLeaderBoard");
                    // The score is uploaded only inside the callback, after the lookup reports the
                    // leaderboard was found or created.
                    SocialManager.socialFeatures.getLeaderBoard()
                        .FindOrCreateLeaderboard(leaderboardName, (bool foundLeadboard) =>
                        {
                            Debug.Log("CALLBACK:" + foundLeadboard);
                            if (foundLeadboard)
                            {
                                SocialManager.socialFeatures.getLeaderBoard().UploadLeaderboardScore(prefTimeInt);
                            }
                        });
                }
                catch (NotImplementedException e)
                {
                    Debug.Log("SaveTime NOT IMPLEMENTED");
                    Debug.Log(e.Message);
                }
            }
        }
    }

	/// <summary>
	/// Keeps the higher coin count; with 8 now and 10 stored, 10 stays.
	/// </summary>
	private void SaveCoins(string hash)
	{
		int coinsCurrent = statsManager.GetPlayerCollectedCoins();
		int coinsFormerBest = CCDataManager.LoadMaxCollectedCoins(hash);
		int coinsBest = coinsCurrent > coinsFormerBest ? coinsCurrent : coinsFormerBest;
		CCDataManager.SaveMaxCollectedCoins(hash, coinsBest);
	}


    /// <summary>
    /// Only ever marks the diamond as collected, so a run without it never clears an earlier save.
    /// </summary>
    private void SaveDiamond(string hash)
    {
	    if (statsManager.GetPlayerCollectedDiamond())
	    {
		    CCDataManager.SaveDiamondCollected(hash);
	    }
    }

	/// <summary>
	/// Loads the stored best coins and time. It picks the stored time when that is above zero and
	/// below this run's time, and this run's time otherwise; for example, stored 40 and run 45
	/// gives 40.
	/// </summary>
	private void ShowTimeAndCoins(string hash)
	{
		var coins = CCDataManager.LoadMaxCollectedCoins(hash);
		var time = CCDataManager.LoadMinRequiredTime(hash);
		float timeValue = statsManager.GetTimeElapsed();
		float timeAlreadyCollected = 0;
		if (time > timeAlreadyCollected && time < timeValue)
		{
			timeAlreadyCollected = time;
		}
		else
		{
			timeAlreadyCollected = timeValue;
		}
	}

	/// <summary>
	/// Records this level as the last selected only when it is completed. It then returns to the
	/// start menu for custom maps or to the world map for story maps.
	/// </summary>
	public void FinishWorldMap()
	{
	    CCLevelData map = CCStateMachine.getInstance().map;
        if (map.IsCompleted())
        {
            CCLevelManagerData.SetLastSelectedLevel(map.GetHash());
        }
	    if (map.customMap)
        {
            TransitionManager.GetInstance().LoadStartMenu();
        }
        else
        {
            TransitionManager.GetInstance().LoadWorldMap();
        }
	}

	/// <summary>
	/// Custom maps always go back to the start menu. A story map must already be saved as complete,
	/// which Finish does first; otherwise an error is logged and nothing loads. With no next level,
	/// the level select opens on this level. A locked next level opens the level select on that
	/// level, and an unlocked one becomes the state machine's map before the game scene loads.
	/// </summary>
	public void StartNextMap()
	{
	    SoundManager.StopSFX();

		CCLevelData map = CCStateMachine.getInstance().map;

		if (map.customMap)
		{
			TransitionManager.GetInstance().LoadStartMenu();
		}
		else
		{
            if (map.IsCompleted())
            {
                CCLevelData nextMap = map.GetNextLevel();
                if (nextMap == null)
                {
                    CCLevelManagerData.SetLastSelectedLevel(map.GetHash());
                    TransitionManager.GetInstance().LoadLevelSelect();
                }
                else
                {
                    // Locked answers through a callback, so the scene change can happen after this
                    // method returns.
                    nextMap.Locked(locked =>
                    {
                        if (locked)
                        {
                            CCLevelManagerData.SetLastSelectedLevel(nextMap.GetHash());
                            TransitionManager.GetInstance().LoadLevelSelect();
                        }
                        else
                        {
                            CCStateMachine.getInstance().map = nextMap;
                            CCLevelManagerData.SetLastSelectedLevel(nextMap.GetHash());
                            TransitionManager.GetInstance().LoadGame();
                        }
                    });
                }
            }
            else
            {
                Debug.LogError("Aktuelle Map ist nicht als fertig gespeichert! Neue Map wird nicht gestartet.");
            }
		}
	}

	/// <summary>
	/// Replace removes every occurrence, so "Enemy(Clone)" becomes "Enemy".
	/// </summary>
	private string RemoveUnityCloneSufix(string name)
	{
		return name.Replace(unityCloneSufix, string.Empty);
	}

	public CCStatsManager GetStatsManager()
	{
		return statsManager;
	}

	/// <summary>
	/// Restores time scale, stats and keys, then pauses or resumes according to skipMenu in normal
	/// mode. It destroys every object tagged Player and empties playerList; Destroy takes effect at
	/// the end of the frame. Music comes from the map's musicName under Resources, and if nothing
	/// loads the previous clip plays again.
	/// </summary>
	public void Reset()
	{
		Time.timeScale = 1;
		statsManager.Reset();
		collectedKeys = new List<CCKey.KeyType>();

		if (gameMode == GameMode.NORMAL)
		{
            if (!skipMenu)
            {
                Pause();
            }
            else
            {
                Resume();
            }
		}

		var gameObjects = GameObject.FindGameObjectsWithTag("Player");
		foreach (var gameObject in gameObjects)
		{
			Destroy(gameObject);
		}
		playerList.Clear();

		musicClip = Resources.Load<AudioClip>(tilemap.map.musicName);

		if (musicClip != null)
		{
			this.GetComponent<AudioSource>().clip = musicClip;
		}

		GetComponent<AudioSource>().Play();
	}

	/// <summary>
	/// Only deathmatch needs per-frame work here.
	/// </summary>
	public void Update()
	{
		switch (this.gameMode)
		{
			case GameMode.DEATHMATCH:

				this.UpdateGameModeDeathmatch();
				break;
		}
	}

	public List<CCPlayer> GetPlayerList()
	{
		return playerList;
	}

	/// <summary>
	/// Returns null when no player has spawned yet.
	/// </summary>
	public CCPlayer GetFirstPlayer()
	{
		if (playerList.Count > 0)
		{
			return playerList[0];
		}
		return null;
	}

	public void LoadingMap()
	{
        CCGuiManager.GetInstance().ShowLoadingOverlay();
	}

	/// <summary>
	/// A controller is identified by the MD5 of its Meta text joined with its current index in
	/// InputManager.Devices. This is the same form SaveControllerForPlayer stores, so a device
	/// matches only while it stays in the same slot. Returns null when no device matches.
	/// </summary>
	public InputDevice GetInputDeviceForPlayer(string controllerMD5)
	{
		for (var i = 0; i < InputManager.Devices.Count; i++)
		{
			var inputDevice = InputManager.Devices[i];
			var hashString = CCUtils.Md5Sum(inputDevice.Meta + GetInputDevicePositionInDevicesArray(inputDevice));
			if (hashString == controllerMD5)
			{
				return inputDevice;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns -1 when the device is not in the list.
	/// </summary>
	public int GetInputDevicePositionInDevicesArray(InputDevice inDevice)
	{
		for (var i = 0; i < InputManager.Devices.Count; i++)
		{
			var inputDevice = InputManager.Devices[i];
			if (inputDevice == inDevice)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Up to four saved slots are tried in order, and slots without a connected device are
	/// skipped. Spawned players are therefore numbered densely, and SpawnPlayer saves each
	/// controller under its new number.
	/// </summary>
	public void SpawnSavedPlayers()
	{
		for (var i = 0; i < 4; i++)
		{
			var controllerHash = CCDataManager.LoadControllerForPlayer(i);
			InputDevice chosenInputDevice = GetInputDeviceForPlayer(controllerHash);
			if (chosenInputDevice != null)
			{
				SpawnPlayer(chosenInputDevice);
			}
		}
	}

	/// <summary>
	/// The order of steps matters. Reset must run before spawning because it destroys Player-tagged
	/// objects and clears playerList, and CreateMissions must run before the coin mission is shown.
	/// </summary>
	public void StartMap()
	{
	    CCLevelData map = CCStateMachine.getInstance().map;
        CCLevelManagerData.SetLastSelectedLevel(map.GetHash());

		Reset();
		SpawnSavedPlayers();

		ccInputManager.UpdateActiveDevice();

		if (Analytics.gua != null)
		{
		}

        SoundManager.Stop();
        SoundManager.PlayConnection("Game", false, 0);

        VisitEpisodeAchievement();

		CreateMissions();
		// missions[1] is the coin mission; the as cast yields null if it is some other type.
		CCGuiManager.GetInstance().ShowMaxCoinsCount(missions[1] as CCMissionCoinMin);
		allObjects = FindObjectsOfType<CCReflection>();

        CCGuiManager.GetInstance().HideLoadingOverlay();
	}

	/// <summary>
	/// Missions are added in the fixed order time, coins, damage. The time limit comes from the
	/// tile map, and the coin and damage arguments are "0".
	/// </summary>
	private void CreateMissions()
	{
		missions.Add(CCMissionFactory.CreateMission("timeMax", tilemap.map.time.ToString()));
		missions.Add(CCMissionFactory.CreateMission("coinMin", "0"));
		missions.Add(CCMissionFactory.CreateMission("damageMax", "0"));
	}

	/// <summary>
	/// The new player's number is its index in playerList before it is added, so the first player
	/// gets 0, while its object name counts from 1, as in "&lt;prefab&gt;-1". It is added to both
	/// lists and its controller hash is saved under that number.
	/// </summary>
	public CCPlayer SpawnPlayer(InputDevice inputDevice)
    {
        // The position is found before the new player exists, so outside deathmatch the player
        // appears above a teammate who is already alive.
        Vector2 spawnPosition = this.FindPlayerSpawnPosition();
		var go = Instantiate(playerSpinePrefab, spawnPosition, Quaternion.identity);
        go.transform.parent = poolManager.getDefaultPoolObjectParent();
		go.name = playerSpinePrefab.name + "-" + (playerList.Count + 1);
		var player = go.GetComponent<CCPlayer>();
		player.number = playerList.Count;
		player.inputDevice = inputDevice;
		var playerController = go.GetComponent<CCPlayerController>();
		playerController.player = player;
		playerController.inputDevice = inputDevice;
		playerController.InitValues();
		playerList.Add(player);
		cameraFollowList.Add(player);
		SaveControllerForPlayer(player);
		return player;
	}

	/// <summary>
	/// The hash includes the device's current index, so the same controller in another slot gives a
	/// different hash.
	/// </summary>
	public void SaveControllerForPlayer(CCPlayer player)
	{
		CCDataManager.SaveControllerForPlayer(player.number, CCUtils.Md5Sum(player.inputDevice.Meta + GetInputDevicePositionInDevicesArray(player.inputDevice)));
	}

	/// <summary>
	/// Re-adds the player to camera following, which PlayerDies removed it from, before moving and
	/// resetting it.
	/// </summary>
	public void RespawnPlayer(CCPlayer player)
	{
		cameraFollowList.Add(player);

		player.transform.position = this.FindPlayerSpawnPosition();
		player.Reset();
	}

	/// <summary>
	/// Starts at a random PlayerSpawnPosition object, or at the origin if there is none. Outside
	/// deathmatch, a living camera-followed player overrides that position so teammates rejoin the
	/// action. One unit up is always added, so a spawn at (3,0) gives (3,1).
	/// </summary>
	public Vector2 FindPlayerSpawnPosition()
    {
        Vector2 spawnPosition = Vector2.zero;
        GameObject spawnObject = null;
        GameObject[] spawnObjects = GameObject.FindGameObjectsWithTag("PlayerSpawnPosition");
        if (spawnObjects.Length > 0)
        {
            spawnObject = spawnObjects[UnityEngine.Random.Range(0, spawnObjects.Length)];
        }

        if (spawnObject != null)
        {
            spawnPosition = spawnObject.transform.position;
        }

        if (gameMode != GameMode.DEATHMATCH && GetFirstAlivePlayer() != null)
        {
            spawnPosition = GetFirstAlivePlayer().transform.position;
        }

        spawnPosition += Vector2.up;

        return spawnPosition;
    }

    /// <summary>
    /// Searches cameraFollowList rather than playerList, so dead players are skipped; returns the
    /// first ready player in join order.
    /// </summary>
    public CCPlayer GetFirstAlivePlayer()
    {
        foreach (var player in cameraFollowList)
        {
            if (player.ready)
            {
                return player;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts the players in playerList whose ready flag is set.
    /// </summary>
    public int GetAlivePlayerCount()
    {
        return playerList.FindAll(player => player.ready).Count;
    }

    public int GetPlayerCount()
    {
        return playerList.Count;
    }

    /// <summary>
    /// Clears the player's saved controller slot and removes it from both lists before destroying
    /// it.
    /// </summary>
    public void RemovePlayer(CCPlayer player)
    {
        CCDataManager.SaveControllerForPlayer(player.number, string.Empty);
        playerList.Remove(player);
        cameraFollowList.Remove(player);
        player.CCDestroy();
    }

    /// <summary>
    /// Counts the death, stops the camera from following the player, and attaches the respawn
    /// behaviour. When no player is ready, the level reloads after 0.6 s if restartOnDeath is set;
    /// otherwise every CCObject is reset in place.
    /// </summary>
    public void PlayerDies(CCPlayer player)
    {
        statsManager.PlayerDies();
        cameraFollowList.Remove(player);
        player.gameObject.AddComponent<CCPlayerRespawnBehaviour>();

        if (GetAlivePlayerCount() == 0)
        {
            if (restartOnDeath)
            {
                // Invoke calls the method by name, so Restart must keep its name.
                Invoke("Restart", 0.6f);
            }
            else
            {
                ResetGameObjects();
            }
        }
    }

    /// <summary>
    /// Each pickup adds one entry, and the GUI shows how many keys of that type are held.
    /// </summary>
    public void PlayerCollectKey(CCKey.KeyType keyType)
    {
        collectedKeys.Add(keyType);
        UpdateKeyInGUI(keyType);
    }

    /// <summary>
    /// Removes one matching key if there is one, so two red keys become one. The GUI is updated
    /// even when no key was held.
    /// </summary>
    public void PlayerConsumeKey(CCKey.KeyType keyType)
    {
        if (PlayerHasRightKey(keyType))
        {
            collectedKeys.RemoveAt(FindKeyPosition(keyType));
        }
        UpdateKeyInGUI(keyType);
    }

    /// <summary>
    /// Counts held keys of this type by scanning the whole list.
    /// </summary>
    public void UpdateKeyInGUI(CCKey.KeyType keyType)
    {
        int amount = 0;
        foreach (var key in this.collectedKeys)
        {
            if (key == keyType)
            {
                amount++;
            }
        }

        CCGuiManager.GetInstance().GetItemGrid().UpdateItem(keyType, amount);
    }

    public bool PlayerHasRightKey(CCKey.KeyType keyType)
    {
        return (FindKeyPosition(keyType) != -1);
    }

    /// <summary>
    /// Returns -1 when no key of that type is held.
    /// </summary>
    public int FindKeyPosition(CCKey.KeyType keyType)
    {
        for (var i = 0; i < collectedKeys.Count; i++)
        {
            if (collectedKeys[i] == keyType)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Sets the saved skip flag so the reloaded scene's GameModeNormal skips the mission overlay
    /// once, then reloads the current scene.
    /// </summary>
    public void Restart()
    {
        CCDataManager.SaveSkipMenu(true);
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Time.timeScale is left unchanged. Instead the input manager, each player and each active
    /// pooled object pause themselves.
    /// </summary>
    public void Pause()
    {
        paused = true;
        ccInputManager.OnPause();

        foreach (CCPlayer player in playerList)
        {
            player.OnPause();
        }

        foreach (CCObject ccObject in poolManager.getActivePoolObjects())
        {
            ccObject.OnPause();
        }
    }

    /// <summary>
    /// Input resumes after players and objects. Every call schedules SpawnPlayerWithDelay after
    /// startDelay, which does nothing once a player exists.
    /// </summary>
    public void Resume()
    {
        paused = false;
        foreach (var player in playerList)
        {
            player.OnResume();
        }
        foreach (CCObject ccObject in poolManager.getActivePoolObjects())
        {
            ccObject.OnResume();
        }
        ccInputManager.OnResume();
        Invoke("SpawnPlayerWithDelay", startDelay);
    }

    /// <summary>
    /// Only outside the editor: when called with false while play is running, it opens the mission
    /// overlay.
    /// </summary>
    private void OnApplicationPause(bool inForeground)
    {
        if (!Application.isEditor)
        {
            Debug.Log("Pause " + inForeground);
            CCGuiManager guiManager = CCGuiManager.GetInstance();
            if (!inForeground)
            {
                if (!paused)
                {
                    guiManager.OpenMissionOverlay();
                }
            }
        }
    }

    /// <summary>
    /// Desktop only: losing focus while play is running opens the mission overlay.
    /// </summary>
    private void OnApplicationFocus(bool focused)
    {
        if (!Application.isEditor)
        {
            if (Application.isMobilePlatform == false)
            {
                CCGuiManager guiManager = CCGuiManager.GetInstance();
                if (!focused)
                {
                    if (!paused)
                    {
                        guiManager.OpenMissionOverlay();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fallback for when StartMap spawned nobody. It uses InControl's active device, or the first
    /// listed device when there is no active one. The new player is resumed at once because it
    /// missed the Resume pass over playerList.
    /// </summary>
    public void SpawnPlayerWithDelay()
    {
        if (playerList.Count <= 0)
        {
            InputDevice device = InputDevice.Null;
            if (InputManager.ActiveDevice == InputDevice.Null && InputManager.Devices.Count > 0)
            {
                device = InputManager.Devices[0];
            }
            else
            {
                device = InputManager.ActiveDevice;
            }
            if (device != InputDevice.Null)
            {
                SpawnPlayer(device).OnResume();
            }
        }
    }

    public CCInputManager GetInputManager()
    {
        return ccInputManager;
    }

    /// <summary>
    /// Resets every CCObject in the scene once; the flag makes a nested call during the loop do
    /// nothing.
    /// </summary>
    private void ResetGameObjects()
    {
        if (!this.resetInProgress)
        {
            this.resetInProgress = true;
            var ccObjects = (FindObjectsOfType(typeof (CCObject)) as CCObject[]);

            for (var i = 0; i < ccObjects.Length; i++)
            {
                ccObjects[i].Reset();
            }

            this.resetInProgress = false;
        }
    }

    /// <summary>
    /// Fades the music out instead of stopping it at once. Every 0.25 s the volume drops by 0.1, so
    /// from full volume it stops after ten steps, about 2.5 s.
    /// </summary>
    internal void StopMusic()
    {
        InvokeRepeating("FadeMusicOut", 0.25f, 0.25f);
    }

    /// <summary>
    /// Stops playback and cancels the repeat once the volume reaches zero; AudioSource keeps volume
    /// from going below 0.
    /// </summary>
    private void FadeMusicOut()
    {
        GetComponent<AudioSource>().volume -= 0.1f;
        if (GetComponent<AudioSource>().volume <= 0)
        {
            GetComponent<AudioSource>().Stop();
            CancelInvoke("FadeMusicOut");
        }
    }

    public void BeforeOpeningOverlay()
    {
    }

    public void AfterOpeningOverlay()
    {
        this.ccInputManager.CustomEnable();
    }

    public void BeforeClosingOverlay()
    {
    }

    public void AfterClosingOverlay()
    {
    }

    /// <summary>
    /// Pushes changed control bindings to the controller of every current player.
    /// </summary>
    public void UpdatePlayerBindingsIngame()
    {
        foreach (CCPlayer player in playerList)
        {
            player.GetComponent<CCPlayerController>().UpdateBindings();
        }
    }
}
