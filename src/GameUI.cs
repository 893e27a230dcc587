using UnityEngine;
using System;

public class GameUI : MonoBehaviour {

    #region Public properties
    /// <summary>
    /// Fade overlay used only by TransitionToBlackScreen. Its onFinished handler is swapped between
    /// LoadNextLevelStep1 and an empty method.
    /// </summary>
    public TweenAlpha transitionAlphaObject;
    public UIPanel transitionPanel;

    /// <summary>
    /// Source of the lives and megaBombs counts copied into the HUD labels, and target of
    /// UseSpecialAttack and RestartHealthOnNewLevel.
    /// </summary>
    public PlayerManager thePlayer;

    /// <summary>
    /// Fill fraction that UpdateLifeBar keeps between 0 and 1; RestoreHealthBar sets it to 1.
    /// </summary>
    public UISlider lifeBar;
    public UILabel livesLabel;
    public UILabel gameOverLabel;
    public TypewriterEffect gameOverTypewriterEffect;
    public UILabel missileLabel;

    public TweenScale missileTextScaleTW;
    public TweenScale livesTextScaleTW;
    public TweenScale messagePowerUpScale;

    // HUD
    public GameObject HudGO;

    public UILabel messageSlowFire;
    public UILabel messageFastFire;
    public UILabel messagesShield;
    public UILabel messageWeapon;
    public UILabel messageDoubleScore;
    public UILabel messageMegaBomb;
    public UILabel messageHealthRestored;
    public UILabel messageWeaponChanged;
    public UILabel messageExtraLife;

    /// <summary>
    /// HideText leaves this marker on, unlike the banners; only DisableDoubleScorePowerUp and
    /// HideGUI turn it off.
    /// </summary>
    public UILabel doubleScoreMarkerLabel;

    /// <summary>
    /// score1 holds the ones digit and score7 the millions digit. Only the lowest seven digits are
    /// drawn, so a score of 12345678 shows as 2345678.
    /// </summary>
    public UISprite score1;
    public UISprite score2;
    public UISprite score3;
    public UISprite score4;
    public UISprite score5;
    public UISprite score6;
    public UISprite score7;
    
    // Speeches
    public UILabel titleSpeechLabel;
    public UILabel descriptionSpeechLabel;
    public UILabel areaTitleLabel;
    public TypewriterEffect areaLabelTypewriterEffect;
    public UISprite portraitImg;
    public GameObject SpeechGO;

    // GameOver objects
    public GameObject GameoverRootGO;

    // Pause menu
    public UILabel pauseLbl;
    public UILabel continueBtnLbl;
    public UILabel exitBtnLbl;
    public UILabel restartBtnLbl;
    public UILabel exitGameoverBtnLbl;
    public UILabel socialLbl;
    public UILabel socialPauseLbl;
    public GameObject pauseRootObj;
    public GameObject pauseBtnGO;
    public TweenAlpha fadeAlphaPanel;
    public GameObject loadingScreen;

    // EndGame
    public GameObject endGameGO;
    public UILabel endGameLabel;
    public UILabel buttonMenuEndGameLbl;

    // Achievements
    public TweenPosition achievementsTween;
    public UISprite backgroundPanelAchievementsSprite;
    public UISprite iconAchievementsSprite;
    public UILabel titleAchievementsLbl;
    public UILabel descriptionAchievementsLbl;
    public AudioClip soundAchievements;

    // Buy full game
    public GameObject buyFullGameScreenGO;
    public UISprite buyFullGameBackgroundSprite;
    public GameObject buyFullGamePopupInfoGO;
    public UILabel buyFullGameLabel;
    public UILabel buyFullGamebuttonLabel;
    public UILabel popupbuyFullGameLabel;

    /// <summary>
    /// Awake overwrites this with the component on the object tagged LoadingScreen, so any
    /// Inspector value is replaced.
    /// </summary>
    public DontDestroyObject loadingGODestroyObj;

    // Events
    public Action E_EvntRestartGame;
    public Action E_EvntTextAreaGone;
    public Action E_EvntMoreSpeech;
    public Action E_EvntSpeechFinished;
    public Action E_EvntSpeechPriorBossEnded;
    public Action E_EvntSpeechFinalBossKilled;
    public Action E_EvntSpeechFinalBossKilledEnd;
    public Action E_EvntCinematicLevel4Ended;
    public Action E_EvntCinematicLevel4BossFight;
    public Action E_EvntCinematicLevel8Ended;
    public Action E_EvntCinematicLevel12Ended;
    public Action E_EvntLoadNewLevelStep1;
    public Action E_EvntLoadNewLevelStep2;
    public Action E_EvntLoadNewLevelStep3;
    #endregion

    #region Private properties
    /// <summary>
    /// Awake loads it from the "Pause" strings file; Start and the purchase notices read
    /// TextStrings by key.
    /// </summary>
    private LanguageManager languageManager = new LanguageManager();
    private GameObject loadingNextLevelScreen;
    private UITexture loadingTexture;
    /// <summary>
    /// Set when ExitGame starts. It blocks PauseGame, ContinueGame, a second ExitGame and
    /// ButtonBuyFullGame.
    /// </summary>
    bool goingOut;
    /// <summary>
    /// Local copy of RootGameManager.gameinPause, kept by SetGamePaused. PauseGame reads it to
    /// ignore a second pause.
    /// </summary>
    bool gameIsPaused;
    /// <summary>
    /// PauseGame refuses unless this is true. The speech end, restart and continue set it; game
    /// over and exit clear it.
    /// </summary>
    bool gameReadyToPlay;
    /// <summary>
    /// Starts true and is cleared at the end of HideGUI, 0.1 s after Start.
    /// </summary>
    private bool _gameLoading = true;
    private LevelSpeechDialogs _speechDialogs;
    private int _scoreGame;
    /// <summary>
    /// Set when the store had not started and ShowPurchaseScreen called InitIAP.
    /// HandleEvntGetInventoryDone acts only while it is set, then clears it.
    /// </summary>
    private bool _internetWasNotAvailableBefore;
    private bool _buyButtonTouchedOniOS;
    /// <summary>
    /// Line count and current index are shared by every dialog sequence, so starting one sequence
    /// resets the position of any other that is still ticking.
    /// </summary>
    private int _totalDialogLines;
    private int _actualDialogLine;
    /// <summary>
    /// Makes E_EvntMoreSpeech fire once per level; LoadNextLevelStep1 clears it.
    /// </summary>
    private bool spawnPlayer;
    /// <summary>
    /// True from LaunchSpecialAttack until MegaAttackBombFinished, LoadNextLevelStep1 or
    /// CallRestartAndSetPlayer clears it, so only one mega attack runs at a time.
    /// </summary>
    private bool _megaAttackOnUse;
    private bool _gameDialogsON;
    /// <summary>
    /// Last ones digit drawn; -1 guarantees that the first score update draws score1.
    /// </summary>
    private int shownOnesDigit = -1;
    /// <summary>
    /// Recursion state for SetScoreLabelsRecursive: a digit position from 1 to 6 and its divisor
    /// from 10 to 1,000,000. Both reset to 1 and 10 when a pass ends.
    /// </summary>
    private int totalScorePositionsToCheck = 1;
    private int numberToDivideScore = 10;
    /// <summary>
    /// Tint applied to each digit sprite as it is set.
    /// </summary>
    private Color scoreDigitColour = new Color(0.75f, 0.93f, 1f, 1f);
    #endregion

    /// <summary>
    /// The setter also writes RootGameManager.gameinDialogs, whose setter raises
    /// E_EventGameInDialogs, so every assignment notifies global listeners. LaunchSpecialAttack
    /// refuses while this is true.
    /// </summary>
    public bool gameDialogsON
    {
        get
        {
            return _gameDialogsON;
        }
        set
        {
            _gameDialogsON = value;
            RootGameManager.instance.gameinDialogs = _gameDialogsON;
        }
    }

    /// <summary>
    /// Runs before Start, so the dialog file and the Pause strings are loaded before Start reads
    /// TextStrings. GetComponent is called on the tagged object without a check, so a scene with no
    /// object tagged LoadingScreen fails here. gameDialogsON starts true, which keeps the special
    /// attack blocked until a dialog sequence ends.
    /// </summary>
    private void Awake()
    {
        loadingGODestroyObj = GameObject.FindWithTag("LoadingScreen").GetComponent<DontDestroyObject>();

        _speechDialogs = new LevelSpeechDialogs();
        _speechDialogs.gameDialogs.ReadDialogFromFile("LevelSpeech");
        languageManager.ReadJsonFileWithStrings("Pause", RootGameManager.instance.globalLanguage);
        gameDialogsON = true;
    }

    /// <summary>
    /// Subscribes to the IAP, achievement and pause events, each of which OnDestroy removes. Then
    /// it resets the score and counters and fills the pause, end and buy labels from
    /// languageManager. Finally it hides the loading screen and pause button at once and defers the
    /// rest of the hiding to HideGUI 0.1 s later.
    /// </summary>
    private void Start()
    {
        // IAP Events
        RootGameManager.instance.iapManager.EvntPurchaseProductCancelled += HandleEvntPurchaseProductCancelled;
        RootGameManager.instance.iapManager.EvntPurchaseProductError += HandleEvntPurchaseProductError;
        RootGameManager.instance.iapManager.EvntPurchaseProductOK += HandleEvntPurchaseProductOK;
        RootGameManager.instance.iapManager.EvntPurchasesNotAllowed += HandleEvntPurchasesNotAllowed;
        RootGameManager.instance.iapManager.EvntPurchasesNotConfigured += HandleEvntPurchasesNotConfigured;
        RootGameManager.instance.iapManager.EvntGetInventoryDone += HandleEvntGetInventoryDone;

        // Sound
        SoundManager.instance.LoadSound(soundAchievements, 1.0f, false);

		AchievementsAndLeaderBoardsManager.instance.EvntShowAchivement += ShowAchievement;
		AchievementsAndLeaderBoardsManager.instance.EvntHideAchivement += HideAchievement;
        
        // Set default parameters
		_scoreGame = 0;
		// Lives and mega bombs are read from thePlayer as they stand now. Later changes reach the
		// labels only through IncreaseLifeValue, IncreaseMissileValue, RestoreHealthBar and
		// RestartGame.
		livesLabel.text = string.Format("{0}", thePlayer.lives);
		gameOverLabel.enabled = false;
		areaTitleLabel.enabled = false;
		score1.spriteName = "0";
		missileLabel.text = "" + thePlayer.megaBombs;

		pauseLbl.text = languageManager.TextStrings["titleScreen"];
		continueBtnLbl.text = languageManager.TextStrings["continue"];
		exitBtnLbl.text = languageManager.TextStrings["exit"];
		exitGameoverBtnLbl.text = languageManager.TextStrings["exit"];
		restartBtnLbl.text = languageManager.TextStrings["restart"];
		socialLbl.text = languageManager.TextStrings["social"];
        socialPauseLbl.text = languageManager.TextStrings["social"];
		endGameLabel.text = languageManager.TextStrings["endGame"];
		buttonMenuEndGameLbl.text = languageManager.TextStrings["exit"];
        buyFullGameLabel.text = languageManager.TextStrings["buyGameLabel"];
        buyFullGamebuttonLabel.text = languageManager.TextStrings["buyGameButtonLabel"];

        RootGameManager.instance.E_EventGamePaused += SetGamePaused;

		goingOut = false;
		gameIsPaused = false;

        // So it doesnt show during first frames
        NGUITools.SetActive(loadingScreen, false);
        NGUITools.SetActive(pauseBtnGO, false);
        Invoke("HideGUI", 0.1f);        
    }

    /// <summary>
    /// Clearing each anchor target stops NGUI from repositioning the widget from its anchor, so
    /// tweens and manual moves hold. The method then plays the achievement panel to its hidden end
    /// and turns off every banner and the double-score marker. Last, it parks every overlay
    /// off-screen, the HUD included; StartLevelAfterSpeech or CinematicsAfterSpeech bring the HUD
    /// back.
    /// </summary>
    private void HideGUI() {

		backgroundPanelAchievementsSprite.bottomAnchor.target = null;
		backgroundPanelAchievementsSprite.topAnchor.target = null;
		backgroundPanelAchievementsSprite.leftAnchor.target = null;
		backgroundPanelAchievementsSprite.rightAnchor.target = null;
		achievementsTween.PlayForward ();

		messageSlowFire.bottomAnchor.target = null;
        messageSlowFire.topAnchor.target = null;
        messageSlowFire.leftAnchor.target = null;
        messageSlowFire.rightAnchor.target = null;
        
        messageFastFire.bottomAnchor.target = null;
        messageFastFire.topAnchor.target = null;
        messageFastFire.leftAnchor.target = null;
        messageFastFire.rightAnchor.target = null;

        messagesShield.bottomAnchor.target = null;
        messagesShield.topAnchor.target = null;
        messagesShield.leftAnchor.target = null;
        messagesShield.rightAnchor.target = null;
        
        messageWeapon.bottomAnchor.target = null;
        messageWeapon.topAnchor.target = null;
        messageWeapon.leftAnchor.target = null;
        messageWeapon.rightAnchor.target = null;
        
        messageMegaBomb.bottomAnchor.target = null;
        messageMegaBomb.topAnchor.target = null;
        messageMegaBomb.leftAnchor.target = null;
        messageMegaBomb.rightAnchor.target = null;

        messageHealthRestored.bottomAnchor.target = null;
        messageHealthRestored.topAnchor.target = null;
        messageHealthRestored.leftAnchor.target = null;
        messageHealthRestored.rightAnchor.target = null;
        
        messageWeaponChanged.bottomAnchor.target = null;
        messageWeaponChanged.topAnchor.target = null;
        messageWeaponChanged.leftAnchor.target = null;
        messageWeaponChanged.rightAnchor.target = null;

        messageDoubleScore.bottomAnchor.target = null;
        messageDoubleScore.topAnchor.target = null;
        messageDoubleScore.leftAnchor.target = null;
        messageDoubleScore.rightAnchor.target = null;
        
        messageExtraLife.bottomAnchor.target = null;
        messageExtraLife.topAnchor.target = null;
        messageExtraLife.leftAnchor.target = null;
        messageExtraLife.rightAnchor.target = null;

        buyFullGameBackgroundSprite.bottomAnchor.target = null;
        buyFullGameBackgroundSprite.topAnchor.target = null;
        buyFullGameBackgroundSprite.leftAnchor.target = null;
        buyFullGameBackgroundSprite.rightAnchor.target = null;
        
        // Hide messageTexts
        messageSlowFire.enabled = false;
        messageFastFire.enabled = false;
        messagesShield.enabled = false;
        messageWeapon.enabled = false;
        messageMegaBomb.enabled = false;
        messageHealthRestored.enabled = false;
        messageWeaponChanged.enabled = false;
        messageDoubleScore.enabled = false;
        messageExtraLife.enabled = false;
        doubleScoreMarkerLabel.enabled = false;
        
        // Hidden panels are moved to far coordinates instead of being deactivated; the matching
        // show code sets localPosition back to Vector3.zero.
        pauseRootObj.transform.localPosition = new Vector3(7000, 3000, 0);
        endGameGO.transform.localPosition = new Vector3(7500, 3000, 0);
        GameoverRootGO.transform.localPosition = new Vector3(7500, 3000, 0);
        SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
        HudGO.transform.localPosition = new Vector3(7500, 3000, 0);
        buyFullGameScreenGO.transform.localPosition = new Vector3(7500, 3000, 0);
        buyFullGamePopupInfoGO.transform.localPosition = new Vector3(7500, 3000, 0);
        // HideGUI runs again for the end screen: subscribed once only.
        SocialNetworkManager.instance.E_evntTwitterPosted -= AchievementCheck;
        SocialNetworkManager.instance.E_evntFacebookPosted -= AchievementCheck;
        SocialNetworkManager.instance.E_evntTwitterPosted += AchievementCheck;
        SocialNetworkManager.instance.E_evntFacebookPosted += AchievementCheck;
        // Clearing _gameLoading last unlocks every handler gated on it.
        _gameLoading = false;
    }

    #region Destroy and clean
    /// <summary>
    /// Removes every subscription made in Start and HideGUI, since RootGameManager survives scene
    /// loads through DontDestroyOnLoad. The achievement and social managers are null-checked in
    /// case they are already gone. The dialog data and language strings are cleared before their
    /// references are dropped.
    /// </summary>
    void OnDestroy()
    {
        // IAP Events
        RootGameManager.instance.iapManager.EvntPurchaseProductCancelled -= HandleEvntPurchaseProductCancelled;
        RootGameManager.instance.iapManager.EvntPurchaseProductError -= HandleEvntPurchaseProductError;
        RootGameManager.instance.iapManager.EvntPurchaseProductOK -= HandleEvntPurchaseProductOK;
        RootGameManager.instance.iapManager.EvntPurchasesNotAllowed -= HandleEvntPurchasesNotAllowed;
        RootGameManager.instance.iapManager.EvntPurchasesNotConfigured -= HandleEvntPurchasesNotConfigured;
        RootGameManager.instance.iapManager.EvntGetInventoryDone -= HandleEvntGetInventoryDone;

        if(SocialNetworkManager.instance != null)
        {
            SocialNetworkManager.instance.E_evntTwitterPosted -= AchievementCheck;
            SocialNetworkManager.instance.E_evntFacebookPosted -= AchievementCheck;           
        }

        SoundManager.instance.RemoveSound(soundAchievements);

        if (AchievementsAndLeaderBoardsManager.instance != null)
        {
			AchievementsAndLeaderBoardsManager.instance.EvntShowAchivement -= ShowAchievement;
            AchievementsAndLeaderBoardsManager.instance.EvntHideAchivement -= HideAchievement;
        }
        //get rid of all languages texts file in RAM memory
        languageManager.ClearAllStrings();
        languageManager = null;
        
        // Unload the level speeches form LevelSpeech.json file
        _speechDialogs.gameDialogs.ClearDialogs();
        _speechDialogs = null;
        loadingGODestroyObj = null;
        
        if (RootGameManager.instance != null)
        {
            RootGameManager.instance.E_EventGamePaused -= SetGamePaused;
        }
        
        // Pause menu
        pauseLbl = null;
        continueBtnLbl = null;
        exitBtnLbl = null;
        pauseRootObj = null;
        pauseBtnGO = null;
        fadeAlphaPanel = null;
		socialLbl = null;
        socialPauseLbl = null;
    }
    #endregion

    #region Special attack buttons
    /// <summary>
    /// All four gates must pass: no dialog running, not paused, HideGUI already run, and no mega
    /// attack in use.
    /// </summary>
    public void LaunchSpecialAttack()
    {
        if (!gameDialogsON && !RootGameManager.instance.gameinPause && !_gameLoading && !_megaAttackOnUse)
        {
            thePlayer.UseSpecialAttack();
            _megaAttackOnUse = true;
        }
    }
    
    /// <summary>
    /// Lets LaunchSpecialAttack run again.
    /// </summary>
    public void MegaAttackBombFinished()
    {
        _megaAttackOnUse = false;
    }
    #endregion
    
    #region Missile gui updates
	/// <summary>
	/// Pulses the missile label from scale 1 to 1.2 by restarting the tween from its beginning;
	/// IncreaseMissileValue later snaps the scale back.
	/// </summary>
	public void UpdateMissileCounter()
	{
        missileTextScaleTW.from = Vector3.one;
        missileTextScaleTW.to = new Vector3(1.2f, 1.2f, 1f);
        missileTextScaleTW.ResetToBeginning();
        missileTextScaleTW.PlayForward();
	}

    /// <summary>
    /// Copies the current megaBombs count into the label and resets the scale 0.5 s later through
    /// RestoreLabelMissile. The pulse therefore ends at normal size whatever the tween's end state.
    /// </summary>
    public void IncreaseMissileValue()
    {
		missileLabel.text = string.Format("{0}", thePlayer.megaBombs);
        Invoke("RestoreLabelMissile", 0.5f);
    }

	private void RestoreLabelMissile()
	{
        missileTextScaleTW.gameObject.transform.localScale = Vector3.one;
	}
	#endregion

	#region Lives gui updates
	/// <summary>
	/// Same pulse as the missile counter, on the lives label.
	/// </summary>
	public void UpdateLivesCounter()
	{
        livesTextScaleTW.from = Vector3.one;
		livesTextScaleTW.to = new Vector3(1.2f, 1.2f, 1f);
        livesTextScaleTW.ResetToBeginning();
        livesTextScaleTW.PlayForward();
	}

    /// <summary>
    /// Refreshes the lives text and snaps the label back to scale 1 after 0.5 s.
    /// </summary>
    public void IncreaseLifeValue()
    {
        livesLabel.text = string.Format("{0}", thePlayer.lives);
        Invoke("RestoreLabelLife", 0.5f);
    }
    
    private void RestoreLabelLife()
    {
        livesTextScaleTW.gameObject.transform.localScale = Vector3.one;
    }
	#endregion

	#region Score formatting
    /// <summary>
    /// Maps a digit from 0 to 9 to the sprite of the same name. Any other value, such as a negative
    /// digit from a negative score, leaves the sprite name unchanged but still applies the tint.
    /// </summary>
    private void SetScoreSpriteNumber(int digit, UISprite spriteImg)
    {
        switch (digit)
        {
            case 0:
				spriteImg.spriteName = "0";
                break;
            case 1:
				spriteImg.spriteName = "1";
                break;
            case 2:
				spriteImg.spriteName = "2";
                break;
            case 3:
				spriteImg.spriteName = "3";
                break;
            case 4:
				spriteImg.spriteName = "4";
                break;
            case 5:
				spriteImg.spriteName = "5";
                break;
            case 6:
				spriteImg.spriteName = "6";
                break;
            case 7:
				spriteImg.spriteName = "7";
                break;
            case 8:
				spriteImg.spriteName = "8";
                break;
            case 9:
				spriteImg.spriteName = "9";
                break;
            default:
                break;
        }
        spriteImg.color = scoreDigitColour;
    }
    
    /// <summary>
    /// Draws score1 only when its digit changed, then one higher position per call, carrying
    /// position and divisor in fields between calls. For a score of 4827 the ones digit is 7;
    /// position 1 gives 4820/10 % 10 = 2 for score2, position 2 gives 4820/100 % 10 = 8 for score3,
    /// and position 3 gives 4 for score4. Positions 4 to 6 give 0, so leading digits read as zeros.
    /// After position 6 the counter reaches 7, the recursion stops and both fields reset.
    /// </summary>
    private void SetScoreLabelsRecursive()
    {
        int onesDigit = _scoreGame % 10;
        if (onesDigit != shownOnesDigit)
        {
            shownOnesDigit = onesDigit;
            SetScoreSpriteNumber(onesDigit, score1);
        }
        
        //divide recursively the score to get the digit for special position
        int digit = ((_scoreGame - onesDigit) / numberToDivideScore) % 10;
        switch (totalScorePositionsToCheck)
        {
		    case 1:
                SetScoreSpriteNumber(digit, score2);
			    break;
            case 2:
                SetScoreSpriteNumber(digit, score3);
                break;
            case 3:
                SetScoreSpriteNumber(digit, score4);
                break;
            case 4:
                SetScoreSpriteNumber(digit, score5);
                break;
            case 5:
                SetScoreSpriteNumber(digit, score6);
                break;
            case 6:
                SetScoreSpriteNumber(digit, score7);
                break;
            default:
                break;
        }

        totalScorePositionsToCheck++;
        numberToDivideScore *= 10;
        if(totalScorePositionsToCheck < 7)
        {
            SetScoreLabelsRecursive();
        }
        else
        {
            totalScorePositionsToCheck = 1;
            numberToDivideScore = 10;
        }
    }
    
    /// <summary>
    /// Adds the value as given, with no multiplier applied here, and redraws the digits; a negative
    /// value lowers the score.
    /// </summary>
    public void UpdateScore(int _value)
    {
        _scoreGame += _value; 
        SetScoreLabelsRecursive();
    }
	#endregion

	#region Health bar gui updates
	/// <summary>
	/// Treats _value as a percentage of the full bar. With the bar at 0.6, a call with 25 and
	/// updateHealth false leaves 0.35; a call with 50 and true would give 1.1, which is clamped to
	/// 1. Negative results are clamped to 0.
	/// </summary>
	public void UpdateLifeBar(float _value, bool updateHealth)
	{
	    float barChange = _value / 100.0f;
        if(updateHealth)
        {
            lifeBar.value += barChange;
        }
        else
        {
            lifeBar.value -= barChange;
        }
        
        if(lifeBar.value <= 0)
        {
            lifeBar.value = 0;
        }
        if(lifeBar.value > 1.0f)
        {
            lifeBar.value = 1.0f;
        }
	}
	
    /// <summary>
    /// Fills the bar and refreshes the lives text; LoadNextLevelStep3 and RestartGame use it.
    /// </summary>
    public void RestoreHealthBar()
    {
        lifeBar.value = 1.0f;
	    livesLabel.text = string.Format("{0}", thePlayer.lives);
    }
	#endregion

	#region Powerup messages
	/// <summary>
	/// EventDelegate.Set replaces any earlier onFinished handler, so HideText runs once when the
	/// scale tween finishes. A second power-up before then enables its own banner too, and HideText
	/// clears both together. Double score also lights the persistent marker; an unlisted type plays
	/// the tween with no banner.
	/// </summary>
	public void PowerUpEnabled(BonusType theType)
    {
        EventDelegate.Set(messagePowerUpScale.onFinished,HideText);
        messagePowerUpScale.PlayForward();
        switch (theType)
        {
            case BonusType.extraLife:
            messageExtraLife.enabled = true;
                break;
            case BonusType.addShield:
				messagesShield.enabled = true;
                break;
            case BonusType.increaseWeapon:
				messageWeapon.enabled = true;
                break;
            case BonusType.megaBomb:
				messageMegaBomb.enabled = true;
                break;
            case BonusType.rapidFire:
				messageFastFire.enabled = true;
                break;
            case BonusType.slowFire:
				messageSlowFire.enabled = true;
                break;
            case BonusType.changeWeapon:
				messageWeaponChanged.enabled = true;
                break;
            case BonusType.restoreHealth:
				messageHealthRestored.enabled = true;
                break;
            case BonusType.doubleScore:
				messageDoubleScore.enabled = true;
				doubleScoreMarkerLabel.enabled = true;
                break;
            default:
                break;
        }
    }
    
    public void DisableDoubleScorePowerUp()
    {
        doubleScoreMarkerLabel.enabled = false;
    }
    
    /// <summary>
    /// Turns off every banner but not the double-score marker, then plays the tween back 0.1 s
    /// later.
    /// </summary>
    private void HideText()
    {
        messageExtraLife.enabled = false;
		messageSlowFire.enabled = false;
        messageFastFire.enabled = false;
		messagesShield.enabled = false;
		messageWeapon.enabled = false;
        messageDoubleScore.enabled = false;
        messageMegaBomb.enabled = false;
        messageHealthRestored.enabled = false;
        messageWeaponChanged.enabled = false;
        Invoke("PlayTweenPowerupBackwards", 0.1f);
    }
    
    private void PlayTweenPowerupBackwards()
    {
        // Swapping in the empty handler first stops the reverse play from calling HideText again
        // when it finishes.
        EventDelegate.Set(messagePowerUpScale.onFinished, EmptyDelegate);
        messagePowerUpScale.PlayReverse();
    }
    
    /// <summary>
    /// Placeholder onFinished handler for the power-up tween; NullDelegateTween serves the fade
    /// tweens the same way.
    /// </summary>
    private void EmptyDelegate()
    {
            
    }
    #endregion

	#region Speeches & level messages
	public void HideSpeechGameObject()
	{
        SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
	}

    /// <summary>
    /// Level indices count from 0, so index 0 is shown as AREA 1. gameDialogsON goes true first to
    /// block the special attack during the title and the speech.
    /// </summary>
    public void EnableArea()
    {
        gameDialogsON = true;
        EnableAreaText(RootGameManager.instance.currentLevelNumber+1);
    }

	/// <summary>
	/// "AREA 12" has 7 characters and takes about 1.4 s at 5 characters a second, just inside the
	/// 1.5 s before DisableAreaTitle runs.
	/// </summary>
	public void EnableAreaText(int levelnumber)
	{
        // Display only the first level dialog
		areaTitleLabel.text = string.Format("AREA {0}", levelnumber);
        areaTitleLabel.enabled = true;
        areaLabelTypewriterEffect.charsPerSecond = 5;
        areaLabelTypewriterEffect.ResetToBeginning();
		Invoke ("DisableAreaTitle", 1.5f);
	}

	/// <summary>
	/// Raises E_EvntTextAreaGone and starts the speech at once. The title stays on screen another
	/// 0.6 s before DisableAreaText removes it.
	/// </summary>
	private void DisableAreaTitle()
	{
        // After first level speech get played
        if (E_EvntTextAreaGone != null)
        {
            E_EvntTextAreaGone();
        }
        Invoke ("DisableAreaText", 0.6f);
		ActivateSpeechPlayer();
	}

	private void DisableAreaText()
	{
        // Finish completes the typewriter, so no partial text remains if it had not ended.
        areaLabelTypewriterEffect.Finish();
		areaTitleLabel.enabled = false;
	}

	private void ActivateSpeechPlayer()
	{
        _totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0);
        _actualDialogLine = 0;

        // Check if is pilot
        if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, 0))
        {
            portraitImg.spriteName = "portrait_pilot";
        }
        else
        {
            portraitImg.spriteName = "portrait_commander";
        }
        // Change the title and description
        titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
        descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
        
        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed, 
                                MoreSpeech);
        
        SpeechGO.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Stops only the pending MoreSpeech tick; the speech panel and HUD stay where they are.
	/// </summary>
	public void CancelMoreSpeech()
	{
		TimerManager.StopTimer (MoreSpeech);
	}

	private void MoreSpeech()
	{
		if(_actualDialogLine >= (int)(_totalDialogLines * 0.5f) && !spawnPlayer)
		{
            spawnPlayer = true;
            // Spawn the player and start the speed effect
            if (E_EvntMoreSpeech != null)
            {
                E_EvntMoreSpeech();
            }
		}

		if(_actualDialogLine < _totalDialogLines)
		{
            // Check if is pilot
            if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, _actualDialogLine))
            {
                portraitImg.spriteName = "portrait_pilot";
            }
            else
            {
                portraitImg.spriteName = "portrait_commander";
            }

            // Change the title and description
            titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
            descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;

            // Move the dialog to next line
            _actualDialogLine++;

			TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed, MoreSpeech);
		}
		else
		{
			StartLevelAfterSpeech();
            if (E_EvntSpeechFinished != null)
            {
                E_EvntSpeechFinished();
            }
		}
	}
	#endregion
    
	#region Level boss messages
	/// <summary>
	/// Hides the pause button and HUD, blocks the special attack and plays section 1 of the current
	/// level through EndLevelPriorBossSpeech.
	/// </summary>
	public void EnablePriorBossMessages()
	{
        EnablePauseButton(false);
		gameDialogsON = true;
        HudGO.transform.localPosition = new Vector3(7500, 3000, 0);
		LevelBossDialogs();
	}

    /// <summary>
    /// Stops the pending tick only, so the completion steps of EndLevelPriorBossSpeech do not run.
    /// </summary>
    public void CancelEndLevelPriorBossSpeech()
    {
        TimerManager.StopTimer(EndLevelPriorBossSpeech);
    }
    
	/// <summary>
	/// Same start as ActivateSpeechPlayer but for section 1; the section needs at least one line.
	/// </summary>
	private void LevelBossDialogs()
	{
		_totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1);
		_actualDialogLine = 0;
		
		// Check if is pilot
		if(_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1, 0))
		{
			portraitImg.spriteName = "portrait_pilot";
		}
		else
		{
			portraitImg.spriteName = "portrait_commander";
		}
		// Change the title and description
		titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine1;
		descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine2;
		
        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
		                        EndLevelPriorBossSpeech);
		
		SpeechGO.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// After the last line it clears gameDialogsON, raises E_EvntSpeechPriorBossEnded and shows the
	/// pause button again. It does not move the HUD back.
	/// </summary>
	private void EndLevelPriorBossSpeech()
	{
		if(_actualDialogLine < _totalDialogLines)
		{
			// Check if is pilot
			if(_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1, _actualDialogLine))
			{
				portraitImg.spriteName = "portrait_pilot";
			}
			else
			{
				portraitImg.spriteName = "portrait_commander";
			}
			
			// Change the title and description
			titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine1;
			descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine2;

            // Move the dialog to next line
			_actualDialogLine++;
			
            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed, 
			                        EndLevelPriorBossSpeech);
		}
		else
		{
			gameDialogsON = false;
            if (E_EvntSpeechPriorBossEnded != null)
            {
                E_EvntSpeechPriorBossEnded();
            }
			EnablePauseButton(true);
		}
	}

    /// <summary>
    /// Reloads LevelSpeech because EnableCinematicMessages replaces the shared dialog data with
    /// CinematicsSpeech. It then waits 1 s before LevelStopped plays section 2.
    /// </summary>
    public void EnableFinalMessages()
    {
        // Get the final speech
        _speechDialogs.gameDialogs.ClearDialogs();
        _speechDialogs.gameDialogs.ReadDialogFromFile("LevelSpeech");

        EnablePauseButton(false);
        gameDialogsON = true;
        HudGO.transform.localPosition = new Vector3(7500, 3000, 0);
        TimerManager.StartTimer(1, LevelStopped);
    }
    
    /// <summary>
    /// Raises E_EvntSpeechFinalBossKilled before showing the first line of section 2.
    /// </summary>
    private void LevelStopped()
    {
        if (E_EvntSpeechFinalBossKilled != null)
        {
            E_EvntSpeechFinalBossKilled();
        }
        _totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 2);
        _actualDialogLine = 0;
        
        // Check if is pilot
        if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 2, 0))
        {
            portraitImg.spriteName = "portrait_pilot";
        }
        else
        {
            portraitImg.spriteName = "portrait_commander";
        }
        // Change the title and description
        titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[2].dialogLines[_actualDialogLine].dialogLine1;
        descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[2].dialogLines[_actualDialogLine].dialogLine2;
        
        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                EndLevelFinalSpeech);
        
        SpeechGO.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Stops the pending tick, then does the same hiding and E_EvntSpeechFinalBossKilledEnd call as
    /// the natural end of EndLevelFinalSpeech.
    /// </summary>
    public void CancelEndLevelFinalSpeech()
    {
        TimerManager.StopTimer(EndLevelFinalSpeech);
        SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
        
        if (E_EvntSpeechFinalBossKilledEnd != null)
        {
            E_EvntSpeechFinalBossKilledEnd();
        }
    }
    
    /// <summary>
    /// At the end this sequence leaves gameDialogsON true and the pause button hidden, unlike the
    /// other sequences.
    /// </summary>
    private void EndLevelFinalSpeech()
    {
        if(_actualDialogLine < _totalDialogLines)
        {
            // Check if is pilot
            if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 2, _actualDialogLine))
            {
                portraitImg.spriteName = "portrait_pilot";
            }
            else
            {
                portraitImg.spriteName = "portrait_commander";
            }
            
            // Change the title and description
            titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[2].dialogLines[_actualDialogLine].dialogLine1;
            descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[2].dialogLines[_actualDialogLine].dialogLine2;
            
            // Move the dialog to next line
            _actualDialogLine++;
            
            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed, EndLevelFinalSpeech);
        }
        else
        {
            SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
            if (E_EvntSpeechFinalBossKilledEnd != null)
            {
                E_EvntSpeechFinalBossKilledEnd();
            }
        }
    }
    #endregion

    #region Cinematics
	/// <summary>
	/// Replaces the dialog data with CinematicsSpeech, so sections read afterwards come from that
	/// file until LevelSpeech is reloaded, as EnableFinalMessages and CallRestartAndSetPlayer do.
	/// The 0.1 s timer hands off to SetLevelTextDialogAfterDelay.
	/// </summary>
	public void EnableCinematicMessages()
	{
        _speechDialogs.gameDialogs.ClearDialogs();
        _speechDialogs.gameDialogs.ReadDialogFromFile("CinematicsSpeech");

		EnablePauseButton(false);
        gameDialogsON = true;
        HudGO.transform.localPosition = new Vector3(7500, 3000, 0);
        
        TimerManager.StartTimer(0.1f, SetLevelTextDialogAfterDelay);
	}
    
    /// <summary>
    /// Only level indices 3, 7 and 11 (areas 4, 8 and 12) have a cinematic. For any other index
    /// nothing is shown and gameDialogsON stays true.
    /// </summary>
    private void SetLevelTextDialogAfterDelay()
    {
        switch (RootGameManager.instance.currentLevelNumber)
        {
            case 3:
                LevelCinematicDialogs();
                break;
            case 7:
                LevelCinematicDialogsBoss8();
                break;
            case 11:
                LevelCinematicDialogsBoss12();
                break;
            default:
                break;
        }        
    }
    
	/// <summary>
	/// Section 0 of the cinematic file; lines that are not the pilot's use the alpha leader
	/// portrait.
	/// </summary>
	private void LevelCinematicDialogs()
	{
		_totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0);
		_actualDialogLine = 0;
		
		// Check if is pilot
		if(_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, 0))
		{
			portraitImg.spriteName = "portrait_pilot";
		}
		else
		{
			portraitImg.spriteName = "portrait_alpha_leader";
		}
		// Change the title and description
		titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
		descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
		
        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
		                        CinematicsSpeech);
		
		SpeechGO.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// On completion it hides the speech panel and raises E_EvntCinematicLevel4Ended but leaves the
	/// HUD and pause button hidden. LevelCinematicAfterDialogs is the public entry for section 1.
	/// </summary>
	private void CinematicsSpeech()
	{
		if(_actualDialogLine < _totalDialogLines)
		{
			// Check if is pilot
			if(_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, _actualDialogLine))
			{
				portraitImg.spriteName = "portrait_pilot";
			}
			else
			{
				portraitImg.spriteName = "portrait_alpha_leader";
			}
			
			// Change the title and description
			titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
			descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
			
			// Move the dialog to next line
			_actualDialogLine++;

            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
			                        CinematicsSpeech);
		}
		else
		{
			gameDialogsON = false;
			SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
            if (E_EvntCinematicLevel4Ended != null)
            {
                E_EvntCinematicLevel4Ended();
            }
		}
	}
	
    /// <summary>
    /// Public entry for section 1 of the same level, paced by CinematicsAfterSpeech; the section
    /// needs at least one line.
    /// </summary>
    public void LevelCinematicAfterDialogs()
    {
        _totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1);
        _actualDialogLine = 0;

        // Check if is pilot
        if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1, 0))
        {
            portraitImg.spriteName = "portrait_pilot";
        }
        else
        {
            portraitImg.spriteName = "portrait_alpha_leader";
        }
        // Change the title and description
        titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine1;
        descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine2;

        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                CinematicsAfterSpeech);

        SpeechGO.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Both branches show the line at the index and advance it, so together they cover every index
    /// below the count. Only the final else restores the pause button and HUD, clears gameDialogsON
    /// and raises E_EvntCinematicLevel4BossFight.
    /// </summary>
    private void CinematicsAfterSpeech()
    {
        if (_actualDialogLine + 1 < _totalDialogLines)
        {
            // Check if is pilot
            if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1, _actualDialogLine))
            {
                portraitImg.spriteName = "portrait_pilot";
            }
            else
            {
                portraitImg.spriteName = "portrait_alpha_leader";
            }

            // Change the title and description
            titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine1;
            descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine2;
            
            // Move the dialog to next line
            _actualDialogLine++;

            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                    CinematicsAfterSpeech);
        }
        else if(_actualDialogLine < _totalDialogLines)
        {
            // Check if is pilot
            if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 1, _actualDialogLine))
            {
                portraitImg.spriteName = "portrait_pilot";
            }
            else
            {
                portraitImg.spriteName = "portrait_alpha_leader";
            }
            
            // Change the title and description
            titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine1;
            descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[1].dialogLines[_actualDialogLine].dialogLine2;

            _actualDialogLine++;
            
            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed, CinematicsAfterSpeech);
        }
        else
        {
            EnablePauseButton(true);
            HudGO.transform.localPosition = Vector3.zero;
            gameDialogsON = false;
            SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
            if (E_EvntCinematicLevel4BossFight != null)
            {
                E_EvntCinematicLevel4BossFight();
            }
        }
    }
    
    /// <summary>
    /// Cinematic for level index 7: section 0 with the brain boss portrait, ending in
    /// E_EvntCinematicLevel8Ended.
    /// </summary>
    private void LevelCinematicDialogsBoss8()
    {
        _totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0);
        _actualDialogLine = 0;
        
        // Check if is pilot
        if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, 0))
        {
            portraitImg.spriteName = "portrait_pilot";
        }
        else
        {
            portraitImg.spriteName = "portrait_brain_boss";
        }
        // Change the title and description
        titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
        descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
        
        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                CinematicsSpeechBoss8);
        
        SpeechGO.transform.localPosition = Vector3.zero;
    }
    
    private void CinematicsSpeechBoss8()
    {
        if (_actualDialogLine < _totalDialogLines)
        {
            // Check if is pilot
            if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, _actualDialogLine))
            {
                portraitImg.spriteName = "portrait_pilot";
            }
            else
            {
                portraitImg.spriteName = "portrait_brain_boss";
            }
            
            // Change the title and description
            titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
            descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
            
            // Move the dialog to next line
            _actualDialogLine++;
            
            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                    CinematicsSpeechBoss8);
        }
        else
        {
            gameDialogsON = false;
            SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
            if (E_EvntCinematicLevel8Ended != null)
            {
                E_EvntCinematicLevel8Ended();
            }
        }
    }
    
    /// <summary>
    /// Stops the pending tick only, so E_EvntCinematicLevel12Ended is not raised.
    /// </summary>
    public void CancelBossDialogLevel12()
    {
        TimerManager.StopTimer(CinematicsSpeechBoss12);
    }
    
    /// <summary>
    /// Cinematic for level index 11: the same pattern with the octopus boss portrait, ending in
    /// E_EvntCinematicLevel12Ended.
    /// </summary>
    private void LevelCinematicDialogsBoss12()
    {
        _totalDialogLines = _speechDialogs.gameDialogs.GetTotalDialogsNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0);
        _actualDialogLine = 0;
        
        // Check if is pilot
        if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, 0))
        {
            portraitImg.spriteName = "portrait_pilot";
        }
        else
        {
            portraitImg.spriteName = "portrait_octopus_boss";
        }
        // Change the title and description
        titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
        descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
        
        TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                CinematicsSpeechBoss12);
        
        SpeechGO.transform.localPosition = Vector3.zero;
    }
    
    private void CinematicsSpeechBoss12()
    {
        if (_actualDialogLine < _totalDialogLines)
        {
            // Check if is pilot
            if (_speechDialogs.gameDialogs.IsDialogPilotForNumberForLevelAndSection(RootGameManager.instance.currentLevelNumber, 0, _actualDialogLine))
            {
                portraitImg.spriteName = "portrait_pilot";
            }
            else
            {
                portraitImg.spriteName = "portrait_octopus_boss";
            }
            
            // Change the title and description
            titleSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine1;
            descriptionSpeechLabel.text = _speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogLevel[0].dialogLines[_actualDialogLine].dialogLine2;
            
            // Move the dialog to next line
            _actualDialogLine++;
            
            TimerManager.StartTimer(_speechDialogs.gameDialogs.dialogData[RootGameManager.instance.currentLevelNumber].dialogSpeed,
                                    CinematicsSpeechBoss12);
        }
        else
        {
            gameDialogsON = false;
            SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
            if (E_EvntCinematicLevel12Ended != null)
            {
                E_EvntCinematicLevel12Ended();
            }
        }
    }
    #endregion

    /// <summary>
    /// Common exit from the opening speech: pause button back, dialog block lifted, HUD shown and
    /// speech hidden. Setting gameReadyToPlay here is what lets PauseGame work.
    /// </summary>
    public void StartLevelAfterSpeech()
	{
        EnablePauseButton(true);
        gameDialogsON = false;
        HudGO.transform.localPosition = Vector3.zero;
        SpeechGO.transform.localPosition = new Vector3(7500, 3000, 0);
        gameReadyToPlay = true;
    }
    
    #region Level loading

    /// <summary>
    /// Fades the overlay from 0 to 1 over 0.9 s, then runs LoadNextLevelStep1; the chain reaches
    /// step 3 after about 0.9 + 0.3 + 0.4 = 1.6 s. Setting onFinished after PlayForward is enough,
    /// because the tween finishes on a later frame.
    /// </summary>
    public void TransitionToBlackScreen()
    {
        transitionAlphaObject.gameObject.SetActive(true);
			
        transitionPanel.alpha = 0;
        transitionAlphaObject.delay = 0;
        transitionAlphaObject.duration = 0.9f;
        transitionAlphaObject.from = 0;
        transitionAlphaObject.to = 1;
		
        transitionAlphaObject.ResetToBeginning();
        transitionAlphaObject.PlayForward();

        EventDelegate.Set(transitionAlphaObject.onFinished,LoadNextLevelStep1);
    }

    private void NullDelegateTween()
    {
    }
    
    /// <summary>
    /// Passes the level number to the persistent loading-screen object and fades that object to
    /// solid over 1 s.
    /// </summary>
    public void LoadNextLevelScreen(int levelNumber)
    {
        loadingGODestroyObj.SetLevelLoadingValues(levelNumber);
        loadingGODestroyObj.SetAndPlayTweenWithValuesFromZeroToSolid(1.0f);
    }

	private void LoadNextLevelStep1()
	{
		_megaAttackOnUse = false;
        // Under the black screen: the buy screen of an in-game purchase goes with the level.
        buyFullGameScreenGO.transform.localPosition = new Vector3(7500, 3000, 0);
        // Replacing the handler keeps a later play of the same tween from running this step again.
        EventDelegate.Set(transitionAlphaObject.onFinished, NullDelegateTween);

        if (E_EvntLoadNewLevelStep1 != null)
        {
            E_EvntLoadNewLevelStep1();
        }
        // Re-arms the one-time E_EvntMoreSpeech for the next level's opening speech.
        spawnPlayer = false;
		Invoke ("LoadNextLevelStep2", 0.3f);
	}

	private void LoadNextLevelStep2()
	{
        // Deactivating the overlay object removes the black fade before step 2 is raised.
        transitionAlphaObject.gameObject.SetActive(false);
        if (E_EvntLoadNewLevelStep2 != null)
        {
            E_EvntLoadNewLevelStep2();
        }
		Invoke ("LoadNextLevelStep3", 0.4f);
	}

	private void LoadNextLevelStep3()
	{
		// Step 3 refills the bar and the player's health before its event, so subscribers see full
		// health.
		RestoreHealthBar();
        thePlayer.RestartHealthOnNewLevel();
        if (E_EvntLoadNewLevelStep3 != null)
        {
            E_EvntLoadNewLevelStep3();
        }
	}
    #endregion

    #region GameOver
    /// <summary>
    /// Hides the speech and the pause menu, blocks the special attack and pausing, starts the
    /// game-over typewriter and posts the final score.
    /// </summary>
    public void ShowGameOverText()
    {
        HideSpeechGameObject();
        pauseRootObj.transform.localPosition = new Vector3(7000, 3000, 0);
        gameDialogsON = true;
        gameReadyToPlay = false;
        gameOverLabel.enabled = true;
        gameOverTypewriterEffect.ResetToBeginning();
        AchievementsAndLeaderBoardsManager.instance.PostScore(_scoreGame);
    }
    
    /// <summary>
    /// Shows the restart menu 1 s later. Setting RootGameManager.gameinPause raises
    /// E_EventGamePaused, which also sets gameIsPaused through SetGamePaused.
    /// </summary>
    public void GameOverCallbackTypewriterEffect()
    {
        Invoke("ShowRestartGameMenu", 1);
        gameDialogsON = false;
        RootGameManager.instance.gameinPause = true;
    }

    private void ShowRestartGameMenu()
    {
        gameOverLabel.enabled = false;
        // SetActive(true) comes before the move, so the menu appears even if it had been
        // deactivated.
        GameoverRootGO.SetActive(true);
        GameoverRootGO.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// Reloads LevelSpeech in case a cinematic replaced it, clears the mega attack lock and shows
    /// the area title at 10 characters a second, twice the speed used by EnableAreaText. Unlike
    /// that path it starts no speech and only removes the title after 1.5 s.
    /// </summary>
    public void CallRestartAndSetPlayer()
    {
        _speechDialogs.gameDialogs.ClearDialogs();
        _speechDialogs.gameDialogs.ReadDialogFromFile("LevelSpeech");
        _megaAttackOnUse = false;
        areaTitleLabel.enabled = true;
        areaTitleLabel.text = string.Format("AREA {0}", RootGameManager.instance.currentLevelNumber+1);
        areaLabelTypewriterEffect.charsPerSecond = 10;
        areaLabelTypewriterEffect.ResetToBeginning();
        Invoke("DisableAreaTitleOnRestartCallbackTypewriter", 1.5f);
    }
    
    public void DisableAreaTitleOnRestartCallbackTypewriter()
    {
        DisableAreaText();
    }
    
    #endregion

	#region Sharing on social networks
	/// <summary>
	/// Sharing is ignored until HideGUI has run. The social manager's posted events, subscribed in
	/// HideGUI, call AchievementCheck.
	/// </summary>
	public void ShareScoreOnFacebook()
	{
        if(!_gameLoading)
        {
            SocialNetworkManager.instance.PostScoreToFacebookWall(_scoreGame);
        }
	}
	
	public void ShareScoreOnTwitter()
	{
        if(!_gameLoading)
        {
            SocialNetworkManager.instance.PostScoreInTwitter(_scoreGame);
        }
	}

    public void ShareOnFacebook()
    {
        if(!_gameLoading)
        {
            SocialNetworkManager.instance.PostInFacebook();
        }
    }
    
    public void ShareOnTwitter()
    {
        if(!_gameLoading)
        {
            SocialNetworkManager.instance.PostInTwitter();
        }
    }
    #endregion

    #region PauseMenu
    /// <summary>
    /// Handler for RootGameManager.E_EventGamePaused, keeping the local copy of the pause flag.
    /// </summary>
    private void SetGamePaused(bool paused)
    {
        gameIsPaused = paused; 
    }
    
    /// <summary>
    /// NGUITools.SetActive switches the whole button object and its children.
    /// </summary>
    private void EnablePauseButton(bool enable)
    {
        NGUITools.SetActive(pauseBtnGO, enable);
    }

    /// <summary>
    /// Sets the global pause, whose event sets gameIsPaused so a second tap is ignored. It then
    /// shows the pause menu and asks Unity to unload unreferenced assets.
    /// </summary>
    public void PauseGame()
    {
        if (!gameIsPaused && !goingOut && gameReadyToPlay && !_gameLoading)
        {
            RootGameManager.instance.gameinPause = true;
            pauseRootObj.transform.localPosition = Vector3.zero;
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// Raises this class's E_EvntRestartGame, not RootGameManager's. It then zeroes and redraws the
    /// score, refreshes the missile and life displays, and hides the game-over menu.
    /// </summary>
    public void RestartGame()
    {
        if (!_gameLoading)
        {
            if (E_EvntRestartGame != null)
            {
                E_EvntRestartGame();
            }
            // Restore all posisible parameters
            _scoreGame = 0;
            SetScoreLabelsRecursive();
            missileLabel.text = string.Format("{0}", thePlayer.megaBombs);
            RestoreHealthBar();
            GameoverRootGO.transform.localPosition = new Vector3(7500, 3000, 0);
            gameReadyToPlay = true;
        }
    }

    /// <summary>
    /// Hides the pause menu and clears the global pause, which clears gameIsPaused through
    /// SetGamePaused.
    /// </summary>
    public void ContinueGame()
    {
        if (!goingOut && !_gameLoading)
        {
            HidePauseGUI();
            gameReadyToPlay = true;
            RootGameManager.instance.gameinPause = false;
        }
    }

    /// <summary>
    /// goingOut makes this run once. The fade panel waits 0.2 s, goes from 0 to 1 over 1.5 s and
    /// then calls ExitGamePart2. The pause menu is hidden 1.5 / 2 = 0.75 s after the call, partway
    /// through the fade.
    /// </summary>
    public void ExitGame()
    {
        if (!goingOut && !_gameLoading)
        {
            goingOut = true;
            gameReadyToPlay = false;
            SoundManager.instance.StopAllMusicAndDestroy();
            fadeAlphaPanel.gameObject.SetActive (true);

            transitionPanel.alpha = 0;
            fadeAlphaPanel.delay = 0.2f;
            fadeAlphaPanel.duration = 1.5f;
            fadeAlphaPanel.from = 0;
            fadeAlphaPanel.to = 1;
            fadeAlphaPanel.ResetToBeginning();
            fadeAlphaPanel.PlayForward();

            EventDelegate.Set(fadeAlphaPanel.onFinished, ExitGamePart2);

            Invoke ("HidePauseGUI", fadeAlphaPanel.duration / 2.0f);
        }
    }

	private void HidePauseGUI()
	{
        pauseRootObj.transform.localPosition = new Vector3(7000, 3000, 0);
	}

    /// <summary>
    /// Clears the fade handler, shows the loading screen and calls TimerManager.DestroyAndCleanUp
    /// before loading the MainMenu scene 0.5 s later.
    /// </summary>
    private void ExitGamePart2()
    {
        EventDelegate.Set(fadeAlphaPanel.onFinished, NullDelegateTween);
        NGUITools.SetActive(loadingScreen, true);
        Invoke ("LoadMenuAgain", 0.5f);
        TimerManager.DestroyAndCleanUp();
    }

	private void LoadMenuAgain()
	{
        Application.LoadLevel("MainMenu");
	}
    #endregion

    #region EndGame
    /// <summary>
    /// HideGUI parks every overlay and the HUD, then the end screen alone is brought in.
    /// </summary>
    public void ShowEndGame()
    {
        HideGUI();
        endGameGO.transform.localPosition = Vector3.zero;
    }
    
    /// <summary>
    /// Without the purchase flag the player goes to the buy flow; with it, to the normal exit.
    /// </summary>
    public void EndGameScreenButton()
	{
        if(!RootGameManager.instance.gamePurchased)
        {
            ShowPurchaseScreen();
        }
        else
        {
            ExitGame();
        }
	}
    #endregion
    
    #region Buy game logic

    /// <summary>
    /// Moves the end screen away, then takes one of three paths. With no network it shows a 3 s
    /// notice. With the store started it shows the buy screen, appending the price when a product
    /// is known. Otherwise it starts the store, sets _internetWasNotAvailableBefore and shows a
    /// Contacting notice with no timeout, which HandleEvntGetInventoryDone deals with.
    /// </summary>
    private void ShowPurchaseScreen()
    {
        endGameGO.transform.localPosition = new Vector3(5000, 8000, 0);
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Cancelling the pending RemovePopupInfo before a new notice gives the new text its
            // full 3 s, instead of letting an older timer cut it short.
            CancelInvoke("RemovePopupInfo");
            RemovePopupInfo();
            popupbuyFullGameLabel.text = languageManager.TextStrings["NoInternetConnection"];
            buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
            Invoke("RemovePopupInfo", 3f);
        }
        else
        {
            if (RootGameManager.instance.iapManager.PurchasesInitiated())
            {
                buyFullGameScreenGO.transform.localPosition = Vector3.zero;
                if (RootGameManager.instance.iapManager.aPurchase != null)
                {
                    buyFullGameLabel.text = languageManager.TextStrings["buyGameLabel"] + RootGameManager.instance.iapManager.aPurchase.priceWithCurrencyCode;
                }
                else
                {
                    buyFullGameLabel.text = languageManager.TextStrings["buyGameLabel"];
                }
            }
            else
            {
                _internetWasNotAvailableBefore = true;
                _buyButtonTouchedOniOS = true;
                RootGameManager.instance.iapManager.InitIAP();
                CancelInvoke("RemovePopupInfo");
                RemovePopupInfo();
                popupbuyFullGameLabel.text = languageManager.TextStrings["ContactingStore"];
                buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
            }
        }
    }
    
    /// <summary>
    /// Ignored while exiting or loading; the outcome arrives through the IAP events subscribed in
    /// Start.
    /// </summary>
    public void ButtonBuyFullGame()
    {
        if (!goingOut && !_gameLoading)
        {
            RootGameManager.instance.iapManager.BuyGame();
        }
    }

    private void RemovePopupInfo()
    {
        buyFullGamePopupInfoGO.transform.localPosition = new Vector3(-5000, 3000, 0);
    }

    private void RemovePopupInfoAndShowBuyAgain()
    {
        ShowPurchaseScreen();
    }

    /// <summary>
    /// Each failure handler shows its message for 3 s and reopens the buy screen at 3.1 s, just
    /// after the notice has gone.
    /// </summary>
    private void HandleEvntPurchasesNotAllowed()
    {
        CancelInvoke("RemovePopupInfo");
        RemovePopupInfo();
        popupbuyFullGameLabel.text = languageManager.TextStrings["PurchasesNotAllowed"];
        buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
        Invoke("RemovePopupInfo", 3f);
        Invoke("ShowPurchaseScreen", 3.1f);
    }

    /// <summary>
    /// Sets and saves the purchase flag at once and shows the success notice for 3 s. It then
    /// starts TransitionToBlackScreen, which runs the level-load chain.
    /// </summary>
    private void HandleEvntPurchaseProductOK()
    {
        RootGameManager.instance.gamePurchased = true;
        CancelInvoke("RemovePopupInfo");
        RemovePopupInfo();
        popupbuyFullGameLabel.text = languageManager.TextStrings["PurchaseOK"];
        buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
        Invoke("RemovePopupInfo", 3f);
        Invoke("TransitionToBlackScreen", 3.1f);
        RootGameManager.instance.SavePreferencesValues();
    }

    private void HandleEvntPurchaseProductError()
    {
        CancelInvoke("RemovePopupInfo");
        RemovePopupInfo();
        popupbuyFullGameLabel.text = languageManager.TextStrings["PurchaseError"];
        buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
        Invoke("RemovePopupInfo", 3f);
        Invoke("ShowPurchaseScreen", 3.1f);
    }

    private void HandleEvntPurchaseProductCancelled()
    {
        CancelInvoke("RemovePopupInfo");
        RemovePopupInfo();
        popupbuyFullGameLabel.text = languageManager.TextStrings["PurchaseCancelled"];
        buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
        Invoke("RemovePopupInfo", 3f);
        Invoke("ShowPurchaseScreen", 3.1f);
    }

    private void HandleEvntPurchasesNotConfigured()
    {
        CancelInvoke("RemovePopupInfo");
        RemovePopupInfo();
        // The not-configured case reuses the not-allowed text.
        popupbuyFullGameLabel.text = languageManager.TextStrings["PurchasesNotAllowed"];
        buyFullGamePopupInfoGO.transform.localPosition = Vector3.zero;
        Invoke("RemovePopupInfo", 3f);
        Invoke("ShowPurchaseScreen", 3.1f);
    }

    /// <summary>
    /// Acts only after ShowPurchaseScreen had to start the store, and only once per start. A
    /// product already in the Purchased state is treated as restored: the flag is saved and the
    /// fade starts after 3.1 s. Any other state shows the buy screen with its price. With no
    /// product nothing changes and the Contacting notice stays.
    /// </summary>
    private void HandleEvntGetInventoryDone()
    {
        if (_internetWasNotAvailableBefore)
        {
            _internetWasNotAvailableBefore = false;
            CancelInvoke("RemovePopupInfo");
            if (RootGameManager.instance.iapManager.aPurchase != null)
            {
                if(RootGameManager.instance.iapManager.aPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                {
                    popupbuyFullGameLabel.text = languageManager.TextStrings["PurchaseRestoredOK"];
                    Invoke("RemovePopupInfo", 3f);
                    RootGameManager.instance.gamePurchased = true;
                    RootGameManager.instance.SavePreferencesValues();
                    Invoke("TransitionToBlackScreen", 3.1f);
                }
                else
                {
                    RemovePopupInfo();
                    buyFullGameScreenGO.transform.localPosition = Vector3.zero;
                    buyFullGameLabel.text = languageManager.TextStrings["buyGameLabel"] + RootGameManager.instance.iapManager.aPurchase.priceWithCurrencyCode;
                }
            }
        }
    }
    #endregion

    #region Achievements
    /// <summary>
    /// Called from the social posted events; asks the achievement manager to check the share
    /// achievement.
    /// </summary>
    private void AchievementCheck()
    {
        AchievementsAndLeaderBoardsManager.instance.CheckForAchievementCompletion((int)AchievementsEnumID.fullblast_sharegame);
    }
                
	/// <summary>
	/// PlayReverse slides the panel in, because PlayForward is the hidden end that HideGUI and
	/// HideAchievement use.
	/// </summary>
	private void ShowAchievement(string _title, string _titleAchievement, string _imagePath)
	{

		titleAchievementsLbl.text = _title;
		descriptionAchievementsLbl.text = _titleAchievement;
		achievementsTween.PlayReverse ();
	}

	private void HideAchievement()
	{
		achievementsTween.PlayForward ();
    }
#endregion
}
