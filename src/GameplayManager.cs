/*
 * Runs one play session level by level. OnEnable hooks handlers onto events from the wave, level
 * and ground-enemy managers, the UI, the mega bomb and the player, and OnDisable removes each of
 * them. A level loads as a chain of events: all enemies spawned, then tiles loaded, then ground
 * targets loaded, then ContinueLoadingLevelStuff, then EnableArea. Phase flags (starting,
 * mid-level before the boss, end) decide which speech a skip touch cancels. A single shared
 * position tween moves the player, and each step replaces its onFinished callback. When the final
 * speech ends, the level index goes up, the unlock is saved, and either the end screen or the UI's
 * three load-next-level steps follow.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Awake fetches BulletRootManager, BonusItemsManager, GroundEnemyManager and WaveManager with
/// GetComponent, so all four must sit on this GameObject. Unity runs Awake before OnEnable, which
/// is why the subscriptions can use them.
/// </summary>
public class GameplayManager : MonoBehaviour 
{
	public GameObject MainCameraGO;
	public LevelManager levelManager;
	public CameraPivot_CameraRelative cameraPivotForPlayer;
	public GameObject colliderPlaneForTouches;
	public GameUI gameUI;
	public PlayerManager thePlayer;
	public MegaBomb megaBomb;
	public GameObject snowParticlesEffect;
    public GameObject rainParticlesEffect;
    public GameObject pathsGroupGO;

	/// <summary>
	/// Scroll and bullet speed used when a boss appears on a level that does not stop on it.
	/// EnableScroll uses half of it: 0.8 * 0.5 = 0.4.
	/// </summary>
	public float levelSlowDownSpeed = 0.8f;
    /// <summary>
    /// Target the player tweens to when it comes on screen. The touch collider plane is placed 1
    /// unit below its y.
    /// </summary>
    public Vector3 InitPlayerPosition = new Vector3(-8f,6f,1f);
	/// <summary>
	/// PlayerOutAfterDelay teleports the player here after the exit tween.
	/// </summary>
	public Vector3 PlayerOffScreenPosition = new Vector3(-22f,16f,6f);
    /// <summary>
    /// Exit-tween target when a level is finished.
    /// </summary>
    public Vector3 PlayerOutsideEndLevelPosition = new Vector3(38f,10f,6f);
    /// <summary>
    /// Captured in Start and written back in ContinueLoadingLevelStuff, so each load resets the
    /// camera pivot.
    /// </summary>
    private Vector3 cameraPivotInitPosition = Vector3.zero;

    /// <summary>
    /// The only tween that moves the player. EventDelegate.Set replaces any earlier onFinished
    /// callback, and NullDelegateTween is set to clear it.
    /// </summary>
    private TweenPosition playerTweenPos;
	private GroundEnemyManager groundEnemyManager;
	private WaveManager waveManager;
	private BulletRootManager bulletManager;
	private BonusItemsManager bonusItemsManager;

	/// <summary>
	/// Zero-based level index, copied from RootGameManager in Awake and incremented when a level
	/// ends. Analytics report it plus one, so index 0 is sent as "1".
	/// </summary>
	private int currentLevelNumber;

	/// <summary>
	/// Gates SkipDialogs entirely. It is set when the UI text area goes away and cleared in the
	/// first load-next-level step.
	/// </summary>
	private bool enableTouches;
    /// <summary>
    /// These three phase flags select which branch of SkipDialogs handles a touch.
    /// </summary>
    private bool isStartingLevel;
	private bool isMidLevel;
	private bool isEndLevel;
	private bool playerIsOnScreen;
    private bool spawnPlayer;
	/// <summary>
	/// Set once a skip or cinematic has been handled, so a second touch does nothing until a later
	/// step clears it.
	/// </summary>
	private bool skipDialogs;
	/// <summary>
	/// This flag and scrollLevel4Finished form a latch. Whichever of LevelScrollFullyStopped and
	/// HandleE_EvntCinematicLevel4Ended runs second spawns the ground boss.
	/// </summary>
	private bool scrollLevelStopped;
    private bool scrollLevel4Finished;

	/// <summary>
	/// While set, UpdateScore doubles every score it passes on.
	/// </summary>
	private bool doubleScoreEnabled;
	/// <summary>
	/// Timers advance only while this is true. The level-end handler clears it so it runs once, and
	/// ContinueLoadingLevelStuff sets it again.
	/// </summary>
	private bool gameRunning = true;

	/// <summary>
	/// Power-ups picked up in the current level. It is compared with the number of waves carrying a
	/// bonus and reset when the level ends.
	/// </summary>
	private int totalWaveBonusPickedUp;
	/// <summary>
	/// Levels finished in this session. It is compared with the game's total to grant achievement
	/// 0.
	/// </summary>
	private int numberOfLevelsCompleted;

	/// <summary>
	/// These two flags change what Escape does in Update.
	/// </summary>
	private bool isGameOver;
	private bool isEndGameScreen;
    /// <summary>
    /// Latch for the level-8 boss fight. The fight starts from whichever of
    /// HandleE_EvntCinematicLevel8Ended and EnableBossFightLevel8 sets its flag second. Only
    /// RestartGame clears both flags.
    /// </summary>
    private bool dialogFinished;
    private bool bossReady;
	
	
	/// <summary>
	/// The first two Escape branches require neither game over nor the end screen. On those screens
	/// Escape therefore always exits, paused or not.
	/// </summary>
	void Update () 
	{
		if(!RootGameManager.instance.gameinPause && gameRunning)
		{
			// Every TimerManager callback in this class (EnablePlayer, EnableArea, boss
			// activation) waits on this call, so pausing freezes them too.
			TimerManager.UpdateTimers();
		}

		if(!RootGameManager.instance.gameinPause && !isGameOver && !isEndGameScreen && Input.GetKeyDown(KeyCode.Escape))
		{
			gameUI.PauseGame();
		}
		else if(RootGameManager.instance.gameinPause && !isGameOver && !isEndGameScreen && Input.GetKeyDown(KeyCode.Escape))
		{
			gameUI.ContinueGame();
		}
		else if(isGameOver && Input.GetKeyDown(KeyCode.Escape))
		{
			gameUI.ExitGame();
		}
		else if(isEndGameScreen && Input.GetKeyDown(KeyCode.Escape))
		{
			gameUI.ExitGame();
		}
	}
	
	void Awake() 
	{
		RootGameManager.instance.thePlayer = thePlayer;

		currentLevelNumber = (RootGameManager.instance.currentLevelNumber);
		bulletManager = GetComponent<BulletRootManager>();
		bulletManager.thePlayer = RootGameManager.instance.thePlayer;
		RootGameManager.instance.bulletManagerGlobal = bulletManager;
		bonusItemsManager = GetComponent<BonusItemsManager>();
		groundEnemyManager = GetComponent<GroundEnemyManager>();
		waveManager = GetComponent<WaveManager>();
	}
	
	/// <summary>
	/// Turns both weather effects off, then turns one back on for its level band, but only when
	/// qualityValue is exactly 1. The music bank loaded depends on the index: 0 to 3, 4 to 7 and 8
	/// to 11 each get their own track, and indices 3, 7 and 11 also load the boss track. An index
	/// above 11 loads no music here.
	/// </summary>
	void Start() 
	{
        rainParticlesEffect.SetActive(false);
        snowParticlesEffect.SetActive(false);

        playerTweenPos = thePlayer.GetComponent<TweenPosition>();
		// Saved before any level load moves the pivot.
		cameraPivotInitPosition = cameraPivotForPlayer.transform.localPosition;

		switch (currentLevelNumber)
		{
			case 0:
			case 1:
			case 2:
            {
                SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic1, 0.8f, true);
            }
			break;
			case 3:
			{
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic1, 0.8f, true);
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusicBoss, 0.8f, true);
			}
			break;
			case 4:
			case 5:
			case 6:
			{
				if(RootGameManager.instance.qualityValue == 1f)
				{
					rainParticlesEffect.SetActive(true);
				}
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic2, 0.8f, true);
			}
			break;
			case 7:
			{
				if(RootGameManager.instance.qualityValue == 1f)
				{
					rainParticlesEffect.SetActive(true);
				}
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic2, 0.8f, true);
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusicBoss, 0.8f, true);
			}
			break;
			case 8:
			case 9:
			case 10:
			{
				if(RootGameManager.instance.qualityValue == 1f)
				{
					snowParticlesEffect.SetActive(true);
				}
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic3, 0.8f, true);
			}
			break;
			case 11:
			{
				if(RootGameManager.instance.qualityValue == 1f)
				{
					snowParticlesEffect.SetActive(true);
				}
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic3, 0.8f, true);
				SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusicBoss, 0.8f, true);
			}
			break;
		}

		if(RootGameManager.instance.musicEnabled)
		{
			// Fades out the menu music over 2 seconds, starting from its current volume.
			StartCoroutine(SoundManager.instance.FadeAudio(2f,SoundsGame.instance.menuMusic,SoundManager.instance.GetMusicVolume(SoundsGame.instance.menuMusic),true,Fade.Out));
		}

		// The player starts in the intro state. EnablePlayer later calls DeActivateIntro to hand
		// control back.
		thePlayer.ActivateIntro();
	}

	/// <summary>
	/// Both enemy managers route kills to UpdateScore, and both boss-destroyed events go to
	/// EnableFinalMessages, so air and ground bosses end a level the same way.
	/// </summary>
	void OnEnable()
	{
		waveManager.E_EvntSentEnemyDead += UpdateScore;
		waveManager.E_EvntWaveLevelComplete += LevelBossAppear;
		waveManager.E_EvntWaveLevelBossDestroyed += EnableFinalMessages;
		waveManager.E_EvntAllEnemiesSpawnned += StartLevelProcess;
        waveManager.E_EvntWaveIsAnEvent += HandleE_EvntWaveIsAnEvent;

		levelManager.E_EvntLevelLoaded += LevelTilesLoaded;
		levelManager.E_EvntLevelSlowDownStopped += LevelSlowDownStopped;
		levelManager.E_EvntLevelFullyStopped += LevelScrollFullyStopped;
		
		groundEnemyManager.E_EvntGroundLevelBossDestroyed += EnableFinalMessages;
		groundEnemyManager.E_EvntGroundManagerLoaded += LevelGroundTargetsLoaded;
		groundEnemyManager.E_EvntSentEnemyDead += UpdateScore;
		groundEnemyManager.E_EvntGroundCinematicsBoss += LevelCinematicAfterDialogs;
        groundEnemyManager.E_EvntEnableBossFightLevel8 += EnableBossFightLevel8;
		groundEnemyManager.E_EvntActivateScroll += EnableScroll;
		groundEnemyManager.E_EvntDeactivateScroll += DisableScroll;
		groundEnemyManager.E_EvntFinalBossAppear += FinalBossAppear;
		
		megaBomb.E_EvntMegaBombFinished += FinishedSpecialAttack;
		gameUI.E_EvntRestartGame += RestartGame;
		gameUI.E_EvntTextAreaGone += HandleE_EvntTextAreaGone;
		gameUI.E_EvntMoreSpeech += HandleE_EvntMoreSpeech;
		gameUI.E_EvntSpeechFinished += HandleE_EvntSpeechFinished;
		gameUI.E_EvntSpeechPriorBossEnded += HandleE_EvntSpeechPriorBossFinished;
		gameUI.E_EvntSpeechFinalBossKilled += HandleE_EvntSpeechFinalBossKilled;
		gameUI.E_EvntSpeechFinalBossKilledEnd += HandleE_EvntSpeechFinalBossKilledEnd;
		gameUI.E_EvntCinematicLevel4Ended += HandleE_EvntCinematicLevel4Ended;
		gameUI.E_EvntCinematicLevel4BossFight += HandleE_EvntCinematicLevel4BossFight;
        gameUI.E_EvntCinematicLevel8Ended += HandleE_EvntCinematicLevel8Ended;
		gameUI.E_EvntCinematicLevel12Ended +=HandleE_EvntCinematicLevel12Ended;
		gameUI.E_EvntLoadNewLevelStep1 += HandleE_EvntLoadNewLevelStep1;
		gameUI.E_EvntLoadNewLevelStep2 += HandleE_EvntLoadNewLevelStep2;
		gameUI.E_EvntLoadNewLevelStep3 += HandleE_EvntLoadNewLevelStep3;
		
		thePlayer.E_EvntPlayerDamaged += UpdateLifeBar;
		thePlayer.E_EvntPlayerIsDead += RestoreHealthBarAfterPlayerDead;
		thePlayer.E_EvntPlayerGameOver += ShowGameOverText;
		thePlayer.E_EvntPlayerGotPowerUp += PowerUpEnabled;
		thePlayer.E_EvntPlayerAddedBomb += UpdateMissileCounter;
		thePlayer.E_EvntPlayerUsedSpecialAttack += UsedPlayerSpecialAttack;
		thePlayer.E_EvntPlayerPowerUpDoubleScoreDisabled += PowerupDoubleScoreDisabled;
		thePlayer.E_EvntPlayerHasMissiles += ActiveMissilePlayer;
		thePlayer.E_EvntPlayerHasNOMissiles += DeActiveMissilePlayer;
	}

	/// <summary>
	/// Removes each handler added in OnEnable, so disabling and re-enabling the object does not
	/// subscribe anything twice.
	/// </summary>
	void OnDisable()
	{
		waveManager.E_EvntSentEnemyDead -= UpdateScore;
		waveManager.E_EvntWaveLevelBossDestroyed -= EnableFinalMessages;
		waveManager.E_EvntWaveLevelComplete -= LevelBossAppear;
		waveManager.E_EvntAllEnemiesSpawnned -= StartLevelProcess;
        waveManager.E_EvntWaveIsAnEvent -= HandleE_EvntWaveIsAnEvent;
		
		levelManager.E_EvntLevelLoaded -= LevelTilesLoaded;
		levelManager.E_EvntLevelSlowDownStopped -= LevelSlowDownStopped;
		levelManager.E_EvntLevelFullyStopped -= LevelScrollFullyStopped;

		groundEnemyManager.E_EvntGroundLevelBossDestroyed -= EnableFinalMessages;
		groundEnemyManager.E_EvntGroundManagerLoaded -= LevelGroundTargetsLoaded;
		groundEnemyManager.E_EvntSentEnemyDead -= UpdateScore;
		groundEnemyManager.E_EvntGroundCinematicsBoss -= LevelCinematicAfterDialogs;
        groundEnemyManager.E_EvntEnableBossFightLevel8 -= EnableBossFightLevel8;
		groundEnemyManager.E_EvntActivateScroll -= EnableScroll;
		groundEnemyManager.E_EvntDeactivateScroll -= DisableScroll;
		groundEnemyManager.E_EvntFinalBossAppear -= FinalBossAppear;
		
		thePlayer.E_EvntPlayerDamaged -= UpdateLifeBar;
		thePlayer.E_EvntPlayerIsDead -= RestoreHealthBarAfterPlayerDead;
		thePlayer.E_EvntPlayerGameOver -= ShowGameOverText;
		thePlayer.E_EvntPlayerGotPowerUp -= PowerUpEnabled;
		thePlayer.E_EvntPlayerAddedBomb -= UpdateMissileCounter;
		thePlayer.E_EvntPlayerUsedSpecialAttack -= UsedPlayerSpecialAttack;
		thePlayer.E_EvntPlayerPowerUpDoubleScoreDisabled -= PowerupDoubleScoreDisabled;
		thePlayer.E_EvntPlayerHasMissiles -= ActiveMissilePlayer;
		thePlayer.E_EvntPlayerHasNOMissiles -= DeActiveMissilePlayer;
		
		megaBomb.E_EvntMegaBombFinished -= FinishedSpecialAttack;
		gameUI.E_EvntRestartGame -= RestartGame;
		gameUI.E_EvntTextAreaGone -= HandleE_EvntTextAreaGone;
		gameUI.E_EvntMoreSpeech -= HandleE_EvntMoreSpeech;
		gameUI.E_EvntSpeechFinished -= HandleE_EvntSpeechFinished;
		gameUI.E_EvntSpeechPriorBossEnded -= HandleE_EvntSpeechPriorBossFinished;
		gameUI.E_EvntSpeechFinalBossKilled -= HandleE_EvntSpeechFinalBossKilled;
		gameUI.E_EvntSpeechFinalBossKilledEnd -= HandleE_EvntSpeechFinalBossKilledEnd;
		gameUI.E_EvntCinematicLevel4Ended -= HandleE_EvntCinematicLevel4Ended;
		gameUI.E_EvntCinematicLevel4BossFight -= HandleE_EvntCinematicLevel4BossFight;
        gameUI.E_EvntCinematicLevel8Ended -= HandleE_EvntCinematicLevel8Ended;
		gameUI.E_EvntCinematicLevel12Ended -=HandleE_EvntCinematicLevel12Ended;
		gameUI.E_EvntLoadNewLevelStep1 -= HandleE_EvntLoadNewLevelStep1;
		gameUI.E_EvntLoadNewLevelStep2 -= HandleE_EvntLoadNewLevelStep2;
		gameUI.E_EvntLoadNewLevelStep3 -= HandleE_EvntLoadNewLevelStep3;
		
	}


	void OnDestroy()
	{
		bonusItemsManager = null;
		playerTweenPos = null;
		cameraPivotForPlayer = null;
		groundEnemyManager = null;
		levelManager = null;
		waveManager = null;
		thePlayer = null;
		bulletManager = null;
		megaBomb = null;
	}

	/// <summary>
	/// Runs 0.08 seconds after the final speech ends, through Invoke by name. Renaming this method
	/// breaks that string call, and the same holds for every method passed to Invoke in this class.
	/// </summary>
	void CleanTimersAndObjects()
	{
		TimerManager.DestroyAndCleanUp();
		waveManager.ClearAllWaves();
    }

	/// <summary>
	/// Clears skipDialogs and enters the end phase, so the final speech can be cut short by the
	/// isEndLevel branch of SkipDialogs.
	/// </summary>
	void EnableFinalMessages()
	{
        skipDialogs = false;
		isEndLevel = true;

		thePlayer.ActivateIntro();
		
		gameUI.EnableFinalMessages();
	}

	/// <summary>
	/// Acts only for indices 3, 7 and 11; any other level does nothing here.
	/// </summary>
	void LevelCinematicAfterDialogs()
	{
		switch(RootGameManager.instance.currentLevelNumber)
		{
			case 3:
			{
				gameUI.LevelCinematicAfterDialogs();
			}
			break;
			case 7:
			{
				skipDialogs = true;
				thePlayer.ActivateIntro();
				gameUI.EnableCinematicMessages();
			}
			break;
			case 11:
			{
				// Clearing all three phase flags sends the next skip touch to the index-11 branch
				// of SkipDialogs.
				isMidLevel = false;
				isStartingLevel = false;
				isEndLevel = false;
				skipDialogs = false;
				
				thePlayer.ActivateIntro();
				
				gameUI.EnableCinematicMessages();
				
				EventDelegate.Set(playerTweenPos.onFinished, SetPlayerInitialPosition);							
				playerTweenPos.from = (thePlayer.GetPlayerPosition());
				// Moves 3.5 units right and down to y = 0, keeping z. With the default start
				// (-8,6,1) the target is (-4.5,0,1).
				playerTweenPos.to = (new Vector3((thePlayer.GetPlayerPosition().x + 3.5f),0f,thePlayer.GetPlayerPosition().z));
				playerTweenPos.ResetToBeginning();
				playerTweenPos.PlayForward();
			}
			break;
		}
	}

	/// <summary>
	/// Restores the initial scroll speed and flies the player from wherever it is to
	/// InitPlayerPosition. ActivatePlayer runs when the tween ends.
	/// </summary>
	void HandleE_EvntMoreSpeech ()
	{
		levelManager.SetLevelNewSpeed(levelManager.GetInitialSpeed());
			
		spawnPlayer = true;

		EventDelegate.Set(playerTweenPos.onFinished, ActivatePlayer);
		
		playerTweenPos.eventReceiver = gameObject;
		playerTweenPos.from = (thePlayer.GetPlayerPosition());

		// Puts the paths group back at y = 0 and z = 0, undoing the offset the index-7 boss intro
		// applies.
		pathsGroupGO.transform.position = new Vector3(pathsGroupGO.transform.position.x,0f,0f);

		playerTweenPos.to = (InitPlayerPosition);

		playerTweenPos.ResetToBeginning();
		playerTweenPos.PlayForward();
    }

	/// <summary>
	/// Starts the level proper: camera follow, section 2 of the level and the enemy waves. If the
	/// tween is still running, enabling the player is left to its current onFinished callback.
	/// </summary>
	void HandleE_EvntSpeechFinished ()
	{
		levelManager.SetLevelNewSpeed(levelManager.GetInitialSpeed());
		
		gameUI.StartLevelAfterSpeech();
		skipDialogs = false;
		cameraPivotForPlayer.ActivateFollowTarget();
		
		levelManager.ChangeSection(2);
		waveManager.StartWaves();

		gameUI.StartLevelAfterSpeech();

		if(!playerTweenPos.enabled)
		{
			// The short delay lets the UI switch before the player regains control.
			TimerManager.StartTimer(0.15f, EnablePlayer);
		}
    }

	/// <summary>
	/// An air boss spawns straight from the wave manager. A ground boss is handled per level: index
	/// 3 hides the speech and starts a cinematic 0.4 seconds later, index 7 restores the player and
	/// wakes the brain boss, and index 11 only restores the player. Every path then clears enemy
	/// bullets and the shield.
	/// </summary>
	void HandleE_EvntSpeechPriorBossFinished ()
	{		
	    isMidLevel = false;
		
	    if(!(levelManager.bossIsGroundBased))
	    {
		    gameUI.StartLevelAfterSpeech();
		    waveManager.SpawnFinalLevelBoss();
            thePlayer.DeActivateIntro();
	    }
		else
		{
			switch(RootGameManager.instance.currentLevelNumber)
			{
				case 3:
				{
					gameUI.HideSpeechGameObject();
					Invoke("EnableCinematicMessages",0.4f);
				}
				break;
				case 7:
				{
					SetPlayerActiveAgain();
					cameraPivotForPlayer.ActivateFollowTarget();
					
					gameUI.StartLevelAfterSpeech();
					
					groundEnemyManager.ActivateBrainBoss();
				}
				break;
				case 11:
				{
					SetPlayerActiveAgain();
					cameraPivotForPlayer.ActivateFollowTarget();
					
					gameUI.StartLevelAfterSpeech();
				}
				break;
			}
			
		}

		bulletManager.RemoveBulletsFromScreen();
		thePlayer.DeactiveShieldPowerOnCutScenes();
	}

	/// <summary>
	/// Every call puts the player into intro state, but the cinematic and the ground init sequence
	/// run only for index 3.
	/// </summary>
	void EnableCinematicMessages()
	{
		skipDialogs = true;
		
		thePlayer.ActivateIntro();

		if(RootGameManager.instance.currentLevelNumber == 3)
		{
			gameUI.EnableCinematicMessages();
			groundEnemyManager.ActivateInitSequence();
		}
	}

	void HandleE_EvntSpeechFinalBossKilled ()
	{
		cameraPivotForPlayer.DeActivateFollowTarget();
		thePlayer.ActivateIntro();
	}

	/// <summary>
	/// The gameRunning guard makes a repeated event a no-op, so the level index cannot advance
	/// twice. Example: ending index 3 stores 4 as the current level. A purchased game either shows
	/// the end screen after 0.5 seconds when no more levels load, or fades to black. An unpurchased
	/// game only raises the unlock, and PlayerOutScene shows the end screen once the exit tween
	/// ends.
	/// </summary>
	void HandleE_EvntSpeechFinalBossKilledEnd ()
	{		
		if(gameRunning)
		{
            thePlayer.ActivateIntro();
			
		    // Also stops Update from advancing timers from this point on.
		    gameRunning = false;
			
			Invoke("CleanTimersAndObjects", 0.08f);
			
			EventDelegate.Set(playerTweenPos.onFinished, PlayerOutScene);			
			playerTweenPos.from = (thePlayer.transform.position);
			playerTweenPos.to = (PlayerOutsideEndLevelPosition);
			playerTweenPos.ResetToBeginning();
			playerTweenPos.PlayForward();
			
			currentLevelNumber++;

			numberOfLevelsCompleted++;
			totalWaveBonusPickedUp = 0;

			RootGameManager.instance.currentLevelNumber = currentLevelNumber;
			
			if(RootGameManager.instance.gamePurchased)
			{
				if(!RootGameManager.instance.CheckIfWeLoadMoreLevels())
				{
                    RootGameManager.instance.dataSaved.levelUnlocked = Mathf.Max(RootGameManager.instance.dataSaved.levelUnlocked, currentLevelNumber);
					RootGameManager.instance.SavePreferencesValues();

					RootGameManager.instance.gameinDialogs = false;
					Invoke("ShowEndGameScreen", 0.5f);

					// Counts only levels finished since this object awoke, so the achievement
					// needs every level played in one session.
					if(numberOfLevelsCompleted >= RootGameManager.instance.GetTotalLevelsInGame())
					{
						AchievementsAndLeaderBoardsManager.instance.CheckForAchievementCompletion(0);
					}
				}
				else
				{
					// A replayed earlier level keeps the unlock already reached.
					RootGameManager.instance.dataSaved.levelUnlocked = Mathf.Max(RootGameManager.instance.dataSaved.levelUnlocked, currentLevelNumber);
					RootGameManager.instance.SavePreferencesValues();

					gameUI.TransitionToBlackScreen();
				}
			}
			else
			{
                // Only raises the unlock, so replaying an early level never lowers it.
                if (RootGameManager.instance.dataSaved.levelUnlocked < currentLevelNumber)
				{
                    RootGameManager.instance.dataSaved.levelUnlocked = currentLevelNumber;
					RootGameManager.instance.SavePreferencesValues();
				}
			}
		}
	}
	
	/// <summary>
	/// Setting the flag first makes Escape exit from the end screen.
	/// </summary>
	void ShowEndGameScreen()
	{
		isEndGameScreen = true;
		gameUI.ShowEndGame();
	}

	void HandleE_EvntCinematicLevel4Ended ()
	{
		scrollLevel4Finished = true;

		if(scrollLevelStopped)
		{
			groundEnemyManager.SpawnGroundBoss();
			groundEnemyManager.ActivateBossSequence();
		}
		
	}

	/// <summary>
	/// Hands control back to the player and starts the level-4 ground boss.
	/// </summary>
	void HandleE_EvntCinematicLevel4BossFight ()
	{
		thePlayer.DeActivateIntro();
		groundEnemyManager.ActivateBossGround();	
	}
	
	/// <summary>
	/// If the boss is not ready yet, only skipDialogs is cleared. EnableBossFightLevel8 then starts
	/// the fight once it sees dialogFinished.
	/// </summary>
	void HandleE_EvntCinematicLevel8Ended ()
	{
        dialogFinished = true;

        if (bossReady)
        {
            cameraPivotForPlayer.ActivateFollowTarget();

            skipDialogs = false;
            thePlayer.DeActivateIntro();
            gameUI.StartLevelAfterSpeech();
            groundEnemyManager.ActivateBossFightFromGameplay();	
        }
        else
        {
            skipDialogs = false;
        }
		
	}

	void EnableBossFightLevel8 ()
	{
        bossReady = true;

        if (dialogFinished)
        {
            cameraPivotForPlayer.ActivateFollowTarget();

            skipDialogs = false;
            thePlayer.DeActivateIntro();
            gameUI.StartLevelAfterSpeech();
            groundEnemyManager.ActivateBossFightFromGameplay();
        }
        else
        {
            skipDialogs = false;
        }
	}
	
	/// <summary>
	/// If the tween is idle the boss activates at once. Otherwise it waits one full tween duration
	/// from now, not the time the tween has left.
	/// </summary>
	void HandleE_EvntCinematicLevel12Ended ()
	{
		dialogFinished = true;
		
		cameraPivotForPlayer.ActivateFollowTarget();
		
		skipDialogs = false;
		
		gameUI.StartLevelAfterSpeech();
		
		if(!playerTweenPos.enabled)
		{
			ActivateBoss12AfterPlayerTween();
		}
		else
		{
			TimerManager.StartTimer(playerTweenPos.duration,ActivateBoss12AfterPlayerTween);
		}
	}

	void ActivateBoss12AfterPlayerTween()
	{
		thePlayer.DeActivateIntro();
		groundEnemyManager.ActivateBossLevel12();
	}

	/// <summary>
	/// Fades the third level music out over 4.5 seconds and starts boss music 2.5 seconds in, so
	/// the two overlap.
	/// </summary>
	void FinalBossAppear ()
	{
		thePlayer.ActivateIntro();

		StartCoroutine(SoundManager.instance.FadeAudio(4.5f,SoundsGame.instance.gameMusic3,SoundManager.instance.GetMusicVolume(SoundsGame.instance.gameMusic3),true,Fade.Out));
		
		Invoke("PlayBossMusic", 2.5f);
    }

	/// <summary>
	/// Public entry point for a skip. Each branch needs skipDialogs to be false and sets it true,
	/// so one touch cancels at most one speech. The branches are checked in order: starting phase,
	/// mid-level phase (not for index 3), end phase, then the index-11 boss dialog.
	/// </summary>
	public void SkipDialogs()
	{
		if(enableTouches)
		{
			if(!skipDialogs && isStartingLevel)
			{
				isStartingLevel = false;
				
				skipDialogs = true;
				
				gameUI.CancelMoreSpeech();
				
				// Player already in place: the level starts at once.
				if(playerIsOnScreen)
				{
					levelManager.SetLevelNewSpeed(levelManager.GetInitialSpeed());
					gameUI.StartLevelAfterSpeech();
					StartLevelWithPlayerOnScreen();
				}
	            else 
	            {
	                // Player neither in place nor moving: it flies to InitPlayerPosition, and the
	                // level starts when it arrives.
	                if (!playerTweenPos.enabled)
	                {
						levelManager.SetLevelNewSpeed(levelManager.GetInitialSpeed());
						gameUI.HideSpeechGameObject();

	                    EventDelegate.Set(playerTweenPos.onFinished,StartLevelWithPlayerOnScreen);

						playerTweenPos.from = thePlayer.GetPlayerPosition();

						pathsGroupGO.transform.position = new Vector3(pathsGroupGO.transform.position.x,0f,0f);
	                    playerTweenPos.to = (InitPlayerPosition);

						playerTweenPos.ResetToBeginning();
						playerTweenPos.PlayForward();	
	                }
	                else
	                {
	                    // Tween already running: the callback is swapped so that the running tween
	                    // starts the level when it finishes.
	                    playerIsOnScreen = true;
	                    EventDelegate.Set(playerTweenPos.onFinished,StartLevelAfterSpeech);
	                }
				}
			}
			else if(!skipDialogs && isMidLevel)
			{
				if(RootGameManager.instance.currentLevelNumber != 3)
				{
					isMidLevel = false;
					
					skipDialogs = true;
					
					gameUI.CancelEndLevelPriorBossSpeech();
					HandleE_EvntSpeechPriorBossFinished();
				}
			}
			else if(!skipDialogs && isEndLevel)
			{
			    isEndLevel = false;
				
				skipDialogs = true;
				
				gameUI.CancelEndLevelFinalSpeech();
			}
			else if(!skipDialogs && RootGameManager.instance.currentLevelNumber == 11)
			{
				skipDialogs = true;
				gameUI.CancelBossDialogLevel12();
				HandleE_EvntCinematicLevel12Ended();
			}
		}
	}

	/// <summary>
	/// Pausing through RootGameManager stops timers in Update, and isGameOver makes Escape exit.
	/// </summary>
	void GameOver()
	{
		isGameOver = true;
		RootGameManager.instance.gameinPause = true;
	}

	/// <summary>
	/// Stops timers first so no pending callback fires into the half-reset state. It then clears
	/// both boss latches and all phase flags and resets bullets, ground targets, waves, player and
	/// level. The player re-entry is scheduled 1 second later. isGameOver is cleared last, after
	/// the restart is logged and preferences are saved.
	/// </summary>
	void RestartGame()
	{
        TimerManager.StopAllTimers();

		bonusItemsManager.ResetPowerUpsForNextLevel();

		dialogFinished = false;
		bossReady = false;
		scrollLevel4Finished = false;
		scrollLevelStopped = false;

        isStartingLevel = false;
		isMidLevel = false;
		isEndLevel = false;
		isEndGameScreen = false;
		playerIsOnScreen = false;
		
        RootGameManager.instance.RestartGameDelegate();
		
		bulletManager.DeactiveMissile();
		bulletManager.RemoveBulletsFromScreen();
        groundEnemyManager.RestartAllGroundTargets();

        waveManager.RestartAllWaves();
        thePlayer.RestartLevel();
        levelManager.RestartLevel();
        bulletManager.RestartBullets();
		levelManager.SetLevelActive();

		pathsGroupGO.transform.position = new Vector3(pathsGroupGO.transform.position.x,0f,0f);

		// Unpausing on the next line lets the TimerManager-driven re-entry proceed.
		Invoke("CallRestartAndSetPlayer",1f);
		RootGameManager.instance.gameinPause = false;

        int oneBasedLevel = currentLevelNumber + 1;

		Dictionary<string, string>dataToSend = new Dictionary<string,string>();
		dataToSend.Add("RestartGame",oneBasedLevel.ToString());
		FlurryAndroid.logEvent("RestartGameInLevel", dataToSend);

		RootGameManager.instance.SavePreferencesValues();

		isGameOver = false;

	}

	/// <summary>
	/// Flies the player in from (-21.6,23,1), the point EnableArea sends it to, and takes z from
	/// the camera pivot. It starts the tween by enabling the component rather than calling
	/// PlayForward. StartLevelWithPlayerOnScreen runs when the tween ends.
	/// </summary>
	void CallRestartAndSetPlayer()
	{
		playerTweenPos.enabled = true;
		EventDelegate.Set(playerTweenPos.onFinished,StartLevelWithPlayerOnScreen);
		playerTweenPos.from = new Vector3(-21.6f,23f,1f);
		playerTweenPos.to = new Vector3(InitPlayerPosition.x,InitPlayerPosition.y,cameraPivotForPlayer.GetCameraZAxis());
		playerTweenPos.ResetToBeginning();
		playerTweenPos.enabled = true;

		gameUI.CallRestartAndSetPlayer();
	}

	/// <summary>
	/// Example: a kill worth 50 adds 100 while double score is active.
	/// </summary>
	void UpdateScore(int _value)
	{
		if(doubleScoreEnabled)
		{
			gameUI.UpdateScore(_value * 2);
		}
		else
		{
			gameUI.UpdateScore(_value);
		}
		
	}

	void UpdateLifeBar(float _value, bool updateHealth)
	{
		gameUI.UpdateLifeBar(_value,updateHealth);
	}

	void RestoreHealthBarAfterPlayerDead()
	{
		gameUI.RestoreHealthBar();
		bulletManager.DeactiveMissile();
	}

	void ShowGameOverText()
	{
		isGameOver = true;
		cameraPivotForPlayer.DeActivateFollowTarget();
		gameUI.ShowGameOverText();

		FlurryAndroid.endTimedEvent("PlayingTime_Android");
    }

	/// <summary>
	/// The counter grows on every pickup of any type. The achievement check therefore runs on each
	/// pickup once the count reaches the number of bonus waves. Type-specific UI updates come
	/// before the generic power-up display.
	/// </summary>
	void PowerUpEnabled(BonusType theType)
	{
		totalWaveBonusPickedUp++;

		if(totalWaveBonusPickedUp >= waveManager.GetTotalWavesWithBonus())
		{
			AchievementsAndLeaderBoardsManager.instance.CheckForAchievementCompletion((int)AchievementsEnumID.fullblast_GetAllpowerUpsInASingleLevel);
		}

		switch(theType)
		{
			case BonusType.extraLife:
			{
				gameUI.UpdateLivesCounter();
			}
			break;
			case BonusType.megaBomb:
			{
				gameUI.UpdateMissileCounter();
			}
			break;
			case BonusType.doubleScore:
			{
				doubleScoreEnabled = true;
			}
			break;
		default:
			break;
		}

		gameUI.PowerUpEnabled(theType);
	}

	void ActiveMissilePlayer()
	{
		bulletManager.ActiveMissile();
	}

	void DeActiveMissilePlayer()
	{
		bulletManager.DeactiveMissile();
	}

	void PowerupDoubleScoreDisabled()
	{
		doubleScoreEnabled = false;
		gameUI.DisableDoubleScorePowerUp();
	}

	void UpdateMissileCounter()
	{
		gameUI.UpdateMissileCounter();
	}

	/// <summary>
	/// Waves pause only while the level still scrolls. FinishedSpecialAttack resumes them under the
	/// same test, so the pair stays balanced if scrollLevelStopped does not change in between.
	/// </summary>
	void UsedPlayerSpecialAttack()
	{
		if(!scrollLevelStopped)
		{
			waveManager.PauseWaves(true);
		}

		megaBomb.LaunchBomb(bulletManager);
	}

	void FinishedSpecialAttack()
	{
		bulletManager.RemoveBulletsFromScreen();
		
		if(!scrollLevelStopped)
		{
			waveManager.PauseWaves(false);
		}

		gameUI.MegaAttackBombFinished();
	}

	/// <summary>
	/// Opens the skip window: the next touch can now use the starting-phase branch of SkipDialogs.
	/// </summary>
	void HandleE_EvntTextAreaGone ()
	{
		isStartingLevel = true;

		thePlayer.SetMainCameraForPlayer(MainCameraGO);
		enableTouches = true;
    }

	void EnableScroll()
	{
		levelManager.SetLevelNewSpeed(levelSlowDownSpeed * 0.5f);
		levelManager.ResumeScrollMovement();
	}


	/// <summary>
	/// Speed 0 halts the scroll. EnableScroll restarts it at half the slow-down speed.
	/// </summary>
	void DisableScroll()
	{
		levelManager.SetLevelNewSpeed(0f);
	}

	/// <summary>
	/// Empty callback assigned to clear the tween's onFinished so an old step does not run again.
	/// </summary>
	void NullDelegateTween()
	{

	}
	/// <summary>
	/// Places the touch collider 1 unit under the player. A player at y 6 puts the plane at y 5. It
	/// then records the spawn point and returns control after 0.1 seconds.
	/// </summary>
	void ActivatePlayer()
	{
        colliderPlaneForTouches.transform.position = new Vector3(colliderPlaneForTouches.transform.position.x,thePlayer.GetPlayerPosition().y - 1f,colliderPlaneForTouches.transform.position.z);	
		
		thePlayer.SetInitialPosition(thePlayer.GetPlayerPosition());
        playerIsOnScreen = true;
        EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
		TimerManager.StartTimer(0.1f, EnablePlayer);
	}

	/// <summary>
	/// The callback is cleared only after the level starts, so this method runs once per tween.
	/// </summary>
	public void StartLevelWithPlayerOnScreen()
	{
        colliderPlaneForTouches.transform.position = new Vector3(colliderPlaneForTouches.transform.position.x,thePlayer.GetPlayerPosition().y - 1f,colliderPlaneForTouches.transform.position.z);
		
		thePlayer.SetInitialPosition(thePlayer.GetPlayerPosition());

        skipDialogs = false;
        playerIsOnScreen = true;

		HandleE_EvntSpeechFinished();

        EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
	}

	/// <summary>
	/// Used after the prior-boss speech on ground-boss levels. The player stays where it stands,
	/// and that spot becomes its initial position.
	/// </summary>
	void SetPlayerActiveAgain()
	{
		thePlayer.SetInitialPosition(thePlayer.GetPlayerPosition());
		
		playerIsOnScreen = true;
		TimerManager.StartTimer(0.15f, EnablePlayer);
	}

	void SetPlayerInitialPosition()
	{
		colliderPlaneForTouches.transform.position = new Vector3(colliderPlaneForTouches.transform.position.x,thePlayer.GetPlayerPosition().y - 1f,colliderPlaneForTouches.transform.position.z);
        
		thePlayer.SetInitialPosition(thePlayer.GetPlayerPosition());
		EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
	}

	void EnablePlayer()
	{
		thePlayer.DeActivateIntro();
	}

	/// <summary>
	/// First link of the load chain, fired once the wave manager has spawned all enemies.
	/// </summary>
	void StartLevelProcess()
	{
		levelManager.LoadInitLevel();
	}

	void LevelTilesLoaded()
	{
		groundEnemyManager.InstantiateAllGroundTargets();
	}

	/// <summary>
	/// The timer pool is sized at three timers per pooled wave and ground enemy, plus 150. Pools of
	/// 20 and 10 give 60 + 30 + 150 = 240. The rest of the load follows 0.6 seconds later.
	/// </summary>
	void LevelGroundTargetsLoaded()
	{
        levelManager.levelScrollSpeed = 11f;
		levelManager.SetLevelActive();
		bulletManager.InitBulletManager();
		bulletManager.SetExtraBulletSpeed(levelManager.GetInitialSpeed());

		int waveTimers = waveManager.ReturnPoolSize();
		waveTimers = waveTimers * 3;

		int groundTimers = groundEnemyManager.ReturnPoolSize();
		groundTimers = groundTimers * 3;
		
		TimerManager.InitTimerManager(waveTimers + groundTimers + 150);

        Invoke("ContinueLoadingLevelStuff", 0.6f);

		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// EnableArea is a TimerManager timer, and it can only fire because gameRunning and the unpause
	/// are set in this same call.
	/// </summary>
	void ContinueLoadingLevelStuff()
	{
		cameraPivotForPlayer.transform.localPosition = cameraPivotInitPosition;
		
		gameUI.loadingGODestroyObj.SetAndPlayTweenWithValues(0.9f,1.5f);
	
		TimerManager.StartTimer(2.5f, EnableArea);

		RootGameManager.instance.gameinPause = false;
		gameRunning = true;
	}

	/// <summary>
	/// Opens the timed analytics event that ShowGameOverText ends. It resets the phase to starting
	/// and flies the player to the off-screen entry point. If the band's track is not already
	/// playing, it starts at volume 0 and fades in over 2.5 seconds.
	/// </summary>
	void EnableArea()
    {		
		FlurryAndroid.logEvent("PlayingTime_Android",true);

        int oneBasedLevel = currentLevelNumber + 1;

		Dictionary<string, string>dataToSend = new Dictionary<string,string>();
		dataToSend.Add("LevelToPlayInGame",oneBasedLevel.ToString());
		FlurryAndroid.logEvent("LevelToPlayWithinGame", dataToSend);

		skipDialogs = false;
		isStartingLevel = true;
		isMidLevel = false;
		isEndLevel = false;
		isEndGameScreen = false;

		thePlayer.ActivateIntro();
		
		gameUI.EnableArea();
		
		EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
		
		playerTweenPos.from = (thePlayer.GetPlayerPosition());
		playerTweenPos.to = new Vector3(-21.6f,23f,1f);
		playerTweenPos.ResetToBeginning();
		playerTweenPos.PlayForward();

		if(RootGameManager.instance.musicEnabled)
		{
			switch(currentLevelNumber)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				{
					if(!SoundManager.instance.IsAudioPlaying(SoundsGame.instance.gameMusic1))
					{
						SoundManager.instance.ChangeMusicVolume(SoundsGame.instance.gameMusic1,0f);
						SoundManager.instance.PlayMusic(SoundsGame.instance.gameMusic1);
						StartCoroutine(SoundManager.instance.FadeAudio(2.5f,SoundsGame.instance.gameMusic1,SoundsGame.instance.musicVolume,false,Fade.In));
					}
				}
				break;
				case 4:
				case 5:
				case 6:
				case 7:
				{
					if(!SoundManager.instance.IsAudioPlaying(SoundsGame.instance.gameMusic2))
					{
						SoundManager.instance.ChangeMusicVolume(SoundsGame.instance.gameMusic2,0f);
						SoundManager.instance.PlayMusic(SoundsGame.instance.gameMusic2);	
						StartCoroutine(SoundManager.instance.FadeAudio(2.5f,SoundsGame.instance.gameMusic2,SoundsGame.instance.musicVolume,false,Fade.In));
					}
				}
				break;
				case 8:
				case 9:
				case 10:
				case 11:
				{
					if(!SoundManager.instance.IsAudioPlaying(SoundsGame.instance.gameMusic3))
					{
						SoundManager.instance.ChangeMusicVolume(SoundsGame.instance.gameMusic3,0f);
						SoundManager.instance.PlayMusic(SoundsGame.instance.gameMusic3);
						StartCoroutine(SoundManager.instance.FadeAudio(2.5f,SoundsGame.instance.gameMusic3,SoundsGame.instance.musicVolume,false,Fade.In));
					}
				}
				break;
			}
		}
    }

    /// <summary>
    /// Public tween callback set in SkipDialogs. Unlike HandleE_EvntSpeechFinished it keeps the
    /// current scroll speed and always enables the player after 0.15 seconds.
    /// </summary>
    public void StartLevelAfterSpeech()
	{
		gameUI.StartLevelAfterSpeech();
		skipDialogs = false;
		cameraPivotForPlayer.ActivateFollowTarget();

        levelManager.ChangeSection(2);
        waveManager.StartWaves();

		gameUI.StartLevelAfterSpeech();

        thePlayer.SetInitialPosition(thePlayer.GetPlayerPosition());
        
        EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
		TimerManager.StartTimer(0.15f, EnablePlayer);
	}

	/// <summary>
	/// The level either stops on its center tile or slows to levelSlowDownSpeed, with bullets
	/// matched to it. Index 11 skips the prior-boss messages here.
	/// </summary>
	void LevelBossAppear()
	{
		if(levelManager.stopOnBoss)
		{
			levelManager.StopLevelOnCenterTile();
		}
		else
		{
			levelManager.SetLevelNewSpeed(levelSlowDownSpeed);
			bulletManager.SetExtraBulletSpeed(levelSlowDownSpeed);
		}

		if(currentLevelNumber != 11)
		{
			Invoke("EnablePriorBossMessages",0.4f);
		}
	}

	/// <summary>
	/// Skipped if the game ended during the 0.4-second delay. It enters the mid-level phase,
	/// shields the player and plays the boss intro.
	/// </summary>
	void EnablePriorBossMessages()
	{
		if(!isGameOver)
		{
			isStartingLevel = false;
			isMidLevel = true;
			skipDialogs = false;

			thePlayer.ActiveShieldAfterDialogs();
			thePlayer.ActivateIntro();
			gameUI.EnablePriorBossMessages();

			if(levelManager.bossIsGroundBased)
			{
				// Ground bosses add 1.5 to scroll speed and shake the camera. A new CameraShake
				// component is added on each call.
				levelManager.levelScrollSpeed += 1.5f;
					MainCameraGO.AddComponent<CameraShake>().Shake();
			}
			
			if(RootGameManager.instance.musicEnabled)
			{
				switch(currentLevelNumber)
				{
					case 3:
					{
						StartCoroutine(SoundManager.instance.FadeAudio(2f,SoundsGame.instance.gameMusic1,SoundManager.instance.GetMusicVolume(SoundsGame.instance.gameMusic1),true,Fade.Out));
						Invoke("PlayBossMusic", 2f);
					}
					break;
					case 7:
					{
						StartCoroutine(SoundManager.instance.FadeAudio(2f,SoundsGame.instance.gameMusic2,SoundManager.instance.GetMusicVolume(SoundsGame.instance.gameMusic2),true,Fade.Out));
						Invoke("PlayBossMusic", 2f);
					}
					break;
					case 11:
					{
						StartCoroutine(SoundManager.instance.FadeAudio(2f,SoundsGame.instance.gameMusic3,SoundManager.instance.GetMusicVolume(SoundsGame.instance.gameMusic3),true,Fade.Out));
						Invoke("PlayBossMusic", 2f);
					}
					break;
				}
			}
			
			switch(RootGameManager.instance.currentLevelNumber)
			{
				// With defaults the player goes to (-10,2.5,0), the collider plane to y 2 and the
				// paths group to y -2.6. The other levels use (-10,6,0) and y 5.
				case 7:
				{
					groundEnemyManager.SpawnGroundBrainBoss();
					EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
					playerTweenPos.from = new Vector3(thePlayer.GetPlayerPosition().x,thePlayer.GetPlayerPosition().y,thePlayer.GetPlayerPosition().z);
					playerTweenPos.to = (new Vector3(InitPlayerPosition.x -2f ,2.5f, InitPlayerPosition.z -1f));
					playerTweenPos.ResetToBeginning();
					playerTweenPos.PlayForward();

					colliderPlaneForTouches.transform.position = new Vector3(colliderPlaneForTouches.transform.position.x,2f,colliderPlaneForTouches.transform.position.z);
					pathsGroupGO.transform.position = new Vector3(pathsGroupGO.transform.position.x,-2.6f,0f);
				}
				break;
				default:
				{
					pathsGroupGO.transform.position = new Vector3(pathsGroupGO.transform.position.x,0f,0f);
					EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
					playerTweenPos.from = new Vector3(thePlayer.GetPlayerPosition().x,thePlayer.GetPlayerPosition().y,thePlayer.GetPlayerPosition().z);
					playerTweenPos.to = (new Vector3(InitPlayerPosition.x - 2f ,InitPlayerPosition.y, InitPlayerPosition.z -1f));
					playerTweenPos.ResetToBeginning();
					playerTweenPos.PlayForward();

					colliderPlaneForTouches.transform.position = new Vector3(colliderPlaneForTouches.transform.position.x,InitPlayerPosition.y - 1f,colliderPlaneForTouches.transform.position.z);
				}
				break;
			}
		}
    }

	/// <summary>
	/// Starts boss music at volume 0, then fades it in to 0.8 over 4 seconds.
	/// </summary>
	void PlayBossMusic()
	{
		SoundManager.instance.ChangeMusicVolume(SoundsGame.instance.gameMusicBoss,0f);
		SoundManager.instance.PlayMusic(SoundsGame.instance.gameMusicBoss);
		StartCoroutine(SoundManager.instance.FadeAudio(4f,SoundsGame.instance.gameMusicBoss,0.8f,false,Fade.In));
	}

	void LevelSlowDownStopped()
	{

	}
	/// <summary>
	/// Also stops special attacks from pausing or resuming waves.
	/// </summary>
	void LevelScrollFullyStopped()
	{
        scrollLevelStopped = true;

        if(scrollLevel4Finished)
        {
            groundEnemyManager.SpawnGroundBoss();
            groundEnemyManager.ActivateBossSequence();
        }
    }

	/// <summary>
	/// Only the unpurchased path shows the end screen here. The purchased path handles it in the
	/// level-end handler.
	/// </summary>
	void PlayerOutScene()
    {
		Invoke("PlayerOutAfterDelay",0.3f);
		
		EventDelegate.Set(playerTweenPos.onFinished,NullDelegateTween);
		
		if(!RootGameManager.instance.gamePurchased)
		{
			RootGameManager.instance.gameinDialogs = false;
			isEndGameScreen = true;
			gameUI.ShowEndGame();
		}
	}
	
	void PlayerOutAfterDelay()
	{
		thePlayer.transform.position = PlayerOffScreenPosition;
		thePlayer.ResetRotation();
	}
	
	/// <summary>
	/// currentLevelNumber already holds the upcoming level, so the music loaded is for the level
	/// about to start. Index 4 loads the second track and index 8 the third, and both fade boss
	/// music out over 1.5 seconds. Indices 3, 7 and 11 load boss music. Touches stay off until the
	/// next text area closes.
	/// </summary>
	void HandleE_EvntLoadNewLevelStep1 ()
	{
        groundEnemyManager.DestroyAllGroundTargets();
        enableTouches = false;
		playerIsOnScreen = false;
		scrollLevelStopped = false;

		if(RootGameManager.instance.musicEnabled)
		{
			switch(currentLevelNumber)
			{
				case 3:
				{
					SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusicBoss,0.8f,true);
				}
				break;
				case 4:
				{
					SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic2,0.8f,true);
					StartCoroutine(SoundManager.instance.FadeAudio(1.5f,SoundsGame.instance.gameMusicBoss,SoundManager.instance.GetMusicVolume(SoundsGame.instance.gameMusicBoss),true,Fade.Out));
				}
				break;
				case 7:
				{
					SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusicBoss,0.8f,true);
				}
				break;
				case 8:
				{
					SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusic3,0.8f,true);
					StartCoroutine(SoundManager.instance.FadeAudio(1.5f,SoundsGame.instance.gameMusicBoss,SoundManager.instance.GetMusicVolume(SoundsGame.instance.gameMusicBoss),true,Fade.Out));
				}
				break;
				case 11:
				{
					SoundManager.instance.LoadMusic(SoundsGame.instance.gameMusicBoss,0.8f,true);
				}
				break;
			}
		}

        if (RootGameManager.instance.dataSaved.levelUnlocked < currentLevelNumber)
        {
            RootGameManager.instance.dataSaved.levelUnlocked = currentLevelNumber;
            RootGameManager.instance.SavePreferencesValues();
        }

        gameUI.LoadNextLevelScreen(currentLevelNumber);
    }
	
	void HandleE_EvntLoadNewLevelStep2 ()
	{
		levelManager.ClearAllLevel();
	}
	
	/// <summary>
	/// Rain comes on for indices 4 to 7. Index 8 swaps rain for snow, again only when qualityValue
	/// is exactly 1, and other indices keep the current effects.
	/// </summary>
	void HandleE_EvntLoadNewLevelStep3 ()
	{
		waveManager.LoadNextLevelWaves();
        bonusItemsManager.ResetPowerUpsForNextLevel();

		switch(currentLevelNumber)
		{
			case 4:
			case 5:
			case 6:
			case 7:
			{
                if (RootGameManager.instance.qualityValue == 1f)
				{
					rainParticlesEffect.SetActive(true);
				}
			}
			break;
			case 8:
			{
                if (RootGameManager.instance.qualityValue == 1f)
				{
					rainParticlesEffect.SetActive(false);
					snowParticlesEffect.SetActive(true);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Levels that stop on their boss spawn a specific tile; the others also rotate the camera.
	/// </summary>
	void HandleE_EvntWaveIsAnEvent ()
	{
		if(levelManager.stopOnBoss)
		{
			levelManager.SpawnSpecificLevelTile();
		}
		else
		{
			levelManager.SpawnSpecificTileAndRotateCamera();
		}
	}
}
