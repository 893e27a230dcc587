/*
 * Runs the main menu scene with NGUI widgets. Awake loads the localized menu strings, labels the
 * level buttons and subscribes to the in-app purchase events. Start begins the menu music with a
 * fade-in and restores the quality setting. It then schedules SetUpPanels, which places the panels
 * and loads saved settings into the controls. About 0.3 seconds later UnlockMenuInput sets
 * allValuesWereInitiated, which gates most button handlers. Panels slide in and out through
 * TweenPosition components, and popups appear by moving to the local origin and disappear by
 * moving thousands of units away. Choosing an unlocked level saves the difficulty, fades the
 * screen and loads the game scene.
 */
using UnityEngine;
using GoogleMobileAdsSample;
using System.Collections.Generic;

//Class to manage all Main menu panel
public class MainMenuUI : MonoBehaviour {

	//Panels
	[HideInInspector]
	public GameObject mainMenuPanelGO;

	/// <summary>
	/// Not set in the inspector: Awake finds it through the LoadingScreen tag. It reloads its
	/// language text, receives the chosen level and plays the final fade. InitGame sets it to null
	/// just before the scene change.
	/// </summary>
	[HideInInspector]
	public DontDestroyObject loadingObject;
	
	[HideInInspector]
	public GameObject loadingScreenPanel;

	[HideInInspector]
	public TweenAlpha buttonStartTweenAlpha;

	[HideInInspector]
	public GameObject buyFullGameButton;

	[HideInInspector]
	public UILabel buyFullGameLbl;
	
	[HideInInspector]
	public GameObject level1FreeModeButton;

	[HideInInspector]
	public GameObject levelsListScrollView;

	[HideInInspector]
	public UISprite leaderBoardsSprite;

	[HideInInspector]
	public UISprite achievementsSprite;

	[HideInInspector]
	public UILabel tapPlayLbl;

	[HideInInspector]
	public Animation menuAnimation;

	[HideInInspector]
	public Animation flyCameraAnimation;

	[HideInInspector]
	public UITable listLevelsTable;

	[HideInInspector]
	public UILabel levelTitleLbl;

	[HideInInspector]
	public TweenPosition tweenLevelSelection;
	
	[HideInInspector]
	public TweenPosition titleStartTweenPosition;

	//Controls
	[HideInInspector]
	public UISprite backgroundAnchorControlsSprite;
	
	[HideInInspector]
	public UILabel titleControls;

	[HideInInspector]
	public UILabel controlRelativeLbl;
	
	[HideInInspector]
	public UILabel controlGravityLbl;
	
	[HideInInspector]
	public UILabel controlTouchesLbl;

	[HideInInspector]
	public UILabel sensibilityLbl;

	[HideInInspector]
	public UISlider sliderSensibility;
	
	[HideInInspector]
	public UIToggle gravityControlToggle;
	
	[HideInInspector]
	public UIToggle touchesControlToggle;
	
	[HideInInspector]
	public UIToggle relativeControlToggle;

	[HideInInspector]
	public UIToggle iCadeControlToggle;

	[HideInInspector]
	public UIToggle enableSoundToggle;

	[HideInInspector]
	public UIToggle2Objects enableMusicToggle;

	[HideInInspector]
	public UISprite backgroundLevelsSprite;
	
	//Options
	[HideInInspector]
	public UISprite backgroundAnchorOptionsSprite;
	
	[HideInInspector]
	public UISprite backgroundAnchorInfoSprite;
	
	[HideInInspector]
	public UILabel infoLabel;
	
	[HideInInspector]
	public UILabel titleOptions;
	
	[HideInInspector]
	public UILabel antiAliasValue;
	
	[HideInInspector]
	public UILabel graphicsQualityTitle;

	[HideInInspector]
	public UILabel difficultyTitle;
	
	[HideInInspector]
	public UILabel lowDifficultyLbl;
	
	[HideInInspector]
	public UILabel mediumDifficultyLbl;
	
	[HideInInspector]
	public UILabel highDifficultyLbl;
	
	[HideInInspector]
	public UILabel lowQualityLbl;
	
	[HideInInspector]
	public UILabel mediumQualityLbl;
	
	[HideInInspector]
	public UILabel highQualityLbl;

	[HideInInspector]
	public UIPopupList languageList;

	[HideInInspector]
	public UISlider sliderQuality;

	[HideInInspector]
	public UISlider sliderDifficulty;
	
	[HideInInspector]
	public UIPopupList antiAliasList;

	[HideInInspector]
	public UILabel languageLbl;
	
	[HideInInspector]
	public UILabel warningAliasLbl;

	[HideInInspector]
	public UILabel socialNetworkLbl;

	[HideInInspector]
	public UILabel popupBuyGameLbl;

	[HideInInspector]
	public UILabel enableGamecenterPlayServicesLbl;

	[HideInInspector]
	public FadePanels fadePopupInfo;

	[HideInInspector]
	public PlayerMenu playerMenu;

	[HideInInspector]
	public UISprite twitterCheckBoxSprite;

	[HideInInspector]
	public UISprite facebookCheckBoxSprite;

	[HideInInspector]
	public UIToggle enableGamecenterPlayServicesToggle;

	//Info credits
	[HideInInspector]
	public TypewriterEffect creditsLabelTypewriterEffect;

	[HideInInspector]
	public GameObject warningAntiAliasGO;

	[HideInInspector]
	public GameObject popupRestorePurchasesGO;

	[HideInInspector]
	public GameObject optionsRestorePurchasesButtonGO;
	
	[HideInInspector]
	public UILabel popupRestorePurchasesLbl;

	[HideInInspector]
	public GameObject buttonPopupRestorePurchasesGO;

	[HideInInspector]
	public AudioClip menuMusic;

	[HideInInspector]
	public UILabel loginPlayServicesButtonLabel;

	[HideInInspector]
	public GameObject buttonLoginPlayServicesGO;

	/// <summary>
	/// Hidden by a far-off local position and shown by moving it to Vector3.zero, the same as the
	/// other popups here.
	/// </summary>
	public GameObject popupUnlockFullGameGO;

	public UILabel popupInfoLbl;

	public GameObject popupInfoGO;

	/// <summary>
	/// Each button's array index becomes its zero-based level id (valueToSend) in Awake.
	/// SetUpPanels and StartGame both compare that id with the saved levelUnlocked.
	/// </summary>
	public GameObject[] listLevelsGO;

	/// <summary>
	/// The control type picked on the toggles but not yet committed. Only CloseControlsPanel copies
	/// it to RootGameManager and saves it.
	/// </summary>
	private ControlType _control;
	private int aliasLevel;
	/// <summary>
	/// Mirrors the quality slider's snap points 0, 0.5 and 1. If the slider reports any other
	/// value, it keeps its previous value.
	/// </summary>
	private float qualityLevel;
	/// <summary>
	/// Blocks repeated taps while a panel close or a level start is pending. StartGame sets it and
	/// nothing clears it before the scene changes.
	/// </summary>
	private bool buttonPressed;
	/// <summary>
	/// Holds the "Menu" strings for the current language. LanguageSelect clears and reloads it, and
	/// OnDestroy clears it and drops the reference.
	/// </summary>
	private LanguageManager languageManager = new LanguageManager();
	/// <summary>
	/// The target music volume. Start loads the clip at this volume, mutes it, then fades it back
	/// up to this value.
	/// </summary>
	private float menuMusicVolume = 0.6f;
	// Use this for initialization
	void Awake () 
	{
		// This must run first: the level labels below and UpdateLanguageLabels in Start read these
		// strings.
		languageManager.ReadJsonFileWithStrings ("Menu",RootGameManager.instance.globalLanguage);

		// Only an exact stored value of 0, 0.5 or 1 is copied. Any other value leaves qualityLevel
		// at its default of 0 until Start reads the slider.
		if (RootGameManager.instance.qualityValue == 0f){
			qualityLevel = 0f;
		}
		
		else if (RootGameManager.instance.qualityValue == 0.5f){
			qualityLevel = 0.5f;
		}
		
		else if (RootGameManager.instance.qualityValue == 1f){
			qualityLevel = 1f;
		}

		// An object tagged LoadingScreen with a DontDestroyObject component must exist when this
		// scene wakes, or this line fails.
		loadingObject = GameObject.FindWithTag("LoadingScreen").GetComponent<DontDestroyObject>();

		for (int i = 0; i < listLevelsGO.Length; i++) {
			// Each button needs a child named "Label". For example, the button at index 2 gets
			// valueToSend 2 and shows the "level" string followed by 3.
			listLevelsGO[i].transform.FindChild("Label").GetComponent<UILabel>().text = languageManager.TextStrings["level"] + (i+1);
			listLevelsGO[i].GetComponent<UIButtons>().valueToSend = i;
		}


		//Subscribe to IAP manager events
		RootGameManager.instance.iapManager.EvntPurchaseProductCancelled += HandleEvntPurchaseProductCancelled;
		// OnDestroy removes each handler added in this block, so the iapManager keeps no
		// references to this menu after the scene ends.
		RootGameManager.instance.iapManager.EvntPurchaseProductError += HandleEvntPurchaseProductError;
		RootGameManager.instance.iapManager.EvntPurchaseProductOK += HandleEvntPurchaseProductOK;
		RootGameManager.instance.iapManager.EvntPurchaseRestored += HandleEvntPurchaseRestored;
		RootGameManager.instance.iapManager.EvntPurchasesNotAllowed += HandleEvntPurchasesNotAllowed;
		RootGameManager.instance.iapManager.EvntPurchaseNotRestored += HandleEvntPurchasesNotRestored;
		RootGameManager.instance.iapManager.EvntPurchasesNotConfigured += HandleEvntPurchasesNotConfigured;
		RootGameManager.instance.iapManager.EvntGetInventoryDone += HandleEvntGetInventoryDone;
	}



	void Start () 
	{
		// The clip is loaded at the target volume, set to 0 and only then played. The FadeAudio
		// coroutine can then raise it to 0.6 over 2 seconds without a loud first frame.
		SoundManager.instance.LoadMusic (menuMusic, menuMusicVolume, true);
		SoundManager.instance.ChangeMusicVolume (menuMusic ,0f);
		SoundManager.instance.PlayMusic (menuMusic);
		StartCoroutine(SoundManager.instance.FadeAudio(2f, menuMusic,menuMusicVolume,false, Fade.In));

		// With all four anchor targets cleared, NGUI no longer recomputes this label's rectangle
		// from other widgets, so it keeps the placement it has now.
		tapPlayLbl.bottomAnchor.target = null;
		tapPlayLbl.topAnchor.target = null;
		tapPlayLbl.leftAnchor.target = null;
		tapPlayLbl.rightAnchor.target = null;


		leaderBoardsSprite.spriteName = "games_leaderboards_google";
		achievementsSprite.spriteName = "games_achievements_google";

		// Hides the service toggle, the options restore button and the iCade toggle. Their
		// handlers stay wired but cannot be reached while these are inactive.
		enableGamecenterPlayServicesLbl.enabled = false;
		optionsRestorePurchasesButtonGO.SetActive(false);
		enableGamecenterPlayServicesToggle.gameObject.SetActive(false);
		optionsRestorePurchasesButtonGO.SetActive(false);
		iCadeControlToggle.gameObject.SetActive(false);

		RootGameManager.instance.gameinPause = false;
		// Restores the saved sensitivity before the controls panel can be opened.
		sliderSensibility.value = RootGameManager.instance.dataSaved.sliderSensitivityValue;

		// With no saved data, quality is forced to the highest level, so only the last branch
		// below runs and sets masterTextureLimit to 0, meaning full-size textures. A value of 1
		// halves texture size and 2 quarters it.
		if (RootGameManager.instance.noDataFound){
			qualityLevel = 1f;
			sliderQuality.value = 1f;
			RootGameManager.instance.qualityValue = qualityLevel;
			
			if (RootGameManager.instance.qualityValue == 0f){
				QualitySettings.masterTextureLimit = 2;
			}
			else if (RootGameManager.instance.qualityValue == 0.5f){
				QualitySettings.masterTextureLimit = 1;
			}
			else if (RootGameManager.instance.qualityValue == 1f){
				QualitySettings.masterTextureLimit = 0;
			}
		}
		else{
			// With saved data, only the slider and qualityLevel are restored here; QualitySettings
			// are left as they are.
			sliderQuality.value= RootGameManager.instance.dataSaved.sliderQuality;
			
			if (sliderQuality.value == 1f){
				qualityLevel = 1f;
			}
			
			else if (sliderQuality.value == 0.5f){
				qualityLevel = 0.5f;
			}
			
			else if (sliderQuality.value == 0f){
				qualityLevel = 0f;
			}
		}

		// Starting from the saved type means closing the controls panel without touching a toggle
		// writes the same type back.
		_control = RootGameManager.instance._controls;


		// UpdateLanguageLabels also calls loadingObject.LoadLanguage at its end, so the next line
		// runs that step a second time.
		UpdateLanguageLabels();

		loadingObject.LoadLanguage();

		// Parks every popup far outside the view. Later code shows a popup by moving it to
		// Vector3.zero and hides it again at its own far-off position.
		popupUnlockFullGameGO.transform.localPosition = new Vector3(-5000f,-3000f,0f);
		warningAntiAliasGO.transform.localPosition = new Vector3(5000f,5000f,0f);
		popupRestorePurchasesGO.transform.localPosition = new Vector3(9000f,5000f,0f);
		popupUnlockFullGameGO.transform.localPosition = new Vector3(9000f,5000f,0f);
		popupInfoGO.transform.localPosition = new Vector3(9000,5000,0);

		// Panel layout waits 0.15 seconds so NGUI can resolve the anchors once. SetUpPanels
		// then detaches them and moves the panels by hand.
		Invoke("SetUpPanels",0.15f);

		// A login is attempted only when the saved flag is on. The result comes back through
		// EvntLogged into LoggedInGamecenterPlayServices, which sets the label and the flag.
		if (AchievementsAndLeaderBoardsManager.instance != null) {
			AchievementsAndLeaderBoardsManager.instance.EvntLogged += LoggedInGamecenterPlayServices;
			if (RootGameManager.instance.gamecenterPlayServicesEnabled)
				AchievementsAndLeaderBoardsManager.instance.LoginServices ();
		}
	}

	/// <summary>
	/// Besides clearing strings, this undoes the Awake and Start subscriptions. The null checks
	/// skip removal when the root manager or its iapManager no longer exists.
	/// </summary>
	void OnDestroy(){

		menuMusic = null;

		languageManager.ClearAllStrings();
		languageManager = null;

		if ( RootGameManager.instance != null && RootGameManager.instance.iapManager != null){
			RootGameManager.instance.iapManager.EvntPurchaseProductCancelled -= HandleEvntPurchaseProductCancelled;
			RootGameManager.instance.iapManager.EvntPurchaseProductError -= HandleEvntPurchaseProductError;
			RootGameManager.instance.iapManager.EvntPurchaseProductOK -= HandleEvntPurchaseProductOK;
			RootGameManager.instance.iapManager.EvntPurchaseRestored -= HandleEvntPurchaseRestored;
			RootGameManager.instance.iapManager.EvntPurchasesNotAllowed -= HandleEvntPurchasesNotAllowed;
			RootGameManager.instance.iapManager.EvntPurchaseNotRestored -= HandleEvntPurchasesNotRestored;
			RootGameManager.instance.iapManager.EvntPurchasesNotConfigured -= HandleEvntPurchasesNotConfigured;
			RootGameManager.instance.iapManager.EvntGetInventoryDone -= HandleEvntGetInventoryDone;
		}

		if (AchievementsAndLeaderBoardsManager.instance != null) {
			AchievementsAndLeaderBoardsManager.instance.EvntLogged -= LoggedInGamecenterPlayServices;
		}
	}

	/// <summary>
	/// Social login events are tied to enable and disable. If SocialNetworkManager.instance is null
	/// at enable time, the check boxes change only through SetUpPanels.
	/// </summary>
	void OnEnable(){
		if (SocialNetworkManager.instance != null) {
			SocialNetworkManager.instance.E_evntTwitterLogged += TwitterLogged;
			SocialNetworkManager.instance.E_evntFacebookLogged += FacebookLogged;
		}
	}

	void OnDisable(){
		if (SocialNetworkManager.instance != null) {
			SocialNetworkManager.instance.E_evntTwitterLogged -= TwitterLogged;
			SocialNetworkManager.instance.E_evntFacebookLogged -= FacebookLogged;
		}
	}

	/// <summary>
	/// Runs once, through Invoke from Start, and ends by scheduling UnlockMenuInput. It also starts
	/// the menu and camera animations and hides the loading panel.
	/// </summary>
	private void SetUpPanels(){
		backgroundLevelsSprite.bottomAnchor.target = null;
		backgroundLevelsSprite.topAnchor.target = null;
		backgroundLevelsSprite.leftAnchor.target = null;
		backgroundLevelsSprite.rightAnchor.target = null;
		
		backgroundAnchorControlsSprite.bottomAnchor.target=null;
		backgroundAnchorControlsSprite.topAnchor.target=null;
		backgroundAnchorControlsSprite.leftAnchor.target = null;
		backgroundAnchorControlsSprite.rightAnchor.target = null;
		
		
		backgroundAnchorOptionsSprite.bottomAnchor.target = null;
		backgroundAnchorOptionsSprite.topAnchor.target = null;
		backgroundAnchorOptionsSprite.leftAnchor.target = null;
		backgroundAnchorOptionsSprite.rightAnchor.target = null;
		
		
		backgroundAnchorInfoSprite.bottomAnchor.target = null;
		backgroundAnchorInfoSprite.topAnchor.target = null;
		backgroundAnchorInfoSprite.leftAnchor.target = null;
		backgroundAnchorInfoSprite.rightAnchor.target = null;
		// The info panel is hidden by deactivating it rather than moving it. OpenInfoGame and
		// CloseInfoGame swap it with the options panel the same way.
		backgroundAnchorInfoSprite.gameObject.SetActive (false);
		
		menuAnimation.Play();
		flyCameraAnimation.Play();

		// Both check boxes start enabled and are switched off when offline or not logged in. When
		// offline, SocialNetworkManager is not called at all. TwitterLogged and FacebookLogged
		// switch them back on.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			facebookCheckBoxSprite.enabled = false;
			twitterCheckBoxSprite.enabled = false;
		}
		else{
			if (!SocialNetworkManager.instance.CheckFacebookIsLogged())
				facebookCheckBoxSprite.enabled = false;
			if (!SocialNetworkManager.instance.CheckTwitterIsLogged())
				twitterCheckBoxSprite.enabled = false;
		}
		

		// The test is id <= levelUnlocked, the same one StartGame uses. For example, with
		// levelUnlocked 2, the lock sprites on ids 0, 1 and 2 are hidden.
		for (int i = 0; i < listLevelsGO.Length; i++) {
			var id = listLevelsGO[i].GetComponent<UIButtons>().valueToSend;
			if (id <= RootGameManager.instance.dataSaved.levelUnlocked){		
				listLevelsGO[i].transform.FindChild("LockSprite").GetComponent<UISprite>().enabled = false;	
			}
		}

		// Starting positions: levels to the right, controls to the left, options below. The panels
		// come into view when their TweenPosition plays forward.
		backgroundLevelsSprite.transform.localPosition = new Vector3(600.0f,75.0f,0.0f);
		backgroundAnchorControlsSprite.transform.localPosition = new Vector3(-600.0f,75.0f,0.0f);
		backgroundAnchorOptionsSprite.transform.localPosition = new Vector3(0f,-900f,0f);

		// Maps the saved mode to the slider as Easy 0, Normal 0.5 and Hard 1. This is the reverse
		// of the mapping in StartGame.
		if (RootGameManager.instance.dataSaved.difficultyMode == _DifficultyMode.Easy){
			sliderDifficulty.value = 0f;
		}
		else if (RootGameManager.instance.dataSaved.difficultyMode == _DifficultyMode.Normal){
			sliderDifficulty.value = 0.5f;
		}
		else if (RootGameManager.instance.dataSaved.difficultyMode == _DifficultyMode.Hard){
			sliderDifficulty.value = 1f;
		}
		


		// Only the toggle matching the saved type is switched on. If NGUI raises that toggle's
		// callback here, it only writes the same type into _control.
		if (RootGameManager.instance._controls == ControlType.Relative){
			relativeControlToggle.value = true;		
		}
		
		if (RootGameManager.instance._controls == ControlType.GravityBased){
			gravityControlToggle.value = true;
		}
		
		if (RootGameManager.instance._controls == ControlType.Touches){
			touchesControlToggle.value = true;
		}

		if (RootGameManager.instance._controls == ControlType.iCade){
			iCadeControlToggle.value = true;
		}

		// These assignments happen while allValuesWereInitiated is still false, so AudioChange and
		// MusicChange ignore any callbacks they trigger.
		enableMusicToggle.value = RootGameManager.instance.musicEnabled;
		enableSoundToggle.value = RootGameManager.instance.soundEnabled;
		loadingScreenPanel.SetActive (false);

		// Menu input stays locked for another 0.3 seconds after the panels are placed.
		Invoke("UnlockMenuInput",0.3f);
	}

	/// <summary>
	/// False until UnlockMenuInput runs. It gates ShowLevelSelection, the panel openers, buying,
	/// audio, music, service, language and level buttons.
	/// </summary>
	private bool allValuesWereInitiated;
	private void UnlockMenuInput(){
		allValuesWereInitiated = true;
	}


	/// <summary>
	/// Rewrites every visible menu text from the strings now loaded. Start calls it, and
	/// LanguageSelect calls it after reloading.
	/// </summary>
	private void UpdateLanguageLabels(){
		tapPlayLbl.text = languageManager.TextStrings["tapToPlay"];
		levelTitleLbl.text = languageManager.TextStrings["selectlevel"];
		for (int i = 0; i < listLevelsGO.Length; i++) {
			listLevelsGO[i].transform.FindChild("Label").GetComponent<UILabel>().text = languageManager.TextStrings["level"] + (i+1);
		}

		warningAliasLbl.text = languageManager.TextStrings["AntiAliasWarning"];

	
		titleControls.text = languageManager.TextStrings["ControlsTitle"];
		controlRelativeLbl.text = languageManager.TextStrings["ControlTypeRelative"];
		controlGravityLbl.text = languageManager.TextStrings["ControlTypeGravity"];		
		controlTouchesLbl.text = languageManager.TextStrings["ControlTypeTouches"];
		
		sensibilityLbl.text= languageManager.TextStrings["AdjustSensibility"];
	
		titleOptions.text = languageManager.TextStrings["OptionsTitle"];
		antiAliasValue.text= languageManager.TextStrings["AntiAliasValor"];
		graphicsQualityTitle.text = languageManager.TextStrings["GraphicsQualityLabel"];
		difficultyTitle.text= languageManager.TextStrings["Difficulty"];
		lowDifficultyLbl.text = languageManager.TextStrings["DifficultyLow"];
		mediumDifficultyLbl.text = languageManager.TextStrings["DifficultyMedium"];
		highDifficultyLbl.text = languageManager.TextStrings["DifficultyHigh"];

		lowQualityLbl.text= languageManager.TextStrings["GraphicsQualityLow"];
		mediumQualityLbl.text= languageManager.TextStrings["GraphicsQualityMedium"];
		highQualityLbl.text = languageManager.TextStrings["GraphicsQualityHigh"];



		socialNetworkLbl.text= languageManager.TextStrings["SocialNetwork"];
		
		popupBuyGameLbl.text = languageManager.TextStrings["UnlockFullGame"];
		popupRestorePurchasesLbl.text = languageManager.TextStrings["RestorePurchases"];

		
		buyFullGameLbl.text = languageManager.TextStrings["BuyFullGameLabel"];

		// The button label follows the saved service flag, not a live login check.
		if (RootGameManager.instance.gamecenterPlayServicesEnabled) {
			loginPlayServicesButtonLabel.text = languageManager.TextStrings["PlayGamesConnected"];
		}
		else{
			loginPlayServicesButtonLabel.text = languageManager.TextStrings["PlayGamesDisconnected"];
		}
		
		// The list is rebuilt so the current language comes first, and languageLbl shows it. For
		// Spanish the order is Language1, Language2, Language3; for English it is Language2,
		// Language1, Language3. An unlisted language leaves the list empty.
		languageList.items.Clear();

		switch(RootGameManager.instance.globalLanguage){
			case LanguageType._ENGLISH:
				languageList.items.Add(languageManager.TextStrings["Language2"]);
				languageList.items.Add(languageManager.TextStrings["Language1"]);
				languageList.items.Add(languageManager.TextStrings["Language3"]);
				
				languageLbl.text = languageManager.TextStrings["Language2"];
				break;
			case LanguageType._SPANISH:
				languageLbl.text = languageManager.TextStrings["Language1"];
				languageList.items.Add(languageManager.TextStrings["Language1"]);
				languageList.items.Add(languageManager.TextStrings["Language2"]);
				languageList.items.Add(languageManager.TextStrings["Language3"]);
				break;
			case LanguageType._CATALAN:
				languageLbl.text = languageManager.TextStrings["Language3"];
				languageList.items.Add(languageManager.TextStrings["Language3"]);
				languageList.items.Add(languageManager.TextStrings["Language1"]);
				languageList.items.Add(languageManager.TextStrings["Language2"]);
				break;
		}
		
		// Keeps the loading screen's own texts in the same language as the menu.
		loadingObject.LoadLanguage();
		
	}

	#region IAPEvents

	/// <summary>
	/// The order here recurs throughout: cancel any pending hide, hide the popup, set the text,
	/// show it, then hide it after 3 seconds. Without the cancel, an older timer could hide the new
	/// message early.
	/// </summary>
	private void HandleEvntPurchasesNotAllowed (){
		CancelInvoke("RemovePopupInfo");
		RemovePopupInfo ();
		popupInfoLbl.text = languageManager.TextStrings["PurchasesNotAllowed"];
		popupInfoGO.transform.localPosition = Vector3.zero;
		Invoke("RemovePopupInfo",3f);
	}

	/// <summary>
	/// Set by the first successful restore or purchase. After that, the restore, purchase-success,
	/// error and not-configured handlers do nothing, so repeated store callbacks change nothing.
	/// </summary>
	private bool gameWasPurchasedCallbackState = false;
	/// <summary>
	/// Set when a buy or restore tap had to start IAP first. HandleEvntGetInventoryDone acts only
	/// while it is set, and the restore handlers clear it.
	/// </summary>
	private bool internetWasNotAvailableBefore = false;
	/// <summary>
	/// Set only on BuyFullGame's init path. It makes restore results appear in the timed info popup
	/// instead of the restore popup.
	/// </summary>
	private bool buyButtonTouchedOniOS = false;
	/// <summary>
	/// Marks the game as bought, hides the free-mode and buy buttons, shows the level list if level
	/// selection is on screen, and saves.
	/// </summary>
	private void HandleEvntPurchaseRestored (){
		if (!gameWasPurchasedCallbackState){
			gameWasPurchasedCallbackState = true;
			if (internetWasNotAvailableBefore){
				internetWasNotAvailableBefore = false;
				RemovePopupInfo();
			}

			// Removes the untimed "contacting store" message that the init path may have left up.
			RemovePopupInfo();
			if (buyButtonTouchedOniOS){
				buyButtonTouchedOniOS = false;
				CancelInvoke("RemovePopupInfo");
				RemovePopupInfo();
				popupInfoLbl.text = languageManager.TextStrings["PurchaseRestoredOK"];
				popupInfoGO.transform.localPosition = Vector3.zero;
				Invoke("RemovePopupInfo",3f);
			}
			else {
				popupRestorePurchasesLbl.text = languageManager.TextStrings["PurchaseRestoredOK"];
			}

			RootGameManager.instance.gamePurchased = true;
			level1FreeModeButton.SetActive(false);
			buyFullGameButton.SetActive(false);
			if (levelSelectionIsVisible){
				levelsListScrollView.SetActive(true);
			}

			RootGameManager.instance.SavePreferencesValues();
			// Re-enables the restore popup's button, which RestorePurchases disabled while waiting
			// for the store.
			buttonPopupRestorePurchasesGO.SetActive(true);
			optionsRestorePurchasesButtonGO.SetActive(false);
		}
	}

	/// <summary>
	/// Unlike the other result handlers, this one does not check gameWasPurchasedCallbackState. A
	/// non-empty store message takes priority; null or empty falls back to the localized text.
	/// </summary>
	private void HandleEvntPurchasesNotRestored (string errorDescription){
		if (internetWasNotAvailableBefore){
			internetWasNotAvailableBefore = false;
		}

		RemovePopupInfo();

		if (buyButtonTouchedOniOS){
			buyButtonTouchedOniOS = false;
			CancelInvoke("RemovePopupInfo");
			RemovePopupInfo();
			
			popupInfoGO.transform.localPosition = Vector3.zero;
			if (!string.IsNullOrEmpty(errorDescription)){
				popupInfoLbl.text = errorDescription;
			}
			else{
				popupInfoLbl.text = languageManager.TextStrings["CannotRestorePurchases"];
			}
			Invoke("RemovePopupInfo",3f);
		}
		else {
			// The restore popup stays up until ClosePopupRestorePurchase moves it away.
			popupRestorePurchasesGO.transform.localPosition = Vector3.zero;
			if (!string.IsNullOrEmpty(errorDescription)){
				popupRestorePurchasesLbl.text = errorDescription;
			}
			else{
				popupRestorePurchasesLbl.text = languageManager.TextStrings["CannotRestorePurchases"];
			}
			buttonPopupRestorePurchasesGO.SetActive(true);
		}
	}
	
	/// <summary>
	/// Applies only to the first success: it unlocks the level list, shows a 3-second confirmation
	/// and saves preferences.
	/// </summary>
	private void HandleEvntPurchaseProductOK (){
		if (!gameWasPurchasedCallbackState){
			gameWasPurchasedCallbackState = true;
			RootGameManager.instance.gamePurchased = true;
			level1FreeModeButton.SetActive(false);
			buyFullGameButton.SetActive(false);
			if (levelSelectionIsVisible){
				levelsListScrollView.SetActive(true);
			}

			CancelInvoke("RemovePopupInfo");
			RemovePopupInfo();
			popupInfoLbl.text = languageManager.TextStrings["PurchaseOK"];
			popupInfoGO.transform.localPosition = Vector3.zero;
			Invoke("RemovePopupInfo",3f);
			RootGameManager.instance.SavePreferencesValues();
		}

	}
	
	/// <summary>
	/// The error shows only while no purchase or restore has succeeded in this scene.
	/// </summary>
	private void HandleEvntPurchaseProductError (){
		if (!gameWasPurchasedCallbackState){
			CancelInvoke("RemovePopupInfo");
			RemovePopupInfo();
			popupInfoLbl.text = languageManager.TextStrings["PurchaseError"];
			popupInfoGO.transform.localPosition = Vector3.zero;
			Invoke("RemovePopupInfo",3f);
		}
	}
	
	private void HandleEvntPurchaseProductCancelled (){

	}

	private void HandleEvntPurchasesNotConfigured (){
		if (!gameWasPurchasedCallbackState){
			CancelInvoke("RemovePopupInfo");
			RemovePopupInfo();
			popupInfoLbl.text = languageManager.TextStrings["PurchasesNotAllowed"];
			popupInfoGO.transform.localPosition = Vector3.zero;
			Invoke("RemovePopupInfo",3f);
		}
	}


	/// <summary>
	/// Acts only after BuyFullGame or RestorePurchases started IAP. If the store reports the
	/// product as purchased, the "contacting store" popup switches to the restored text and then
	/// times out. Otherwise the purchase popup opens with the description and price on two lines.
	/// </summary>
	private void HandleEvntGetInventoryDone (){
		if (internetWasNotAvailableBefore){
			internetWasNotAvailableBefore = false;
			CancelInvoke("RemovePopupInfo");
			if (RootGameManager.instance.iapManager.aPurchase != null){
				if (RootGameManager.instance.iapManager.aPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased){
					popupInfoLbl.text = languageManager.TextStrings["PurchaseRestoredOK"];
					Invoke("RemovePopupInfo",3f);
					RootGameManager.instance.gamePurchased = true;
					level1FreeModeButton.SetActive(false);
					buyFullGameButton.SetActive(false);
					levelsListScrollView.SetActive(true);
				}
			
				else{
					RemovePopupInfo();
					popupUnlockFullGameGO.transform.localPosition = Vector3.zero;
					popupBuyGameLbl.text = RootGameManager.instance.iapManager.aPurchase.description + "\n"+RootGameManager.instance.iapManager.aPurchase.priceWithCurrencyCode;
				}

			}
		}
	}
	#endregion
	private void TwitterLogged(){
		twitterCheckBoxSprite.enabled = true;
	}

	private void FacebookLogged(){
		facebookCheckBoxSprite.enabled = true;
	}

	/// <summary>
	/// Called with the service login result. It keeps the saved flag and the button label in step
	/// with it.
	/// </summary>
	private void LoggedInGamecenterPlayServices(bool islogged){
		if (islogged){
			loginPlayServicesButtonLabel.text = languageManager.TextStrings["PlayGamesConnected"];
			RootGameManager.instance.gamecenterPlayServicesEnabled = true;
		}
		else{
			loginPlayServicesButtonLabel.text = languageManager.TextStrings["PlayGamesDisconnected"];
			RootGameManager.instance.gamecenterPlayServicesEnabled = false;
		}
	}
	/// <summary>
	/// Decides which buttons appear when returning to level selection. Either the saved flag or the
	/// store's Purchased state unlocks the list, and the store state also sets the saved flag. With
	/// no purchase record, the free-mode and buy buttons show.
	/// </summary>
	private void CheckPurchaseOption(){
		if (RootGameManager.instance.gamePurchased){
			level1FreeModeButton.SetActive(false);
			buyFullGameButton.SetActive(false);
			levelsListScrollView.SetActive(true);
		}
		else if (RootGameManager.instance.iapManager.aPurchase != null){
			if (RootGameManager.instance.iapManager.aPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
				RootGameManager.instance.gamePurchased = true;
				level1FreeModeButton.SetActive(false);
				buyFullGameButton.SetActive(false);
				levelsListScrollView.SetActive(true);
			}
			else{
				level1FreeModeButton.SetActive(true);
				buyFullGameButton.SetActive(true);
				levelsListScrollView.SetActive(false);
			}
		}
		else{
			level1FreeModeButton.SetActive(true);
			buyFullGameButton.SetActive(true);
			levelsListScrollView.SetActive(false);
		}
	}

	#region LevelSelection
	/// <summary>
	/// True while the level list is the active panel. Purchase handlers check it before showing
	/// levelsListScrollView.
	/// </summary>
	private bool levelSelectionIsVisible = false;
	/// <summary>
	/// Moves the title away and disables its collider so another tap cannot start this twice. Then
	/// it slides in level selection and applies the same purchase test as CheckPurchaseOption.
	/// </summary>
	public void ShowLevelSelection(){
		if (allValuesWereInitiated){
			titleStartTweenPosition.PlayForward();
			titleStartTweenPosition.gameObject.collider.enabled = false;
			buttonStartTweenAlpha.enabled = false;
			tweenLevelSelection.PlayForward();
			levelSelectionIsVisible = true;

			if (RootGameManager.instance.gamePurchased){
				level1FreeModeButton.SetActive(false);
				buyFullGameButton.SetActive(false);
				levelsListScrollView.SetActive(true);
			}
			
			else if (RootGameManager.instance.iapManager.aPurchase != null){
				if (RootGameManager.instance.iapManager.aPurchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
					RootGameManager.instance.gamePurchased = true;
					level1FreeModeButton.SetActive(false);
					buyFullGameButton.SetActive(false);
					levelsListScrollView.SetActive(true);
				}
				else{
					level1FreeModeButton.SetActive(true);
					buyFullGameButton.SetActive(true);
					levelsListScrollView.SetActive(false);
				}
			}
			else{
				level1FreeModeButton.SetActive(true);
				buyFullGameButton.SetActive(true);
				levelsListScrollView.SetActive(false);
			}

		}

	}

	private void DisableTweenEnableLevels(){

	}

	#endregion
	#region Controls
	/// <summary>
	/// Hides the buy popup and marks the controls panel open, so Escape will close it.
	/// </summary>
	public void OpenControlsPanel(){
		if (!buttonPressed && allValuesWereInitiated){
			popupUnlockFullGameGO.transform.localPosition = new Vector3(9000f,5000f,0f);

			levelSelectionIsVisible = false;
			buttonPressed = true;
			controlPanelOpened = true;
			EnableControlPanel();
		}
	}
	
	/// <summary>
	/// Reversing tweenLevelSelection slides the level list out while the controls panel's own tween
	/// slides it in.
	/// </summary>
	private void EnableControlPanel(){
		buttonPressed = false;
		tweenLevelSelection.PlayReverse();
		backgroundAnchorControlsSprite.GetComponent<TweenPosition>().PlayForward();
	}
	#endregion
	#region Options
	/// <summary>
	/// Same flow as the controls panel, but for options. optionsPanelOpened is set in
	/// EnableOptionsPanel.
	/// </summary>
	public void OpenOptionsPanel(){
		if (!buttonPressed && allValuesWereInitiated){
			popupUnlockFullGameGO.transform.localPosition = new Vector3(9000f,5000f,0f);
			levelSelectionIsVisible = false;
			buttonPressed = true;
			EnableOptionsPanel();
		}
	}
	
	private void EnableOptionsPanel(){		
		optionsPanelOpened = true;
		buttonPressed = false;
		tweenLevelSelection.PlayReverse();
		backgroundAnchorOptionsSprite.GetComponent<TweenPosition>().PlayForward();
	}
	#endregion

	#region LeaderBoards

	/// <summary>
	/// Hands off to the achievements and leaderboards manager, which shows the platform's own
	/// leaderboard screen.
	/// </summary>
	public void OpenScoresPanel(){
		AchievementsAndLeaderBoardsManager.instance.ShowLeaderboards();
	}

	#endregion

	#region Achievements

	public void OpenAchievementsPanel(){
		AchievementsAndLeaderBoardsManager.instance.ShowAchievements();
	}

	#endregion

	#region Social network

	/// <summary>
	/// When offline or already logged in, it shows a timed message. Otherwise it starts a login,
	/// and the result arrives through FacebookLogged, which ticks the check box.
	/// </summary>
	public void Facebook(){
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			popupInfoLbl.text = languageManager.TextStrings["NoInternetConnection"];
			ShowPopupSocialNetwork();
		} else {
			if (!SocialNetworkManager.instance.CheckFacebookIsLogged())
				SocialNetworkManager.instance.LoginFacebook();
			else {
				popupInfoLbl.text = languageManager.TextStrings["SocialNetworkWarning"];
				ShowPopupSocialNetwork();
			}
		}
	}

	/// <summary>
	/// Same three cases as Facebook, for Twitter: the result ticks the check box through
	/// TwitterLogged.
	/// </summary>
	public void Twitter(){
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			popupInfoLbl.text = languageManager.TextStrings["NoInternetConnection"];
			ShowPopupSocialNetwork();
		} else {
			if (!SocialNetworkManager.instance.CheckTwitterIsLogged())
				SocialNetworkManager.instance.LoginTwitter();
			else {
				popupInfoLbl.text = languageManager.TextStrings["SocialNetworkWarning"];
				ShowPopupSocialNetwork();
			}
		}

	}

	/// <summary>
	/// Callers set popupInfoLbl.text first, because RemovePopupInfo only moves the popup and never
	/// clears its text.
	/// </summary>
	private void ShowPopupSocialNetwork(){
		CancelInvoke("RemovePopupInfo");
		RemovePopupInfo();
		popupInfoGO.transform.localPosition = Vector3.zero;
		Invoke("RemovePopupInfo",3f);


	}

	#endregion

		#region BuyFullGame
	/// <summary>
	/// Once IAP is ready, it opens the purchase popup with the price appended when the product is
	/// known. Otherwise it starts IAP and shows "contacting store" with no timer. That message
	/// stays until an inventory or restore callback removes it.
	/// </summary>
	public void BuyFullGame(){
		if (allValuesWereInitiated){
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				CancelInvoke("RemovePopupInfo");
				RemovePopupInfo();
				popupInfoLbl.text = languageManager.TextStrings["NoInternetConnection"];
				popupInfoGO.transform.localPosition = Vector3.zero;
				Invoke("RemovePopupInfo",3f);
			} else {
				if (RootGameManager.instance.iapManager.PurchasesInitiated()){
					popupUnlockFullGameGO.transform.localPosition = Vector3.zero;

					if (RootGameManager.instance.iapManager.aPurchase != null){
						popupBuyGameLbl.text = languageManager.TextStrings["UnlockFullGame"] + RootGameManager.instance.iapManager.aPurchase.priceWithCurrencyCode;
					}
					else{
						popupBuyGameLbl.text = languageManager.TextStrings["UnlockFullGame"];
					}
				}
				else{
					internetWasNotAvailableBefore = true;
					buyButtonTouchedOniOS = true;
					RootGameManager.instance.iapManager.InitIAP();
					CancelInvoke("RemovePopupInfo");
					RemovePopupInfo();
					popupInfoLbl.text = languageManager.TextStrings["ContactingStore"];
					popupInfoGO.transform.localPosition = Vector3.zero;
				}
			}
		}
	}

	/// <summary>
	/// Starts the store purchase and closes the popup at once. The outcome arrives later through
	/// the purchase events.
	/// </summary>
	public void BuyFullGameOkButton(){
		RootGameManager.instance.iapManager.BuyGame ();
		BuyFullGameCancelButton();
	}
	
	public void BuyFullGameCancelButton(){
		popupUnlockFullGameGO.transform.localPosition = new Vector3(-9000f,-3000f,0f);
	}	
	#endregion
	/// <summary>
	/// Commits the chosen control type and the sensitivity, saves, then closes after 0.3 seconds.
	/// buttonPressed blocks repeat taps during that delay.
	/// </summary>
	public void CloseControlsPanel(){
		if (!buttonPressed){
			buttonPressed = true;
			RootGameManager.instance._controls = _control;
			RootGameManager.instance.dataSaved.sliderSensitivityValue = sliderSensibility.value;
			RootGameManager.instance.SavePreferencesValues();
			Invoke("CloseControlsPanelWithDelay",0.3f);
			}
	}
	
	/// <summary>
	/// Rechecks purchase state before returning to level selection, so a purchase made while the
	/// panel was open shows the level list.
	/// </summary>
	private void CloseControlsPanelWithDelay(){
		CancelInvoke("RemovePopupInfo");
		RemovePopupInfo();
		CheckPurchaseOption();
		controlPanelOpened = false;
		backgroundAnchorControlsSprite.GetComponent<TweenPosition>().PlayReverse();
		tweenLevelSelection.PlayForward();
		buttonPressed = false;
		levelSelectionIsVisible = true;
		
	}
	


	/// <summary>
	/// These handlers act only when the current toggle turns on; its off event is ignored. So
	/// whichever toggle was switched on last decides _control.
	/// </summary>
	public void GravityControl(){
		if (UIToggle.current.value){
			_control = ControlType.GravityBased;
			}
	}
	
	public void RelativeControl(){
		if (UIToggle.current.value){
			_control = ControlType.Relative;
			}
	}
	
	public void TouchesControl(){
		if (UIToggle.current.value){
			_control = ControlType.Touches;
			}
	}

	public void IcadeControl(){
		if (UIToggle.current.value){
			_control = ControlType.iCade;
			}
	}

	/// <summary>
	/// Sensitivity is the default value plus up to 100 from the slider. For example, a slider value
	/// of 0.25 adds 25.
	/// </summary>
	public void OnSliderControlSensitivityChange(){
		RootGameManager.instance.sensitivityTouches = RootGameManager.instance.defaultSensitivityValue + (sliderSensibility.value*100f);
	}
	#region Options
	
	/// <summary>
	/// Saves preferences right away and closes after 0.3 seconds, guarded by buttonPressed like the
	/// controls panel.
	/// </summary>
	public void CloseOptionsPanel(){
		if (!buttonPressed){		
			buttonPressed = true;
			RootGameManager.instance.SavePreferencesValues();
			Invoke("CloseOptionsPanelWithDelay",0.3f);
			}
	}
	
	private void CloseOptionsPanelWithDelay(){
		CancelInvoke("RemovePopupInfo");
		RemovePopupInfo();
		CheckPurchaseOption();
		optionsPanelOpened = false;
		backgroundAnchorOptionsSprite.GetComponent<TweenPosition>().PlayReverse();
		tweenLevelSelection.PlayForward();
		buttonPressed = false;
		levelSelectionIsVisible = true;
	}
	
	public void AudioChange(){
		if (allValuesWereInitiated){
			RootGameManager.instance.soundEnabled = UIToggle.current.value;
		}
	}
	
	/// <summary>
	/// Turning music off stops the clip. Turning it on reloads it at menuMusicVolume and plays it
	/// without the fade used in Start.
	/// </summary>
	public void MusicChange(){
		if (allValuesWereInitiated){
			RootGameManager.instance.musicEnabled = UIToggle2Objects.current.value;
			if (!RootGameManager.instance.musicEnabled){
				SoundManager.instance.StopSound(menuMusic);					
			}
			else{
				SoundManager.instance.LoadMusic (menuMusic, menuMusicVolume, true);
				SoundManager.instance.PlayMusic (menuMusic);
			}
		}
	}

	/// <summary>
	/// The saved flag follows the toggle, and the login or logout request goes to the manager.
	/// </summary>
	public void EnableGamecenterPlayServices(){
		if (allValuesWereInitiated){
			RootGameManager.instance.gamecenterPlayServicesEnabled = UIToggle.current.value;
			if (UIToggle.current.value)
				AchievementsAndLeaderBoardsManager.instance.LoginServices ();
			else
				AchievementsAndLeaderBoardsManager.instance.LogoutServices ();
		}
	}

	/// <summary>
	/// Flips the flag and label at once, without waiting. When a login result arrives,
	/// LoggedInGamecenterPlayServices may overwrite both.
	/// </summary>
	public void LoginLogOutPlayServices(){
		if (allValuesWereInitiated){
			if (RootGameManager.instance.gamecenterPlayServicesEnabled){
				RootGameManager.instance.gamecenterPlayServicesEnabled = false;
				AchievementsAndLeaderBoardsManager.instance.LogoutServices();
			}
			else{
				RootGameManager.instance.gamecenterPlayServicesEnabled = true;
				AchievementsAndLeaderBoardsManager.instance.LoginServices();
			}

			if (RootGameManager.instance.gamecenterPlayServicesEnabled){
				loginPlayServicesButtonLabel.text= languageManager.TextStrings["PlayGamesConnected"];
			}
			else{
				loginPlayServicesButtonLabel.text= languageManager.TextStrings["PlayGamesDisconnected"];
			}
		}
	}
	
	
	/// <summary>
	/// Maps the first three characters of the chosen display name to a language, so the name in any
	/// of the menu's languages resolves. For example, a name starting with "Cat" selects Catalan.
	/// The name must be at least three characters long. An unmatched prefix keeps the current
	/// language, but the strings still reload.
	/// </summary>
	public void LanguageSelect(){
		if (allValuesWereInitiated){
			
			string curLanguage = languageList.value;
			string prefix=curLanguage.Substring(0,3);
	
			if(prefix == "Esp"){
				RootGameManager.instance.globalLanguage = LanguageType._SPANISH;
			}
			
			else if (prefix== "Spa"){
				RootGameManager.instance.globalLanguage = LanguageType._SPANISH;
			}
			
			else if (prefix=="Cat"){
				RootGameManager.instance.globalLanguage = LanguageType._CATALAN;
			}
			
			else if (prefix=="Ing"){
				RootGameManager.instance.globalLanguage = LanguageType._ENGLISH;
			}
			
			else if (prefix=="Eng"){
				RootGameManager.instance.globalLanguage = LanguageType._ENGLISH;
			}
			
			else if (prefix=="Ang"){
				RootGameManager.instance.globalLanguage = LanguageType._ENGLISH;
			}
			else if (prefix=="Cas"){
				RootGameManager.instance.globalLanguage = LanguageType._SPANISH;
			}
			
			// The strings are cleared and reloaded before relabelling, because
			// UpdateLanguageLabels reads only from languageManager.
			languageManager.ClearAllStrings();
			languageManager.ReadJsonFileWithStrings ("Menu",RootGameManager.instance.globalLanguage);
			
			UpdateLanguageLabels();

			// Logs the chosen display name as an analytics event.
			var parameters = new Dictionary<string,string>() {
					{"LanguageSelected",curLanguage}
				};
				
			FlurryAndroid.logEvent("LanguageSelectedInOptions",parameters);
		}
	}
	
	/// <summary>
	/// Texture quality changes only when the level differs from the stored one. For example, slider
	/// 0.5 gives qualityLevel 0.5 and masterTextureLimit 1, which is half-size textures.
	/// </summary>
	public void OnQualityChange(){
		{
			
			if (sliderQuality.value == 0f){
				qualityLevel = 0f;
				}
			
			else if (sliderQuality.value == 0.5f){
				qualityLevel = 0.5f;
				}
			
			else if (sliderQuality.value == 1f){
				qualityLevel= 1f;
				}
			
			if (RootGameManager.instance.qualityValue != qualityLevel){
				RootGameManager.instance.qualityValue = qualityLevel;
				
				if (RootGameManager.instance.qualityValue == 0f){
					QualitySettings.masterTextureLimit = 2;
				}
				
				else if (RootGameManager.instance.qualityValue == 0.5f){
					QualitySettings.masterTextureLimit = 1;
				}
				
				else if (RootGameManager.instance.qualityValue == 1f){
					QualitySettings.masterTextureLimit = 0;
				}
			}

		}
	}
	
	/// <summary>
	/// Writes the live difficulty on RootGameManager. StartGame separately writes the saved
	/// difficultyMode from the same slider.
	/// </summary>
	public void OnDifficultyChange(){
		{
			
			if (sliderDifficulty.value == 0f){
				RootGameManager.instance.difficultyMode = _DifficultyMode.Easy;
			}
			
			else if (sliderDifficulty.value == 0.5f){
				RootGameManager.instance.difficultyMode = _DifficultyMode.Normal;
			}
			
			else if (sliderDifficulty.value == 1f){
				RootGameManager.instance.difficultyMode = _DifficultyMode.Hard;
			}
		}
	}
	
	/// <summary>
	/// The list entries must be integer strings, because int.Parse throws on anything else. Any
	/// level above 0 shows the anti-alias warning for 3 seconds.
	/// </summary>
	public void OnAntiAliasChange(){
		int level = int.Parse(antiAliasList.value);
		QualitySettings.antiAliasing = level;
		RootGameManager.instance.dataSaved.antiAliasValue = level;
		if (level > 0){
			CancelInvoke("RemovePopupAntiAlias");
			warningAntiAliasGO.transform.localPosition = Vector3.zero;
			Invoke("RemovePopupAntiAlias",3f);
		}
	}
	
	private void RemovePopupAntiAlias(){
		warningAntiAliasGO.transform.localPosition = new Vector3(5000f,500f,0f);
	}
	#endregion
	#region InfoGame
	/// <summary>
	/// Swaps the options panel for the info panel and restarts the typewriter text from the
	/// beginning.
	/// </summary>
	public void OpenInfoGame(){
		infoPanelOpened = true;
		backgroundAnchorInfoSprite.gameObject.SetActive (true);
		backgroundAnchorOptionsSprite.gameObject.SetActive (false);
		creditsLabelTypewriterEffect.ResetToBeginning();
	}
	
	/// <summary>
	/// Opens the link in infoLabel under the last UI hit, if there is one, and completes the
	/// typewriter text at once. Then it swaps back to the options panel.
	/// </summary>
	public void CloseInfoGame(){
		infoPanelOpened = false;
		string url = infoLabel.GetUrlAtPosition (UICamera.lastHit.point);
		
		if (!string.IsNullOrEmpty (url)) {
			Application.OpenURL (url);
			}
		if (creditsLabelTypewriterEffect.isActive == true)
		{
			creditsLabelTypewriterEffect.Finish();
		}
		backgroundAnchorInfoSprite.gameObject.SetActive (false);
		backgroundAnchorOptionsSprite.gameObject.SetActive (true);
	}
	#endregion
	/// <summary>
	/// Same connection checks as BuyFullGame. When IAP is ready, it opens the restore popup with
	/// its button disabled until a restore result arrives. Otherwise it starts IAP and waits for
	/// the inventory callback.
	/// </summary>
	public void RestorePurchases(){
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			CancelInvoke("RemovePopupInfo");
			RemovePopupInfo();
			popupInfoLbl.text = languageManager.TextStrings["NoInternetConnection"];
			popupInfoGO.transform.localPosition = Vector3.zero;
			Invoke("RemovePopupInfo",3f);
		} else {
			if (RootGameManager.instance.iapManager.PurchasesInitiated()){
				popupRestorePurchasesLbl.text = languageManager.TextStrings["RestorePurchases"];
				popupRestorePurchasesGO.transform.localPosition = Vector3.zero;
				buttonPopupRestorePurchasesGO.SetActive(false);
				RootGameManager.instance.iapManager.RestorePurchases();
			}
			else{
				internetWasNotAvailableBefore = true;
				RootGameManager.instance.iapManager.InitIAP();
				CancelInvoke("RemovePopupInfo");
				RemovePopupInfo();
				popupInfoLbl.text = languageManager.TextStrings["ContactingStore"];
				popupInfoGO.transform.localPosition = Vector3.zero;
			}
		}
		
	}
	
	public void ClosePopupRestorePurchase(){
		popupRestorePurchasesGO.transform.localPosition = new Vector3(9000,3000,0);
	}

	/// <summary>
	/// Starts the level whose index the pressed button carries. The level starts only when that
	/// index is at or below the saved unlocked level and no other panel action is in flight. The
	/// same range test drives the lock icons in SetUpPanels.
	/// </summary>
	public void StartGame(){
		if (allValuesWereInitiated){
			var idButton = UIButtons.current.valueToSend;

			if (!buttonPressed && idButton <= RootGameManager.instance.dataSaved.levelUnlocked){
				var parameters = new Dictionary<string,string>() {
					{"LevelToPlayInMenu",idButton.ToString()}
				};
				
				FlurryAndroid.logEvent("LevelSelectedToPlay",parameters);

				buttonPressed = true;
				// From here the level is committed: the tapped id becomes currentLevelNumber and
				// goes to the loading screen, and the menu panel is hidden.
				playerMenu.ActivePlayerShip();
				RootGameManager.instance.currentLevelNumber = idButton;
				loadingObject.SetLevelLoadingValues(RootGameManager.instance.currentLevelNumber);
				mainMenuPanelGO.SetActive(false);
			
				// The slider's snap points 0, 0.5 and 1 are stored as Easy, Normal and Hard on the
				// saved data, read back at startup by SetUpPanels. Any other slider value
				// leaves the saved mode unchanged.
				if (sliderDifficulty.value == 0f){
				RootGameManager.instance.dataSaved.difficultyMode = _DifficultyMode.Easy;
			}
			
				else if (sliderDifficulty.value == 0.5f){
					RootGameManager.instance.dataSaved.difficultyMode = _DifficultyMode.Normal;
				}

				else if (sliderDifficulty.value == 1f){
					RootGameManager.instance.dataSaved.difficultyMode = _DifficultyMode.Hard;
				}
				
				// The fade starts 3.1 seconds later, and InitGame follows 1.1 seconds after that.
				// The scene change therefore comes about 4.2 seconds after the tap.
				Invoke("InitFadeScreen",3.1f);
				
				Resources.UnloadUnusedAssets();
			}

			else if (!buttonPressed && idButton > RootGameManager.instance.dataSaved.levelUnlocked){
				CancelInvoke("RemovePopupInfo");
				RemovePopupInfo();
				popupInfoLbl.text = languageManager.TextStrings["UnlockPreviousLevels"];
				popupInfoGO.transform.localPosition = Vector3.zero;
				
				Invoke("RemovePopupInfo",2f);
			}
		}
	}
	
	/// <summary>
	/// Hides the info popup by moving it away; its text stays as it was.
	/// </summary>
	private void RemovePopupInfo(){
		popupInfoGO.transform.localPosition = new Vector3(-5000f,3000f,0f);
	}
	
	/// <summary>
	/// Fades the loading screen to solid. Camera depth 5 makes its UI camera draw over lower-depth
	/// cameras.
	/// </summary>
	private void InitFadeScreen(){
		loadingObject.SetAndPlayTweenWithValuesFromZeroToSolid(1f);
		loadingObject.cameraUI.depth = 5;
		Invoke("InitGame",1.1f);
	}
	
	/// <summary>
	/// LoadLevel replaces this scene, which destroys the menu and runs OnDestroy.
	/// </summary>
	private void InitGame(){
		loadingObject = null;
		Application.LoadLevel ("gameScene");
	}
	private bool optionsPanelOpened = false;
	private bool infoPanelOpened = false;
	private bool controlPanelOpened = false;
	private bool keyPressed = false;
	/// <summary>
	/// Escape closes the top panel first: info, then options, then controls. CloseInfoGame returns
	/// to options, so a second press closes options. With no panel open, the first press quits, and
	/// keyPressed stops any further quit calls.
	/// </summary>
	void Update(){
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (infoPanelOpened){
				CloseInfoGame();			
			}
			else if (optionsPanelOpened){		
				CloseOptionsPanel();	
			}			
			else if (controlPanelOpened){
				CloseControlsPanel();
			}		
			else if (!infoPanelOpened && !optionsPanelOpened && !controlPanelOpened && !keyPressed){
				keyPressed = true;
				Application.Quit();
			}
		}
	}
}
