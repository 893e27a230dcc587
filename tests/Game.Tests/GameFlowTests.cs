/*
 * Drives the game scene through the host's text commands and checks what they print, reading a "+
 * Name: text" line as a label that appears and a "- Name" line as one that goes. Each test calls
 * Start first, which rebuilds the session that the R and P properties then read. ToSpeech and Play
 * walk from the menu into a level, and Until, Hud and Score turn the printed output into values.
 * Hit and LoseAllLives damage the ship directly and capture what it prints, so a test can check
 * the leaderboard and analytics lines that a death produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The game scene's flow played through the host: loading, intro, waves, controls, fire, lives, score, pause,
/// game over, music, ads and analytics.</summary>
public class GameFlowTests : GameTest
{
	/// <summary>
	/// Read from R on every use, so after a second Start it refers to the new session's player
	/// rather than the earlier one.
	/// </summary>
	static PlayerManager P { get { return R.thePlayer; } }
	static SoundsGame Clips { get { return SoundsGame.instance; } }

	// a fresh start; save: what an earlier session stored, read back by a second start
	string Start(Action<RootGameManager> save = null)
	{
		// Always starts once; with a save action the values are written to the stored preferences
		// and the scene is started again, so the second start reads them as an earlier session's
		// save would be read. Only the last start's output is returned.
		string o = base.Start();
		if (save == null) return o;
		save(R);
		R.SavePreferencesValues();
		return base.Start();
	}

	/// <summary>
	/// Unlocks up to index 11, so Play(8) and ToSpeech(2) can click the Level9 and Level3 buttons.
	/// </summary>
	static void Bought(RootGameManager r) { Buy(); r.dataSaved.levelUnlocked = 11; }

	// waits half a second at a time until the output holds text
	static string Until(string text, float seconds = 90)
	{
		string o = "";
		// Stops as soon as the text has appeared or the time is spent; with seconds = 3 that is at
		// most six half-second waits.
		for (float t = 0; t < seconds && !o.Contains(text); t += 0.5f) o += Run("wait 0.5");
		Assert.Contains(text, o);
		// Returns everything printed meanwhile, so callers can check other lines too, such as "-
		// LoadingDescription" printed before the area title.
		return o;
	}

	// from the menu to the level's first speech line (level -1: the free button)
	static string ToSpeech(int level = -1)
	{
		// The level is a zero-based index: ToSpeech(2) clicks Level3, which the analytics test
		// sees as LevelToPlayInGame=3.
		return Run("wait 1", "click TapToPlay", "wait 1", level < 0 ? "click Level1Free" : "click Level" + (level + 1)) + Until("+ SpeechText");
	}

	/// <summary>
	/// Skips the opening speech and gives the level two seconds to begin, so the ship and the first
	/// wave are in play.
	/// </summary>
	static string Play(int level = -1) { return ToSpeech(level) + Run("click Skip", "wait 2"); }

	/// <summary>
	/// The trimmed line reads like "HUD: score 0000000, health 1.00, lives 3, bombs 1".
	/// </summary>
	static string Hud() { return Run("show").Split('\n').First(l => l.Contains("HUD:")).Trim(); }

	static bool Flies(BaseEnemy e) { return e is EnemyDragonFly || e is EnemyEurypterus; }

	static BaseEnemy Flyer() { return Alive().First(e => Flies(e) && !e.GetIsBoss()); }

	// a power-up dropped on the ship, as the bonus manager drops one where a bonus wave died
	static void Drop(BonusType type) { GameObject.Find("Bonus0").GetComponent<ItemBonus>().SpawnItemOnPositionWithType(P.transform.position, type, 10f); }

	static Vector3 OnScreen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }

	static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.05f, expected + " != " + actual); }

	/// <summary>
	/// Splitting "HUD: score 0000100, health ..." on spaces gives "0000100," at index 2, which
	/// becomes 100 once the comma is trimmed.
	/// </summary>
	static int Score() { return int.Parse(Hud().Split(' ')[2].TrimEnd(',')); }

	// a hit an enemy's body makes on the ship; returns what it printed
	static string Hit(int damage)
	{
		TextWriter old = Console.Out;
		var w = new StringWriter();
		// EnableHitEffect prints straight to the console, so its output is captured here and not
		// in Run's.
		Console.SetOut(w);
		// The finally block puts the old writer back even if the hit throws, so later output still
		// reaches the console.
		try { P.EnableHitEffect(damage); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	// loses every life, 4.5 s apart (respawn and the time unhurtable after it); returns what the last hit printed
	static string LoseAllLives()
	{
		// With 3 lives this makes two hits, each followed by 4.5 s for the respawn and the
		// unhurtable time; the last hit below ends the game.
		for (int i = P.lives; i > 1; i--) { Hit(100); Run("wait 4.5"); }
		return Hit(100);
	}

	[Fact]
	public void Level_one_loads_behind_the_loading_screen_then_opens_on_AREA_1()
	{
		Start();
		// By 4.2 s the scene has loaded but the loading screen still shows, so its description and
		// the spawned enemies can be checked before the area title.
		string o = Run("wait 1", "click TapToPlay", "wait 1", "click Level1Free", "wait 4.2");
		Assert.Contains("scene gameScene", o);
		Assert.Contains("LoadingDescription: Area 1: Clear the skies over the coast.", Run("show"));
		Assert.True(GameObject.Find("Enemies").transform.childCount > 0);
		o = Until("+ AreaTitle: AREA 1");
		Assert.Contains("- LoadingDescription", o);
		Assert.False(R.gameinPause);
		Assert.Equal(0, R.currentLevelNumber);
	}

	[Fact]
	public void Intro_speaks_line_by_line_flies_the_ship_in_and_then_starts_the_level()
	{
		Start();
		string o = ToSpeech();
		Assert.Contains("+ SpeechTitle: COMMANDER", o);
		UISprite portrait = GameObject.Find("Portrait").GetComponent<UISprite>();
		Assert.Equal("portrait_commander", portrait.spriteName);
		// During the speech the ship waits at its intro position, and it flies in to (-8, 6, 1)
		// once the speech ends.
		Assert.Equal(new Vector3(-21.6f, 23f, 1f), P.transform.position);
		Assert.DoesNotContain("HUD", Run("show"));
		o = Until("+ SpeechTitle: PILOT");
		Assert.Equal("portrait_pilot", portrait.spriteName);
		Assert.DoesNotContain(Alive(), Flies);
		o = Until("+ Lives: 3");
		Assert.Contains("- SpeechText", o);
		Near(new Vector3(-8f, 6f, 1f), P.transform.position);
		Assert.Contains(HostProgram.Buttons(), b => b.name == "PauseButton");
		Run("wait 1");
		Assert.NotNull(Flyer());
	}

	[Fact]
	public void Skip_cuts_the_intro_short_and_the_level_starts_at_once()
	{
		Start();
		ToSpeech();
		// While the speech runs the pause button is inactive.
		Assert.Contains("no active button PauseButton", Run("click PauseButton"));
		string o = Run("click Skip", "wait 1.5");
		Assert.Contains("- SpeechText", o);
		Assert.Contains("+ Lives: 3", o);
		Near(new Vector3(-8f, 6f, 1f), P.transform.position);
		Assert.DoesNotContain("Speech", Run("wait 10"));
		Assert.NotNull(Flyer());
	}

	[Fact]
	public void Waves_fly_down_the_screen_and_once_all_are_through_the_boss_is_announced()
	{
		Start();
		Play();
		BaseEnemy e = Flyer();
		float x = e.transform.position.x;
		Run("wait 0.5");
		Assert.True(e.transform.position.x < x);
		Until("+ SpeechText: Something big is coming");
		// Once every wave has passed, the wave manager's sorted list of live enemies is null.
		Assert.Null(R.bulletManagerGlobal.GetComponent<WaveManager>().ReturnEnemiesSortedAlive());
		Assert.DoesNotContain("HUD", Run("show"));
	}

	[Fact]
	public void A_last_wave_that_is_an_event_still_brings_the_boss()
	{
		Start();
		Play();
		// The wave list is a private field, so it is reached by reflection and the last wave is
		// marked as an event before it comes.
		object list = typeof(WaveManager).GetField("wavesObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(R.bulletManagerGlobal.GetComponent<WaveManager>());
		BetterList<WaveData> waves = ((LoadWavesBase)list).waveDataList;
		waves[waves.size - 1].IsEventWave = true;
		Until("+ SpeechText: Something big is coming");
	}

	// the saved difficulty picks the wave list: the first wave brings 2, 3 or 4 dragonflies
	[Theory]
	[InlineData(_DifficultyMode.Easy, 2)]
	[InlineData(_DifficultyMode.Hard, 4)]
	public void Difficulty_picks_the_wave_list(_DifficultyMode mode, int firstWave)
	{
		Start(r => r.difficultyMode = mode);
		Play();
		var seen = new HashSet<int>();
		// Stops when the second wave's Eurypterus shows up, after at most 10 s; distinct ids count
		// each first-wave dragonfly once however many frames it is seen in.
		for (int i = 0; i < 100 && !Alive().Exists(e => e is EnemyEurypterus); i++)
		{
			foreach (BaseEnemy e in Alive()) if (e.name == "DragonFly") seen.Add(e.GetUniqueID());
			Run("wait 0.1");
		}
		Assert.Equal(firstWave, seen.Count);
	}

	[Fact]
	public void Each_control_type_moves_the_ship_its_own_way()
	{
		// touches: the ship flies to 130 px above a finger, held still or not
		Start(r => r._controls = ControlType.Touches);
		Play();
		Run("touch 380 200", "wait 1");
		Vector3 s = OnScreen(P.transform.position);
		// A touch at (380, 200) puts the ship at about (380, 330) on screen, 130 px higher, within
		// 5 px.
		Assert.InRange(s.x, 375, 385);
		Assert.InRange(s.y, 325, 335);

		// relative: a still finger does nothing, a drag moves the ship by the drag, which stops with the finger
		Start(r => r._controls = ControlType.Relative);
		Play();
		Vector3 p = P.transform.position;
		Run("touch 380 200", "wait 1");
		Near(p, P.transform.position);
		// Three 10 px steps of the finger; the ship must move by more than 2 units in both x and
		// z.
		Run("touch 370 210", "touch 360 220", "touch 350 230");
		Assert.True(P.transform.position.x > p.x + 2 && P.transform.position.z > p.z + 2);
		p = P.transform.position;
		Run("wait 0.5");
		Near(p, P.transform.position);

		// gravity: a swipe pushes the ship, which glides on after the finger stops and slows down
		Start(r => r._controls = ControlType.GravityBased);
		Play();
		p = P.transform.position;
		Run("touch 380 200", "wait 1");
		Near(p, P.transform.position);
		Run("touch 370 210", "touch 360 220", "touch 350 230", "touch 340 240", "touch 330 250");
		Vector3 after = P.transform.position;
		Run("wait 0.5");
		Vector3 glide = P.transform.position - after;
		// The finger is still down after the last step, but the ship keeps drifting in the swipe's
		// direction.
		Assert.True(glide.x > 0.5f && glide.z > 0.5f);
		Run("release", "wait 1");
		after = P.transform.position;
		Run("wait 0.5");
		// After the release the ship keeps slowing: over the next half second it covers less than
		// half of the earlier glide.
		Assert.True((P.transform.position - after).magnitude < glide.magnitude / 2);
	}

	[Fact]
	public void Guns_shoot_down_enemies_and_enemy_fire_wears_the_ship_down()
	{
		Start();
		Play();
		var hits = new List<float>();
		P.E_EvntPlayerDamaged += (d, heal) => hits.Add(d);
		Run("wait 10");
		// A hit of 5 shows that enemy shots reached the ship within 10 s.
		Assert.Contains(5f, hits);
		string hud = Hud();
		Assert.DoesNotContain("score 0000000", hud);
		Assert.DoesNotContain("health 1.00", hud);
	}

	[Fact]
	public void An_enemy_the_pool_sends_again_comes_back_whole_and_dies_and_scores_again()
	{
		Start();
		Play();
		// the second wave's Eurypterus, killed as they come
		var killed = new List<BaseEnemy>();
		for (int i = 0; i < 60 && killed.Count < 3; i++, Run("wait 0.5"))
			foreach (BaseEnemy e in Alive().Where(e => e is EnemyEurypterus))
			{
				e.GetComponent<Health>().RemoveHealth(1000);
				killed.Add(e);
			}
		Assert.Equal(3, killed.Count);
		Run("wait 3");

		// a later wave sends one of them again: it has its full health, dies and scores
		BaseEnemy back = null;
		// Waits up to 60 s for the pool to send one of the killed enemies again.
		for (int i = 0; i < 120 && back == null; i++, Run("wait 0.5")) back = killed.FirstOrDefault(e => e.GetEnemyAlive());
		Assert.Equal(back.GetComponent<Health>().GetMaxHealth(), back.GetComponent<Health>().GetHealth());
		Assert.False(((EnemyEurypterus)back).explosionAnimation.gameObject.activeSelf);
		int score = Score();
		back.GetComponent<Health>().RemoveHealth(1000);
		Run("wait 2.5");
		Assert.False(back.GetEnemyAlive());
		Assert.True(back.GetWasKilled());
		// The comparison is >= because the guns may score kills during the 2.5 s as well.
		Assert.True(Score() >= score + back.scoreEnemy);
	}

	[Fact]
	public void A_ship_out_of_health_loses_a_life_and_comes_back_unhurtable_for_a_while()
	{
		Start();
		Play();
		// 40 damage leaves 0.60 health; the 0.6 s wait lets the ship take the next hit, and 100
		// damage then costs a life and refills health.
		Hit(40);
		Assert.Contains("health 0.60, lives 3", Hud());
		Run("wait 0.6");
		Hit(100);
		Assert.Contains("health 1.00, lives 2", Hud());
		Assert.False(P.childMesh.gameObject.activeSelf);
		Run("wait 2.5");
		Assert.True(P.childMesh.gameObject.activeSelf);
		// 2.5 s after the respawn the ship shows again but is still unhurtable, so this hit
		// changes nothing; 2 s later a hit counts.
		Hit(50);
		Assert.Contains("health 1.00", Hud());
		Run("wait 2");
		Hit(50);
		Assert.Contains("health 0.50, lives 2", Hud());
	}

	[Fact]
	public void Kills_add_their_score_and_double_score_doubles_it_until_it_runs_out()
	{
		Start();
		Play();
		// (the guns score too meanwhile: each kill is measured on its own)
		Flyer().EnemyDead();
		Assert.Contains("score 0000100", Hud());
		Drop(BonusType.doubleScore);
		Assert.Contains("+ DoubleScoreMarker: x2", Run("wait 0.1"));
		int score = Score();
		Flyer().EnemyDead();
		// Doubled: a kill worth 100 adds 200.
		Assert.Equal(score + 200, Score());
		Assert.Contains("- DoubleScoreMarker", Run("wait 10"));
		score = Score();
		Flyer().EnemyDead();
		Assert.Equal(score + 100, Score());
		BaseEnemy odd = Flyer();
		odd.scoreEnemy = 125;
		odd.EnemyDead();
		// The earlier 100 kill plus the 125 kill give 225.
		Assert.Equal(score + 225, Score());
	}

	[Fact]
	public void Pause_freezes_the_game_until_continue_and_exit_returns_to_the_menu()
	{
		Start();
		ToSpeech();
		// Escape during the speech does not pause the game.
		Assert.DoesNotContain("Paused", Run("key Escape"));
		Run("click Skip", "wait 5");
		Assert.Contains("+ PauseTitle: Paused", Run("click PauseButton"));
		BaseEnemy e = Flyer();
		Vector3 p = e.transform.position;
		Run("wait 3");
		Assert.Equal(p, e.transform.position);
		Assert.Contains("- PauseTitle", Run("key Escape", "wait 0.1"));
		Assert.NotEqual(p, e.transform.position);
		Assert.Contains("+ PauseTitle: Paused", Run("key Escape"));
		AudioClip music = Clips.gameMusic1;
		Assert.Contains("scene MainMenu", Run("click Exit", "wait 2.5"));
		Assert.False(SoundManager.instance.IsAudioPlaying(music));
		Assert.Contains("+ LevelTitle: Select level", Run("wait 1", "click TapToPlay", "wait 1"));
	}

	[Fact]
	public void Game_over_offers_a_restart_that_replays_the_level_with_score_lives_and_bombs_reset()
	{
		Start();
		Play();
		// The mega bomb is used here, so game over shows "Missiles: 0" and the restart brings back
		// one.
		Run("click MegaBombButton", "wait 4");
		Flyer().EnemyDead();
		LoseAllLives();
		string o = Run("wait 4.5", "show");
		Assert.Contains("RestartLabel: Restart", o);
		Assert.Contains("ExitGameOverLabel: Exit", o);
		Assert.Contains("Missiles: 0", o);
		Assert.NotEqual(0, Score());
		o = Run("click Restart");
		Assert.Contains("+ Lives: 3", o);
		Assert.Contains("+ Missiles: 1", o);
		Assert.Contains("- RestartLabel", o);
		Assert.DoesNotContain(Alive(), Flies);
		Assert.Contains("+ AreaTitle: AREA", Run("wait 1.5"));
		Run("wait 2");
		Assert.Equal("HUD: score 0000000, health 1.00, lives 3, bombs 1", Hud());
		Assert.NotNull(Flyer());
		Near(new Vector3(-8f, 6f, 1f), P.transform.position);
		// After the restart the touch controls move the ship again.
		Run("touch 380 200", "wait 1");
		Assert.True(P.transform.position.z > 3);
	}

	[Fact]
	public void Game_over_types_its_text_posts_the_score_and_Escape_then_leaves_for_the_menu()
	{
		Start();
		Play();
		Flyer().EnemyDead();
		int score = Score();
		Assert.Contains("[Play Games] score " + score + " sent to leaderboard_score", LoseAllLives());
		string o = Run("wait 0.1") + Until("RestartLabel", 3);
		// The game-over text is typed out from "G" up to "GAME OVER" and is then removed before
		// the restart label appears.
		Assert.Matches("\\+ GameOverText: G.*\\n(.*\\n)*\\+ GameOverText: GAME OVER\\n(.*\\n)*- GameOverText\\n", o);
		Assert.Contains("scene MainMenu", Run("key Escape", "wait 2.5"));
	}

	[Fact]
	public void Each_world_plays_its_music_and_weather_and_music_off_keeps_the_game_silent()
	{
		Start();
		Play();
		Assert.True(SoundManager.instance.IsAudioPlaying(Clips.gameMusic1));
		Assert.False(SoundManager.instance.IsAudioPlaying(Clips.menuMusic));

		// Quality 1 turns on the snow effect on level index 8; at 0.5 the rain stays off on level
		// index 4.
		Start(r => { Bought(r); r.qualityValue = 1f; });
		Play(8);
		Assert.True(SoundManager.instance.IsAudioPlaying(Clips.gameMusic3));
		Assert.False(SoundManager.instance.IsAudioPlaying(Clips.gameMusic1));
		Assert.True(GameObject.Find("Gameplay").GetComponent<GameplayManager>().snowParticlesEffect.activeSelf);

		Start(r => { Bought(r); r.musicEnabled = false; r.qualityValue = 0.5f; });
		Play(4);
		Assert.False(SoundManager.instance.IsAudioPlaying(Clips.gameMusic2));
		Assert.False(GameObject.Find("Gameplay").GetComponent<GameplayManager>().rainParticlesEffect.activeSelf);
	}

	[Fact]
	public void Ads_load_their_banners_in_game_unless_switched_off()
	{
		Start();
		Play();
		var ads = (GoogleMobileAdsiPhoneExample)Object.FindObjectsOfType(typeof(GoogleMobileAdsiPhoneExample))[0];
		// The banner views are private fields, so they are read by reflection.
		var small = (BannerView)typeof(GoogleMobileAdsiPhoneExample).GetField("_smallGameBanner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);
		Assert.True(small.loaded && small.hidden);
		Assert.True(ads.smallGameBannerGO.activeSelf && ads.bannerViewGameOverGO.activeSelf);
		// leaving the scene takes the banners with it
		Run("click PauseButton", "click Exit", "wait 2.5");
		foreach (string f in new[] { "_smallGameBanner", "_bannerViewLoad", "_bannerViewLoad2", "_bannerViewGameOver" })
			Assert.True(((BannerView)typeof(GoogleMobileAdsiPhoneExample).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads)).destroyed);

		Start();
		// Set after Start but before the level loads, so the game scene never creates the small
		// banner.
		R.shouldShowAds = false;
		Play();
		ads = (GoogleMobileAdsiPhoneExample)Object.FindObjectsOfType(typeof(GoogleMobileAdsiPhoneExample))[0];
		Assert.Null(typeof(GoogleMobileAdsiPhoneExample).GetField("_smallGameBanner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads));
		Assert.False(ads.smallGameBannerGO.GetComponent<UITexture>().enabled);
	}

	[Fact]
	public void Analytics_log_the_chosen_level_the_play_time_and_a_restart()
	{
		Start(Bought);
		string o = ToSpeech(2);
		// The menu logs the zero-based index 2, while the game logs level 3.
		Assert.Contains("Flurry event LevelSelectedToPlay {LevelToPlayInMenu=2}", o);
		Assert.Contains("Flurry event PlayingTime_Android (timed)", o);
		Assert.Contains("Flurry event LevelToPlayWithinGame {LevelToPlayInGame=3}", o);
		Run("click Skip", "wait 2");
		Assert.Contains("Flurry end timed event PlayingTime_Android", LoseAllLives());
		Run("wait 4");
		Assert.Contains("Flurry event RestartGameInLevel {RestartGame=3}", Run("click Restart"));
	}
}
