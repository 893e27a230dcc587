/*
 * Builds the gameplay scene from code and reads its HUD back for the console host. One "Gameplay"
 * object carries GameplayManager, and the first row table binds the level, camera rig, player,
 * mega bomb, weather and container objects to the manager's fields. Build then wires the player
 * and mega-bomb parts and builds the HUD under its own root. After that it adds the four remaining
 * managers, lays out the enemy paths, fills the bonus and explosion pools, gives SoundsGame its
 * clips and the ad component its objects, and finally fills blank references on every root object.
 * ShowHud prints the score digits, health, lives and bombs whenever the HUD counts as visible.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>The scene "gameScene": gameplay managers, camera, player, paths, effects and the HUD.</summary>
public static class GameScene
{
	public static void Build()
	{
		var b = new SceneBuilder();
		GameObject gp = b.Obj("Gameplay");
		// the five managers share one object; the other four are added last, so WaveManager.Start (which starts
		// loading the level) comes after every other Start
		var gm = gp.AddComponent<GameplayManager>();
		b.target = gm;
		// Each row gives an object name, its parent ("-" for none), two coordinates, and the
		// components to add; "Type=field" binds the new component and "=field" binds the object
		// itself to a field of the manager.
		b.Build(
			"Level            -                0    0    LevelManager=levelManager",
			"CameraPivot      -                -3   0    CameraPivot_CameraRelative=cameraPivotForPlayer",
			"MainCamera       CameraPivot      0    30   Camera =MainCameraGO",
			"TouchPlane       -                0    5    BoxCollider =colliderPlaneForTouches",
			"Player           -                -22  16   PlayerManager=thePlayer Health Rigidbody TweenPosition BoxCollider",
			"ShipMesh         Player           0    0    Renderer",
			"ShootingPoint    Player           1    0",
			"Shield           Player           0    0",
			"MegaBomb         -                -30  8    MegaBomb=megaBomb",
			"Ships            MegaBomb         0    0    TweenPosition",
			"RootExplosions   MegaBomb         0    0",
			"Rain             -                0    10   ParticleSystem =rainParticlesEffect",
			"Snow             -                0    10   ParticleSystem =snowParticlesEffect",
			"Paths            -                0    0    =pathsGroupGO",
			"Enemies          -                0    0",
			"Bullets          -                0    0",
			"Bonuses          -                0    0",
			"Explosions       -                0    0    ExplosionManager",
			"SoundsGame       -                0    0    SoundsGame",
			"Ads              -                0    0    GoogleMobileAdsiPhoneExample",
			"battleship       -                60   0");

		// camera looking down on the flight plane (y 6), screen up along +x
		b["MainCamera"].tag = "MainCamera";
		b["MainCamera"].transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.right);
		b["TouchPlane"].layer = 14;
		gm.levelManager.levelScrollSpeed = 11f; // the scroll speed LevelGroundTargetsLoaded resets to
		// A thin collider, 400 by 400 and 0.1 thick, lying flat, so the touch plane spans far more
		// than the area under the camera.
		b.Get<BoxCollider>("TouchPlane").size = new Vector3(400, 0.1f, 400);

		PlayerManager player = gm.thePlayer;
		// This overrides the Player row's coordinates, so the ship starts at the manager's
		// off-screen position rather than at -22, 16.
		player.transform.position = gm.PlayerOffScreenPosition;
		player.childMesh = b["ShipMesh"].transform;
		player.shootingPoint = b["ShootingPoint"].transform;
		// A yaw of 90° turns the point's forward axis from +z to +x, the direction the path
		// comment below gives for the player's guns.
		player.shootingPoint.localRotation = Quaternion.Euler(0, 90, 0);
		player.shieldGO = b["Shield"];
		b.Get<Rigidbody>("Player").drag = 4f; // not kinematic: the gravity control type moves the ship by forces
		// Left disabled so the tween does not play when the scene loads.
		b.Get<TweenPosition>("Player").enabled = false;
		// A 2×2×2 trigger, the same size as the bonus items' triggers, so overlaps are reported as
		// trigger events instead of physical pushes.
		b.Get<BoxCollider>("Player").isTrigger = true;
		b.Get<BoxCollider>("Player").size = new Vector3(2, 2, 2);

		// mega bomb: ships sweep x 0..30 in 3 s past 24 explosions
		TweenPosition ships = b.Get<TweenPosition>("Ships");
		// Disabled so the sweep waits until the bomb starts it; the 30-unit run covers every
		// explosion's x position (2 to 27.3).
		ships.from = Vector3.zero; ships.to = new Vector3(30, 0, 0); ships.duration = 3f; ships.enabled = false;
		gm.megaBomb.shipsTween = ships;
		gm.megaBomb.rootExplosions = b["RootExplosions"];
		for (int i = 0; i < 24; i++)
		{
			// Explosion i sits at x = 2 + 1.1·i and z = (i % 3 − 1)·8. For example, i = 0 gives
			// (2, −8), i = 1 gives (3.1, 0), i = 2 gives (4.2, 8), and i = 23 gives (27.3, 8), so
			// the bursts zigzag across three lanes.
			GameObject e = b.Obj("Explosion" + i, b["RootExplosions"], 2 + i * 1.1f, 0, (i % 3 - 1) * 8);
			b.Obj("planeExplosion", e).AddComponent<Renderer>();
			b["planeExplosion"].AddComponent<AnimationFrames>();
		}

		// From here on b.target is the GameUI, so the managers added below get their fields set by
		// hand.
		Hud(b, gm);
		var bullets = gp.AddComponent<BulletRootManager>();
		var ground = gp.AddComponent<GroundEnemyManager>();
		var bonus = gp.AddComponent<BonusItemsManager>();
		var waves = gp.AddComponent<WaveManager>();
		// The ground manager shares the level manager bound to gm by the first row table.
		ground.levelManager = gm.levelManager;
		waves.enemyGroupObj = b["Enemies"];
		bullets.bulletRootContainer = b["Bullets"];
		bullets.bulletCasePrefab = Prefabs.BulletCase;

		// enemy paths, (x, z) pairs at the flight height: four flying paths, a semi-boss path and the two boss paths the
		// wave data names. The player's guns fire along +x at z 0..1; bosses stop 2 s at each point and fly
		// their path round (from its second point) until they die.
		// (the second point lies on the first leg: a Eurypterus takes hits once past waypoint 1, i.e. from the screen's top)
		Path(b, "Path1", 0, 30, -12, 20, -9, 10, -6, -5, 6, -35, 10);
		Path(b, "Path2", 0, 30, 12, 20, 9, 10, 6, -5, -6, -35, -10);
		// Path3 holds z at 0.5 for its whole length, which keeps it inside the 0..1 band the
		// player's guns cover.
		Path(b, "Path3", 0, 30, 0.5f, 20, 0.5f, 10, 0.5f, -5, 0.5f, -35, 0.5f);
		Path(b, "Path4", 0, 30, -5, 17.5f, 2.5f, 5, 10, -5, 10, -35, -12);
		// Pause 2 makes every firing point on these three paths a 2 s stop; the four flying paths
		// pass 0 and never stop.
		Path(b, "SemiBossPath1", 2, 30, 0.5f, 4, 0.5f, 3, 8, 3, -6, 4, 0.5f, -35, 0.5f);
		Path(b, "BossPath1", 2, 30, 0.5f, 3, 0.5f, 2, 8, 3, 0.5f, 2, -6, 3, 0.5f, 2, 8, 3, 0.5f, 2, -6, 3, 0.5f, 2, 8, 3, 0.5f);
		Path(b, "BossPath2", 2, 30, -6, 4, -6, 3, 0.5f, 4, 6, 3, 0.5f, 4, -6, 3, 0.5f, 4, 6, 3, 0.5f, 4, -6, 3, 0.5f);
		// nextPathID chains the four flying paths in a ring: i % 4 + 1 maps 1→2, 2→3, 3→4 and 4→1.
		// The boss paths are not added to either list.
		for (int i = 1; i <= 4; i++)
			waves.pathList.Add(new PathWaveData { pathID = i, nextPathID = i % 4 + 1, PathWaypoints = b.Get<WaypointsManager>("Path" + i) });
		waves.semiBossespathList.Add(new PathWaveData { pathID = 1, PathWaypoints = b.Get<WaypointsManager>("SemiBossPath1") });

		// pools: bonus items and explosions
		bonus.itemsPool = new ItemBonus[4];
		// A fixed pool of four bonus items, created parked at −3000 on their second coordinate,
		// far from the play area, each with a 2×2×2 trigger.
		for (int i = 0; i < 4; i++)
		{
			GameObject o = b.Obj("Bonus" + i, b["Bonuses"], 0, -3000);
			bonus.itemsPool[i] = o.AddComponent<ItemBonus>();
			o.AddComponent<BoxCollider>().isTrigger = true;
			o.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		}
		var explosions = b.Get<ExplosionManager>("Explosions");
		// The loop follows the length of the array ExplosionManager already holds and only fills
		// its slots. typeExplosion cycles 1, 2, 3, 4: i = 0 → 1, i = 3 → 4, i = 4 → 1.
		for (int i = 0; i < explosions.explosionsList.Length; i++)
		{
			explosions.explosionsList[i] = b.Obj("Explosion" + i, b["Explosions"]).AddComponent<ExplosionEffect>();
			explosions.explosionsList[i].typeExplosion = (_typeExplosion)(1 + i % 4);
		}

		// clips shared with the menu and between loads
		var sounds = b.Get<SoundsGame>("SoundsGame");
		// Reflection gives every public AudioClip field of SoundsGame a clip named after the
		// field. A name containing "usic" (for example "gameMusic") gets a 120 s clip; any other
		// name gets 1 s. Prefabs.Clip caches by name, so the same field name yields the same clip
		// object on every load.
		foreach (FieldInfo f in typeof(SoundsGame).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(sounds, Prefabs.Clip(f.Name, f.Name.Contains("usic") ? 120f : 1f));

		var ads = b.Get<GoogleMobileAdsiPhoneExample>("Ads");
		// Each of the four named fields gets its own off-screen child carrying a UITexture,
		// assigned by field name through SceneBuilder.SetField.
		foreach (string n in new[] { "smallGameBannerGO", "bannerViewLoadGO", "bannerViewLoad2GO", "bannerViewGameOverGO" })
			SceneBuilder.SetField(ads, n, b.Obj(n, b["Ads"], 0, -3000).AddComponent<UITexture>().gameObject);

		// The loop iterates a snapshot of b.objects, so objects added to the dictionary during the
		// loop cannot disturb the enumeration. Only parentless objects are passed to FillBlanks.
		foreach (GameObject g in new List<GameObject>(b.objects.Values))
			if (g.transform.parent == null) SceneBuilder.FillBlanks(g);
	}

	/// <summary>
	/// Creates a WaypointsManager object under Paths with one Waypoint child per (x, z) pair at
	/// height 6, named name_0, name_1 and so on. xz must hold an even count, or xz[i + 1] throws.
	/// The first and last points never fire. A point pauses only if it fires and pause &gt; 0.
	/// Example: Path1's five pairs give canFire false, true, true, true, false.
	/// </summary>
	static void Path(SceneBuilder b, string name, float pause, params float[] xz)
	{
		GameObject p = b.Obj(name, b["Paths"]);
		p.AddComponent<WaypointsManager>();
		for (int i = 0; i < xz.Length; i += 2)
		{
			var w = b.Obj(name + "_" + i / 2, p, xz[i], 6, xz[i + 1]).AddComponent<Waypoint>();
			w.canFire = i > 0 && i < xz.Length - 2;
			w.pause = pause > 0 && w.canFire;
			w.pausedTime = pause;
		}
	}

	/// <summary>
	/// Creates the HUD under its own UIRoot with GameUI as the binding target. gm.gameUI and
	/// ui.thePlayer are linked before the rows are built.
	/// </summary>
	static void Hud(SceneBuilder b, GameplayManager gm)
	{
		// The −5000 offset does not affect visibility, because HostProgram.Visible measures
		// positions relative to the object's root.
		GameObject root = b.Obj("UIRoot", null, 0, -5000);
		var ui = root.AddComponent<GameUI>();
		gm.gameUI = ui;
		ui.thePlayer = gm.thePlayer;
		b.target = ui;
		// Rows placed at 7500/3000 (HUD, Speech, GameOver, EndGame, BuyScreen, BuyPopup) and at
		// 7000/3000 (Pause) lie far outside the screen area HostProgram.Visible tests, so the host
		// treats them as hidden while they sit there.
		b.Build(
			"UICamera         UIRoot           0    0    Camera UICamera",
			"Transition       UIRoot           0    0    UIPanel=transitionPanel TweenAlpha=transitionAlphaObject UISprite",
			"Fade             UIRoot           0    0    UISprite TweenAlpha=fadeAlphaPanel",
			"LoadingScreenGame UIRoot          0    0    UISprite =loadingScreen",
			"HUD              UIRoot           7500 3000 =HudGO",
			"LifeBar          HUD              -350 290  UISlider=lifeBar",
			"Lives            HUD              -200 290  UILabel=livesLabel TweenScale=livesTextScaleTW>IncreaseLifeValue",
			"Missiles         HUD              380  -240 UILabel=missileLabel TweenScale=missileTextScaleTW>IncreaseMissileValue",
			"MegaBombButton   HUD              420  -280 UIButton>LaunchSpecialAttack",
			"Score7           HUD              0    290  UISprite=score7",
			"Score6           HUD              20   290  UISprite=score6",
			"Score5           HUD              40   290  UISprite=score5",
			"Score4           HUD              60   290  UISprite=score4",
			"Score3           HUD              80   290  UISprite=score3",
			"Score2           HUD              100  290  UISprite=score2",
			"Score1           HUD              120  290  UISprite=score1",
			"DoubleScoreMarker HUD             200  250  UILabel=doubleScoreMarkerLabel",
			"PowerUpMessages  HUD              0    100  TweenScale=messagePowerUpScale",
			"MessageSlowFire  PowerUpMessages  0    0    UILabel=messageSlowFire",
			"MessageFastFire  PowerUpMessages  0    0    UILabel=messageFastFire",
			"MessageShield    PowerUpMessages  0    0    UILabel=messagesShield",
			"MessageWeapon    PowerUpMessages  0    0    UILabel=messageWeapon",
			"MessageDoubleScore PowerUpMessages 0   0    UILabel=messageDoubleScore",
			"MessageMegaBomb  PowerUpMessages  0    0    UILabel=messageMegaBomb",
			"MessageHealthRestored PowerUpMessages 0 0   UILabel=messageHealthRestored",
			"MessageWeaponChanged PowerUpMessages 0 0    UILabel=messageWeaponChanged",
			"MessageExtraLife PowerUpMessages  0    0    UILabel=messageExtraLife",
			"PauseButton      UIRoot           430  290  =pauseBtnGO UIButton>PauseGame",
			"Speech           UIRoot           7500 3000 =SpeechGO",
			"Skip             Speech           0    0    UIButton",
			"Portrait         Speech           -380 -200 UISprite=portraitImg",
			"SpeechTitle      Speech           0    -170 UILabel=titleSpeechLabel",
			"SpeechText       Speech           0    -220 UILabel=descriptionSpeechLabel",
			"AreaTitle        UIRoot           0    100  UILabel=areaTitleLabel TypewriterEffect=areaLabelTypewriterEffect",
			"GameOverText     UIRoot           0    50   UILabel=gameOverLabel TypewriterEffect=gameOverTypewriterEffect>GameOverCallbackTypewriterEffect",
			"GameOver         UIRoot           7500 3000 =GameoverRootGO",
			"Restart          GameOver         -100 0    UIButton>RestartGame",
			"RestartLabel     Restart          0    0    UILabel=restartBtnLbl",
			"ExitGameOver     GameOver         100  0    UIButton>ExitGame",
			"ExitGameOverLabel ExitGameOver    0    0    UILabel=exitGameoverBtnLbl",
			"SocialLabel      GameOver         0    -60  UILabel=socialLbl",
			"ShareScoreFacebook GameOver       -100 -100 UIButton>ShareScoreOnFacebook",
			"ShareScoreTwitter GameOver        100  -100 UIButton>ShareScoreOnTwitter",
			"Pause            UIRoot           7000 3000 =pauseRootObj",
			"PauseTitle       Pause            0    200  UILabel=pauseLbl",
			"Continue         Pause            0    50   UIButton>ContinueGame",
			"ContinueLabel    Continue         0    0    UILabel=continueBtnLbl",
			"Exit             Pause            0    -50  UIButton>ExitGame",
			"ExitLabel        Exit             0    0    UILabel=exitBtnLbl",
			"SocialPauseLabel Pause            0    -110 UILabel=socialPauseLbl",
			"ShareFacebook    Pause            -100 -150 UIButton>ShareOnFacebook",
			"ShareTwitter     Pause            100  -150 UIButton>ShareOnTwitter",
			"EndGame          UIRoot           7500 3000 =endGameGO",
			"EndGameLabel     EndGame          0    100  UILabel=endGameLabel",
			"EndGameButton    EndGame          0    -100 UIButton>EndGameScreenButton",
			"EndGameButtonLabel EndGameButton  0    0    UILabel=buttonMenuEndGameLbl",
			"Achievement      UIRoot           0    500  TweenPosition=achievementsTween",
			"AchievementBackground Achievement 0    0    UISprite=backgroundPanelAchievementsSprite",
			"AchievementIcon  Achievement      -200 0    UISprite=iconAchievementsSprite",
			"AchievementTitle Achievement      0    20   UILabel=titleAchievementsLbl",
			"AchievementDescription Achievement 0   -20  UILabel=descriptionAchievementsLbl",
			"BuyScreen        UIRoot           7500 3000 =buyFullGameScreenGO",
			"BuyBackground    BuyScreen        0    0    UISprite=buyFullGameBackgroundSprite",
			"BuyLabel         BuyScreen        0    100  UILabel=buyFullGameLabel",
			"BuyGame          BuyScreen        0    -50  UIButton>ButtonBuyFullGame",
			"BuyGameLabel     BuyGame          0    0    UILabel=buyFullGamebuttonLabel",
			"BuyExit          BuyScreen        0    -150 UIButton>ExitGame",
			"BuyPopup         UIRoot           7500 3000 =buyFullGamePopupInfoGO",
			"BuyPopupLabel    BuyPopup         0    0    UILabel=popupbuyFullGameLabel");
		// the skip area covers the screen under the speech box, so it is clickable only while a dialog shows
		SceneBuilder.Wire(b.Get<UIButton>("Skip"), gm, "SkipDialogs");
		// Both overlays start with their alpha tweens stopped and their objects inactive.
		foreach (string t in new[] { "Transition", "Fade" }) { b.Get<TweenAlpha>(t).enabled = false; b[t].SetActive(false); }
		// Passing true includes inactive children, so every TweenScale under the HUD root is
		// stopped, including the lives, missile and power-up message scalers.
		foreach (TweenScale t in root.GetComponentsInChildren<TweenScale>(true)) t.enabled = false;
		// The achievement banner is given a 0.5 s slide from (0, 250) to (0, 500), left disabled
		// until started.
		MainMenuScene.Slide(ui.achievementsTween, 0, 250, 0, 500);
		b.Get<UISlider>("LifeBar").value = 1f;
		// the power-up messages' texts are set in the scene (GameUI only enables one)
		foreach (string m in new[] { "SlowFire:Slow fire", "FastFire:Rapid fire!", "Shield:Shield!", "Weapon:Weapon upgraded!", "DoubleScore:Double score!",
			"MegaBomb:Mega bomb +1", "HealthRestored:Health restored", "WeaponChanged:Weapon changed", "ExtraLife:Extra life!" })
			b.Get<UILabel>("Message" + m.Split(':')[0]).text = m.Split(':')[1];
		b.Get<UILabel>("DoubleScoreMarker").text = "x2";
		b.Get<UILabel>("GameOverText").text = "GAME OVER";
		// All seven score digits start as sprite "0".
		foreach (UISprite d in new[] { ui.score1, ui.score2, ui.score3, ui.score4, ui.score5, ui.score6, ui.score7 }) d.spriteName = "0";
		ui.soundAchievements = Prefabs.Clip("soundAchievements");
	}

	/// <summary>Prints the game state the HUD shows (score digits, health bar) while the HUD is up.</summary>
	public static void ShowHud()
	{
		// Digits are read from score7 to score1, the left-to-right order of their x positions (0
		// to 120), so the string reads most significant digit first, such as "0001250". Health
		// prints with two decimals, for example "1.00".
		foreach (GameUI ui in Object.FindObjectsOfType(typeof(GameUI)))
			if (HostProgram.Visible(ui.HudGO))
			{
				string score = "";
				foreach (UISprite s in new[] { ui.score7, ui.score6, ui.score5, ui.score4, ui.score3, ui.score2, ui.score1 }) score += s.spriteName;
				Debug.Log("  HUD: score " + score + ", health " + ui.lifeBar.value.ToString("0.00") + ", lives " + ui.livesLabel.text + ", bombs " + ui.missileLabel.text);
			}
	}
}
