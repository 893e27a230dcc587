/*
 * Builds the main menu scene from code. On a build where RootGameManager.instance is null,
 * Persistent first creates the managers and loading screen meant to live through every scene. The
 * menu then gets its own UIRoot with MainMenuUI as the binding target: rows create the panels,
 * toggles, sliders, popup lists and 3D menu objects. Twelve level buttons, tween ranges, texts,
 * clips and animations are added by code. A second row table is bound to DifficultyMenu, and
 * FillBlanks completes four roots. Slide and Clip are shared helpers; GameScene also uses Slide
 * for its achievement banner.
 */
using UnityEngine;

/// <summary>The scene "MainMenu" (and, on its first load, the objects that live through every scene).</summary>
public static class MainMenuScene
{
	public static void Build()
	{
		// Persistent runs only while RootGameManager.instance is null.
		if (RootGameManager.instance == null) Persistent();

		var b = new SceneBuilder();
		GameObject root = b.Obj("UIRoot");
		b.target = root.AddComponent<MainMenuUI>();
		b.Build(
			"UICamera         UIRoot           0    0    Camera UICamera ChangeAntiAlias",
			"LoadingPanel     UIRoot           0    0    UISprite =loadingScreenPanel",
			"MainMenuPanel    UIRoot           0    0    =mainMenuPanelGO",
			"TapToPlay        MainMenuPanel    0    100  TweenPosition=titleStartTweenPosition BoxCollider UIButton>ShowLevelSelection",
			"TapToPlayLabel   TapToPlay        0    -150 UILabel=tapPlayLbl TweenAlpha=buttonStartTweenAlpha",
			"LevelSelection   MainMenuPanel    600  75   UISprite=backgroundLevelsSprite TweenPosition=tweenLevelSelection",
			"LevelTitle       LevelSelection   0    200  UILabel=levelTitleLbl",
			"LevelsList       LevelSelection   0    0    =levelsListScrollView UITable=listLevelsTable",
			"Level1Free       LevelSelection   0    50   =level1FreeModeButton UIButtons>StartGame",
			"BuyFullGame      LevelSelection   0    -50  =buyFullGameButton UIButton>BuyFullGame",
			"BuyFullGameLabel BuyFullGame      0    0    UILabel=buyFullGameLbl",
			"RestorePurchases BuyFullGame      0    -50  UIButton>RestorePurchases",
			"Controls         LevelSelection   -200 -250 UIButton>OpenControlsPanel",
			"Options          LevelSelection   -100 -250 UIButton>OpenOptionsPanel",
			"Leaderboards     LevelSelection   100  -250 UISprite=leaderBoardsSprite UIButton>OpenScoresPanel",
			"Achievements     LevelSelection   200  -250 UISprite=achievementsSprite UIButton>OpenAchievementsPanel",
			"ControlsPanel    MainMenuPanel    -600 75   UISprite=backgroundAnchorControlsSprite TweenPosition",
			"ControlsTitle    ControlsPanel    0    200  UILabel=titleControls",
			"ToggleRelative   ControlsPanel    -200 100  UIToggle=relativeControlToggle>RelativeControl",
			"RelativeLabel    ToggleRelative   0    0    UILabel=controlRelativeLbl",
			"ToggleGravity    ControlsPanel    0    100  UIToggle=gravityControlToggle>GravityControl",
			"GravityLabel     ToggleGravity    0    0    UILabel=controlGravityLbl",
			"ToggleTouches    ControlsPanel    200  100  UIToggle=touchesControlToggle>TouchesControl",
			"TouchesLabel     ToggleTouches    0    0    UILabel=controlTouchesLbl",
			"ToggleICade      ControlsPanel    0    0    UIToggle=iCadeControlToggle>IcadeControl",
			"SensitivityLabel ControlsPanel    0    -50  UILabel=sensibilityLbl",
			"SliderSensitivity ControlsPanel   0    -100 UISlider=sliderSensibility>OnSliderControlSensitivityChange",
			"CloseControls    ControlsPanel    0    -200 UIButton>CloseControlsPanel",
			"OptionsPanel     MainMenuPanel    0    -900 UISprite=backgroundAnchorOptionsSprite TweenPosition",
			"OptionsTitle     OptionsPanel     0    250  UILabel=titleOptions",
			"LanguageList     OptionsPanel     -300 200  UIPopupList=languageList>LanguageSelect",
			"LanguageLabel    LanguageList     0    0    UILabel=languageLbl",
			"ToggleMusic      OptionsPanel     -300 150  UIToggle2Objects=enableMusicToggle>MusicChange",
			"MusicOn          ToggleMusic      0    0    UISprite",
			"MusicOff         ToggleMusic      0    0    UISprite",
			"ToggleSound      OptionsPanel     -300 100  UIToggle=enableSoundToggle>AudioChange",
			"QualityTitle     OptionsPanel     0    150  UILabel=graphicsQualityTitle",
			"SliderQuality    OptionsPanel     0    120  UISlider=sliderQuality>OnQualityChange",
			"QualityLow       SliderQuality    -100 -20  UILabel=lowQualityLbl",
			"QualityMedium    SliderQuality    0    -20  UILabel=mediumQualityLbl",
			"QualityHigh      SliderQuality    100  -20  UILabel=highQualityLbl",
			"DifficultyTitle  OptionsPanel     0    60   UILabel=difficultyTitle",
			"SliderDifficulty OptionsPanel     0    30   UISlider=sliderDifficulty>OnDifficultyChange",
			"DifficultyLow    SliderDifficulty -100 -20  UILabel=lowDifficultyLbl",
			"DifficultyMedium SliderDifficulty 0    -20  UILabel=mediumDifficultyLbl",
			"DifficultyHigh   SliderDifficulty 100  -20  UILabel=highDifficultyLbl",
			"AntiAliasList    OptionsPanel     0    -40  UIPopupList=antiAliasList>OnAntiAliasChange",
			"AntiAliasValue   AntiAliasList    0    0    UILabel=antiAliasValue",
			"SocialNetworkLabel OptionsPanel   300  200  UILabel=socialNetworkLbl",
			"Facebook         OptionsPanel     250  150  UIButton>Facebook",
			"FacebookCheck    Facebook         0    0    UISprite=facebookCheckBoxSprite",
			"Twitter          OptionsPanel     350  150  UIButton>Twitter",
			"TwitterCheck     Twitter          0    0    UISprite=twitterCheckBoxSprite",
			"PlayGamesLogin   OptionsPanel     300  80   =buttonLoginPlayServicesGO UIButton>LoginLogOutPlayServices",
			"PlayGamesLabel   PlayGamesLogin   0    0    UILabel=loginPlayServicesButtonLabel",
			"TogglePlayServices OptionsPanel   300  30   UIToggle=enableGamecenterPlayServicesToggle>EnableGamecenterPlayServices",
			"PlayServicesLabel OptionsPanel    300  0    UILabel=enableGamecenterPlayServicesLbl",
			"OptionsRestorePurchases OptionsPanel 300 -50 =optionsRestorePurchasesButtonGO UIButton>RestorePurchases",
			"Info             OptionsPanel     300  -150 UIButton>OpenInfoGame",
			"CloseOptions     OptionsPanel     0    -250 UIButton>CloseOptionsPanel",
			"InfoPanel        MainMenuPanel    0    0    UISprite=backgroundAnchorInfoSprite BoxCollider UIButton>CloseInfoGame",
			"InfoLabel        InfoPanel        0    0    UILabel=infoLabel TypewriterEffect=creditsLabelTypewriterEffect",
			"PopupUnlockFullGame UIRoot        0    0    =popupUnlockFullGameGO",
			"PopupBuyGameLabel PopupUnlockFullGame 0 50  UILabel=popupBuyGameLbl",
			"BuyOK            PopupUnlockFullGame -100 -50 UIButton>BuyFullGameOkButton",
			"BuyCancel        PopupUnlockFullGame 100 -50 UIButton>BuyFullGameCancelButton",
			"PopupWarningAntiAlias UIRoot      0    0    =warningAntiAliasGO",
			"WarningAliasLabel PopupWarningAntiAlias 0 0 UILabel=warningAliasLbl",
			"PopupRestorePurchases UIRoot      0    0    =popupRestorePurchasesGO",
			"PopupRestoreLabel PopupRestorePurchases 0 50 UILabel=popupRestorePurchasesLbl",
			"CloseRestore     PopupRestorePurchases 0 -50 =buttonPopupRestorePurchasesGO UIButton>ClosePopupRestorePurchase",
			"PopupInfo        UIRoot           0    0    =popupInfoGO",
			"PopupInfoLabel   PopupInfo        0    0    UILabel=popupInfoLbl",
			"PlayerMenu       -                0    0    PlayerMenu=playerMenu Animation",
			"MenuAnimation    -                0    0    Animation=menuAnimation",
			"FlyCamera        -                0    0    Camera Animation=flyCameraAnimation",
			"DifficultyMenu   MainMenuPanel    0    -250 MenuController AudioSource DifficultyMenu");
		var ui = (MainMenuUI)b.target;

		// the twelve level buttons: UIButtons sending the level index to StartGame, with a Label and a LockSprite
		ui.listLevelsGO = new GameObject[12];
		// The buttons fill a four-column, three-row grid under LevelsList, at x = −250 + (i %
		// 4)·165 and y = 120 − (i / 4)·80. For example, i = 0 gives (−250, 120), i = 5 gives (−85,
		// 40) and i = 11 gives (245, −40). Each button is built from a one-row table with the same
		// row format.
		for (int i = 0; i < 12; i++)
		{
			b.Build("Level" + (i + 1) + " LevelsList " + (-250 + (i % 4) * 165) + " " + (120 - (i / 4) * 80) + " BoxCollider UIButtons>StartGame");
			GameObject l = b["Level" + (i + 1)];
			// Every level button gets children with the same two names, Label and LockSprite.
			b.Obj("Label", l).AddComponent<UILabel>();
			b.Obj("LockSprite", l).AddComponent<UISprite>();
			ui.listLevelsGO[i] = l;
		}

		// Each tween gets a 0.5 s slide and stays disabled. TapToPlay moves from (0, 100) up to
		// (0, 700). The level selection and controls panels slide in from x 600 and x −600 to 0 at
		// y 75, and the options panel rises from y −900 to 0.
		Slide(b.Get<TweenPosition>("TapToPlay"), 0, 100, 0, 700);
		Slide(ui.tweenLevelSelection, 600, 75, 0, 75);
		Slide(b.Get<TweenPosition>("ControlsPanel"), -600, 75, 0, 75);
		Slide(b.Get<TweenPosition>("OptionsPanel"), 0, -900, 0, 0);
		// The tap-to-play label's alpha tween is stopped until started.
		ui.buttonStartTweenAlpha.enabled = false;
		// NGUI toggles that share a nonzero group are mutually exclusive, so only one of the four
		// control schemes can be on at a time.
		foreach (string t in new[] { "ToggleRelative", "ToggleGravity", "ToggleTouches", "ToggleICade" }) b.Get<UIToggle>(t).group = 1;
		ui.infoLabel.text = "[url=https://unity3d.com]Made with Unity[/url]\nUser interface: NGUI\nThanks for playing!";
		// The anti-alias choices appear in this order; HostProgram's click matches them by prefix.
		ui.antiAliasList.items.AddRange(new[] { "0", "2", "4", "8" });
		// The music toggle shows MusicOn or MusicOff according to its state.
		ui.enableMusicToggle.objectWhenOn = b["MusicOn"];
		ui.enableMusicToggle.objectWhenOff = b["MusicOff"];
		// Prefabs.Clip caches by name, so this is the same 120 s clip object in every load of the
		// menu.
		ui.menuMusic = Prefabs.Clip("menuMusic", 120f);
		b["FlyCamera"].tag = "MainCamera";
		b["FlyCamera"].transform.position = new Vector3(0, 5, -30);
		// Both animations get an empty 3 s clip named "Take 001" as their default clip.
		foreach (string a in new[] { "MenuAnimation", "FlyCamera" }) Clip(b.Get<Animation>(a), "Take 001", 3f);

		PlayerMenu pm = ui.playerMenu;
		pm.playerMenuAnimation = b.Get<Animation>("PlayerMenu");
		Clip(pm.playerMenuAnimation, "Take 001", 3f);
		pm.engine1 = b.Obj("Engine1", b["PlayerMenu"]);
		pm.engine2 = b.Obj("Engine2", b["PlayerMenu"]);
		pm.engine3 = b.Obj("Engine3", b["PlayerMenu"]);

		// the other difficulty screen (MenuController + DifficultyMenu)
		b.target = b.Get<DifficultyMenu>("DifficultyMenu");
		b.Build(
			"TopText          DifficultyMenu   -100 40   UILabel=topText",
			"BottomText       DifficultyMenu   -100 -40  UILabel=bottomText",
			"TopTextLabel     DifficultyMenu   100  40   UILabel=topTextLabel",
			"BottomTextLabel  DifficultyMenu   100  -40  UILabel=bottomTextLabel",
			"NormalDescription DifficultyMenu  0    -80  UILabel=normalDescriptionLabel",
			"HardDescription  DifficultyMenu   0    -80  UILabel=hardDescriptionLabel",
			"DifficultyToggle DifficultyMenu   0    0    UISprite UIButton=buttonSelectedImage>ToggleNone",
			"DifficultyReturn DifficultyMenu   200  0    UIButton>ReturnPressed");

		// Only these four roots are passed to FillBlanks; the lasting objects made by Persistent
		// are completed there.
		foreach (string r in new[] { "UIRoot", "PlayerMenu", "MenuAnimation", "FlyCamera" }) SceneBuilder.FillBlanks(b[r]);
	}

	/// <summary>RootGameManager, the managers and the loading screen, kept through scene loads.</summary>
	static void Persistent()
	{
		// The first table has no target, so it only adds components. The second binds the loading
		// screen's tween, camera, texture and labels to the DontDestroyObject on LoadingScreen.
		var b = new SceneBuilder();
		b.Build(
			"RootGameManager  -                0    0    RootGameManager",
			"SoundManager     -                0    0    SoundManager",
			"AchievementsAndLeaderBoardsManager - 0 0    AchievementsAndLeaderBoardsManager",
			"SocialNetworkManager -            0    0    SocialNetworkManager",
			"LoadingScreen    -                0    0    UIPanel TweenAlpha DontDestroyObject");
		b.target = b.Get<DontDestroyObject>("LoadingScreen");
		b.Build(
			"LoadingScreen    -                0    0    TweenAlpha=loadingAlphaTween",
			"LoadingCamera    LoadingScreen    0    0    Camera=cameraUI",
			"LoadingTexture   LoadingScreen    0    0    UITexture=loadingTexture",
			"LoadingDescription LoadingScreen  0    -200 UILabel=loadingDescriptionLbl",
			"LoadingLabel     LoadingScreen    300  -280 UILabel=loadingLbl");
		// Tagged so the loading screen can be found by tag rather than by a scene reference.
		b["LoadingScreen"].tag = "LoadingScreen";
		// solid at factor 0, transparent at 1: the screen starts faded out
		TweenAlpha fade = b.Get<TweenAlpha>("LoadingScreen");
		// The tween is disabled as well, so it holds its end value until something starts it.
		fade.from = 1f; fade.to = 0f; fade.tweenFactor = 1f; fade.enabled = false;
		SceneBuilder.FillBlanks(b["LoadingScreen"]);
	}

	/// <summary>
	/// Sets a 0.5 s move between two points at z 0 and leaves the tween disabled, so nothing moves
	/// on load.
	/// </summary>
	public static void Slide(TweenPosition t, float x0, float y0, float x1, float y1)
	{
		t.from = new Vector3(x0, y0, 0); t.to = new Vector3(x1, y1, 0); t.duration = 0.5f; t.enabled = false;
	}

	/// <summary>
	/// Creates an empty clip of the given length, registers it under the name, and makes it the
	/// default clip.
	/// </summary>
	public static void Clip(Animation a, string name, float length)
	{
		var c = new AnimationClip { name = name, length = length };
		a.AddClip(c, name);
		a.clip = c;
	}
}
