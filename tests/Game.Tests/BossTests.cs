using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

static class BetterListItems
{
	public static T[] L<T>(this BetterList<T> l) { return l == null ? new T[0] : l.buffer.Take(l.size).ToArray(); }
}

/// <summary>Scrolling tiles, ground enemies and bosses, played through the host's game scene.</summary>
public class BossTests : GameTest
{
	// a bought game started on the given level index from the menu's level list
	void Start(int level)
	{
		Start();
		Buy();
		R.dataSaved.levelUnlocked = level;
		Run("click Level" + (level + 1));
	}

	static T Find<T>() where T : Object { return (T)Object.FindObjectsOfType(typeof(T))[0]; }
	static bool Shows(string text) { return Run("show").Contains(text); }
	// runs half seconds until the condition holds (at most the given game time); false if it never did
	static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds; t += 0.5f) { if (done()) return true; Run("wait 0.5"); }
		return done();
	}
	static IEnumerable<BaseEnemy> Alive(BetterList<BaseEnemy> l) { return l.L().Where(e => e.GetEnemyAlive()); }
	static BaseEnemy FlyingBoss() { return Alive(Find<WaveManager>().ReturnEnemiesPool()).FirstOrDefault(e => e.GetIsBoss()); }
	static T GroundBoss<T>() where T : BaseEnemy { return Find<GroundEnemyManager>().ReturnGroundTargetsList().L().OfType<T>().SingleOrDefault(e => e.GetIsBoss()); }
	static string Score() { GameUI ui = Find<GameUI>(); return string.Concat(new[] { ui.score7, ui.score6, ui.score5, ui.score4, ui.score3, ui.score2, ui.score1 }.Select(s => s.spriteName)); }

	[Fact]
	public void Tiles_chain_start_pair_then_middle_tiles_and_level_6_event_tile_stops_turns_once_and_scrolls_on()
	{
		Start(5);
		Assert.True(Until(() => Object.FindObjectsOfType(typeof(LevelManager)).Length > 0, 10));
		LevelManager lm = Find<LevelManager>();
		var spawned = new List<int>();
		lm.E_EvntLevelTileSpawned += s => spawned.Add(s);
		// the tiles scroll levelScrollSpeed units a second
		Assert.True(Until(() => lm.ReturnLevelTilesList().L().Any(t => t.isActive), 30));
		Transform tile = lm.ReturnLevelTilesList().L().First(t => t.isActive).theGo.transform;
		float x = tile.position.x;
		Run("wait 1");
		Assert.Equal(lm.levelScrollSpeed, x - tile.position.x, 1);
		Assert.True(Until(() => spawned.Contains(6), 100));
		// start tiles follow nextSection (1 <-> 2), then the middle ones, never one twice in a row nor the event tile
		int firstMiddle = spawned.FindIndex(s => s > 2);
		// (tile 2 came at once, when the level started with tile 1 on screen)
		Assert.True(firstMiddle >= 1);
		Assert.Equal(Enumerable.Range(0, firstMiddle).Select(i => i % 2 == 0 ? 1 : 2), spawned.Take(firstMiddle));
		Assert.Equal(3, spawned[firstMiddle]);
		for (int i = firstMiddle + 1; i < spawned.Count; i++) Assert.NotEqual(spawned[i - 1], spawned[i]);
		Assert.Equal(spawned.Count - 1, spawned.IndexOf(6));

		// the event tile stops near the screen, turns a full circle, then the scroll goes on with a middle tile
		Transform rot = lm.ReturnLevelTilesList().L().Single(t => t.sectionNumber == 6).theGo.transform;
		Assert.True(Until(() => lm.levelScrollSpeed == 0, 30));
		Assert.InRange(rot.position.x, 15f, 25f);
		Assert.True(Until(() => Mathf.Abs(rot.rotation.y) > 0.99f, 30));
		int count = spawned.Count;
		Assert.True(Until(() => spawned.Count > count, 40));
		Assert.True(Mathf.Abs(rot.rotation.w) > 0.99f);
		Assert.InRange(spawned.Last(), 3, 5);
		Assert.True(lm.levelScrollSpeed > 1);
		// tiles out of play wait off screen
		Assert.All(lm.ReturnLevelTilesList().L().Where(t => !t.isActive), t => Assert.Equal(new Vector3(4000, -3000, -3000), t.theGo.transform.position));
	}

	[Fact]
	public void Ground_enemies_sit_on_their_markers_wake_on_screen_keep_still_in_dialogs_and_score_when_killed()
	{
		Start(0);
		Assert.True(Until(() => Shows("SpeechText:"), 30));
		GroundEnemyManager gem = Find<GroundEnemyManager>();
		Camera cam = Camera.main;
		var scores = new List<int>();
		gem.E_EvntSentEnemyDead += s => scores.Add(s);
		BaseEnemy[] all = gem.ReturnGroundTargetsList().L();
		Func<BaseEnemy, float> screenY = e => cam.WorldToViewportPoint(e.transform.position).y;
		Func<BaseEnemy[]> placed = () => all.Where(e => Find<LevelManager>().ReturnLevelTilesList().L().Any(t => t.isActive && e.transform.parent.parent == t.theGo.transform)).ToArray();

		// one killed while the opening speech runs: its score reaches the HUD's digits
		BaseEnemy victim = placed().First(e => e.GetEnemyAlive());
		victim.GetComponent<Health>().RemoveHealth(1000);
		Run("wait 0.5");
		Assert.Equal(new[] { victim.scoreEnemy }, scores);
		Assert.Equal("0000100", Score());
		Assert.DoesNotContain(victim, gem.ReturnEnemiesSortedAlive().L());

		// while the speech runs, the enemies of the tiles in play stay on their markers, alive once under the screen's top
		EnemyGround walker = null;
		for (int i = 0; i < 60 && RootGameManager.instance.gameinDialogs; i++, Run("wait 0.5"))
			foreach (BaseEnemy e in placed().Where(e => e != victim))
			{
				Assert.True(e.transform.localPosition == Vector3.zero); // (Unity's ==: equal within float rounding)
				if (Mathf.Abs(screenY(e) - 0.96f) > 0.05f) Assert.Equal(screenY(e) < 0.96f, e.GetEnemyAlive());
				if (e is EnemyGround g && e.GetEnemyAlive() && screenY(e) > 0.2f) walker = g;
			}
		// after it the last walker seen on screen walks its path
		Assert.False(RootGameManager.instance.gameinDialogs);
		Run("wait 1");
		Assert.NotEqual(Vector3.zero, walker.transform.localPosition);
		Assert.Single(scores);
		// and walkers fire from their paths
		int shots = 0;
		foreach (EnemyGround g in all.OfType<EnemyGround>()) g.primaryShoot.E_EvntPrimaryShootFired += () => shots++;
		Assert.True(Until(() => shots > 0, 45));
	}

	[Fact]
	public void Flying_boss_comes_when_a_tap_skips_the_prior_boss_speech_and_its_death_brings_the_final_speech()
	{
		Start(0);
		Assert.True(Until(() => Shows("SpeechText: Something big is coming in fast behind the swarm!"), 90));
		Assert.Null(FlyingBoss());
		Assert.Contains("- SpeechText", Run("click Skip"));
		Assert.True(Until(() => FlyingBoss() != null, 0.5f));
		Assert.Contains("HUD: score", Run("show"));
		EnemyDragonFly boss = (EnemyDragonFly)FlyingBoss();

		// on its first stop the mega bomb tears its wings off; then its body gives up
		Assert.True(Until(() => boss.transform.position.x < 4, 10));
		Assert.True(Find<LevelManager>().levelScrollSpeed < 1);
		Run("click MegaBombButton", "wait 4");
		Assert.Equal(0, boss.healthPartWings1.GetHealth() + boss.healthPartWings2.GetHealth());
		boss.healthBody.RemoveHealth(1000);
		Assert.True(boss.explosionAnimation.gameObject.activeSelf);
		Assert.True(Until(() => Shows("SpeechText: Target down. The city sky is clear."), 5));
		Assert.True(boss.GetWasKilled());
		Assert.False(boss.explosionAnimation.gameObject.activeSelf);
	}

	[Fact]
	public void A_flying_boss_left_alone_flies_and_fires_on_past_its_path_and_falls_only_to_the_ship_s_guns()
	{
		Start(0);
		Assert.True(Until(() => Shows("SpeechText: Something big is coming in fast behind the swarm!"), 90));
		Run("click Skip", "wait 1");
		EnemyDragonFly boss = (EnemyDragonFly)FlyingBoss();
		int shots = 0;
		boss.primaryShoot.E_EvntPrimaryShootFired += () => shots++;

		// its path takes some 40 s; after it the boss flies on, on screen and firing, and the level waits for it
		Assert.DoesNotContain("Target down", Run("wait 45"));
		shots = 0;
		Run("wait 8");
		Assert.True(boss.GetEnemyAlive());
		Assert.InRange(Camera.main.WorldToViewportPoint(boss.transform.position).y, 0.1f, 0.9f);
		Assert.True(shots > 0);

		// the ship under one wing, then the other, then the body, until it falls; then the pilot's line
		for (int i = 0; i < 240 && boss.GetEnemyAlive(); i++)
		{
			GameObject aim = boss.healthPartWings1.GetHealth() > 0 ? boss.hitpointsWing1[0] : boss.healthPartWings2.GetHealth() > 0 ? boss.hitpointsWing2[0] : boss.hitpointsBody[0];
			Steer(new Vector3(R.thePlayer.GetPlayerPosition().x, 0, aim.transform.position.z));
			Run("wait 0.25");
		}
		Assert.True(Until(() => Shows("SpeechText: Target down. The city sky is clear."), 5));
		Assert.True(boss.GetWasKilled());
	}

	[Fact]
	public void A_semi_boss_holds_back_the_next_wave_until_it_dies()
	{
		Start(3);
		BaseEnemy semi = null;
		Assert.True(Until(() => Object.FindObjectsOfType(typeof(WaveManager)).Length > 0 && (semi = FlyingBoss()) != null, 60));
		WaveManager wm = Find<WaveManager>();
		Run("wait 1");
		BaseEnemy[] before = Alive(wm.ReturnEnemiesPool()).ToArray();
		Run("wait 8");
		Assert.True(semi.GetEnemyAlive());
		Assert.Empty(Alive(wm.ReturnEnemiesPool()).Except(before));

		// it leaves 1.5 s after its body is destroyed; the next wave comes at once
		((EnemyDragonFly)semi).healthBody.RemoveHealth(1000);
		Run("wait 1.4");
		Assert.Empty(Alive(wm.ReturnEnemiesPool()).Except(before));
		Run("wait 0.3");
		Assert.NotEmpty(Alive(wm.ReturnEnemiesPool()).Except(before));
	}

	[Fact]
	public void Level_4_worm_rises_on_the_stopped_boss_tile_after_unskippable_speeches_and_its_death_ends_the_level()
	{
		Start(3);
		Assert.True(Until(() => Shows("SpeechText: The ground is shaking under the landing site!"), 120));
		LevelManager lm = Find<LevelManager>();
		EnemyWorm worm = GroundBoss<EnemyWorm>();
		Assert.True(SoundManager.instance.IsAudioPlaying(SoundsGame.instance.gameMusic1));
		// the prior-boss speech and the cinematic go on whatever the taps; the boss music fades in
		Assert.DoesNotContain("- SpeechText", Run("wait 0.5", "click Skip", "wait 1.5"));
		Assert.True(RootGameManager.instance.gameinDialogs);
		Assert.False(SoundManager.instance.IsAudioPlaying(SoundsGame.instance.gameMusic1));
		Assert.True(SoundManager.instance.IsAudioPlaying(SoundsGame.instance.gameMusicBoss));
		Assert.True(Until(() => Shows("SpeechText: This is Alpha Leader! We are pinned down under the dunes!"), 20));
		Run("click Skip");
		Assert.True(Until(() => Shows("SpeechText: A giant worm! It swallowed two of our ships!"), 10));
		Assert.Equal(0f, lm.levelScrollSpeed);
		Assert.StartsWith("W1_Boss", LevelManager.GetActualTile().name);
		Assert.False(worm.GetEnemyAlive());
		// the bomb pool holds the worm's bombs alone
		var bombs = (BetterList<BulletObject>)typeof(BulletRootManager).GetField("bombsBulletList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<BulletRootManager>());
		Assert.NotEmpty(bombs.L());
		Assert.All(bombs.L(), b => Assert.Equal(_BulletTypes._bombWorm, b.BulletType));

		// the worm rises from under the ground, then the second part of the cinematic, then the fight
		Assert.True(Until(() => worm.transform.position.y > 2.9f, 20));
		Assert.True(Until(() => Shows("SpeechText: It is coming up right under you!"), 5));
		Assert.False(worm.GetEnemyAlive());
		Assert.True(Until(() => worm.GetEnemyAlive(), 15));
		Assert.Contains("HUD: score", Run("show"));
		Run("click MegaBombButton");
		Assert.True(Until(() => Shows("SpeechText: The creature is dead. The desert is quiet again."), 90));
		Assert.True(worm.GetWasKilled());

		// the final speech may be skipped
		Assert.Contains("- SpeechText", Run("click Skip"));
		Assert.Equal(4, RootGameManager.instance.currentLevelNumber);
	}

	[Fact]
	public void Level_8_brain_boss_rises_when_the_prior_speech_is_skipped_and_fights_after_its_own_speech()
	{
		Start(7);
		Assert.True(Until(() => Shows("SpeechText: The hive is waking up! Something enormous is under the temple!"), 120));
		EnemyBrainBugBoss brain = GroundBoss<EnemyBrainBugBoss>();
		Assert.True(brain.transform.position.y < 0);
		Run("click Skip");
		Assert.True(Until(() => Shows("SpeechTitle: HIVE BRAIN"), 1));
		Assert.True(Until(() => Find<LevelManager>().levelScrollSpeed == 0, 2));
		// its speech can't be skipped
		Assert.DoesNotContain("- SpeechText", Run("click Skip"));
		Assert.True(RootGameManager.instance.gameinDialogs);
		Assert.False(brain.GetEnemyAlive());

		Assert.True(Until(() => brain.GetEnemyAlive(), 15));
		Assert.True(brain.transform.position.y >= 0);
		Assert.Contains("HUD: score", Run("show"));
		Run("wait 2");
		Assert.True(Find<LevelManager>().levelScrollSpeed > 0);
		Run("click MegaBombButton");
		Assert.True(Until(() => Shows("SpeechText: The hive brain is dead."), 90));
	}

	[Fact]
	public void Level_12_tentacles_show_when_the_waves_end_and_a_tap_skips_their_speech_into_the_fight()
	{
		Start(11);
		EnemyFinalTentacles big = null;
		Assert.True(Until(() => Object.FindObjectsOfType(typeof(GroundEnemyManager)).Length > 0 && (big = GroundBoss<EnemyFinalTentacles>()) != null, 20));
		Vector3 hidden = big.transform.position;
		// a tap while no dialog shows skips nothing
		Assert.True(Until(() => Shows("HUD: score"), 30));
		Assert.Contains("no active button Skip", Run("click Skip"));
		Assert.True(Until(() => big.transform.position != hidden, 120));
		Assert.Equal(0f, Find<LevelManager>().levelScrollSpeed);
		// the small tentacles of the stopped boss tile are awake on screen
		EnemyFinalTentacles[] small = Find<GroundEnemyManager>().ReturnGroundTargetsList().L().OfType<EnemyFinalTentacles>().Where(e => !e.GetIsBoss()).ToArray();
		Assert.All(small, e => Assert.InRange(Camera.main.WorldToViewportPoint(e.transform.position).y, 0.1f, 0.9f));
		Assert.All(small, e => Assert.True(e.GetEnemyAlive()));
		Assert.True(Until(() => Shows("SpeechTitle: ICE KRAKEN"), 10));
		Assert.False(big.GetEnemyAlive());

		Assert.Contains("- SpeechText", Run("click Skip"));
		Assert.True(Until(() => big.GetEnemyAlive(), 2));
		Run("click MegaBombButton");
		Assert.True(Until(() => Shows("SpeechText: It is over. The invaders are gone."), 30));
		Assert.All(small, e => Assert.True(e.GetWasKilled()));
	}

	[Fact]
	public void A_restart_in_the_level_12_fight_hides_the_tentacles_until_the_waves_are_over_again()
	{
		Start(11);
		EnemyFinalTentacles big = null;
		Assert.True(Until(() => Object.FindObjectsOfType(typeof(GroundEnemyManager)).Length > 0 && (big = GroundBoss<EnemyFinalTentacles>()) != null, 20));
		Vector3 hidden = big.transform.position;
		Assert.True(Until(() => big.GetEnemyAlive(), 150));
		// at full weapon power the ship's missiles home on the tentacles' heads
		ItemBonus item = GameObject.Find("Bonus0").GetComponent<ItemBonus>();
		MethodInfo pickUp = typeof(PlayerManager).GetMethod("PickUpItem", BindingFlags.NonPublic | BindingFlags.Instance);
		for (int i = 0; i < 4; i++)
		{
			item.SpawnItemOnPositionWithType(Vector3.zero, BonusType.increaseWeapon, 10f);
			pickUp.Invoke(RootGameManager.instance.thePlayer, new object[] { item });
		}
		var missiles = (BetterList<BulletObject>)typeof(BulletRootManager).GetField("missileObjList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<BulletRootManager>());
		FieldInfo target = typeof(BulletObject).GetField("closestChildEnemyTrackedByMissile", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.True(Until(() => missiles.L().Any(m => target.GetValue(m) is EnemyFinalTentaclesGroupped), 5));

		// the player's last life goes: game over, restart
		PlayerManager player = RootGameManager.instance.thePlayer;
		player.lives = 1;
		player.GetComponent<Health>().RemoveHealth(10000);
		Assert.True(Until(() => HostProgram.Buttons().Exists(b => b.name == "Restart"), 10));
		Run("click Restart");
		Assert.False(big.GetEnemyAlive());
		Assert.Equal(hidden, big.transform.position);
		Assert.True(Until(() => big.transform.position != hidden, 150));
		Assert.True(Until(() => Shows("SpeechTitle: ICE KRAKEN"), 10));
		Assert.False(big.GetEnemyAlive());
	}

	[Fact]
	public void A_restart_in_the_level_4_fight_scrolls_the_level_again_where_a_bomb_holds_the_waves()
	{
		Start(3);
		Assert.True(Until(() => Shows("SpeechText: This is Alpha Leader!"), 140));
		Run("click Skip");
		EnemyWorm worm = GroundBoss<EnemyWorm>();
		Assert.True(Until(() => worm.GetEnemyAlive(), 40));

		PlayerManager player = RootGameManager.instance.thePlayer;
		player.lives = 1;
		player.GetComponent<Health>().RemoveHealth(10000);
		Assert.True(Until(() => HostProgram.Buttons().Exists(b => b.name == "Restart"), 10));
		Run("click Restart", "wait 8");
		WaveManager wm = Find<WaveManager>();
		Assert.False(wm.stopWaves);
		Run("click MegaBombButton");
		Assert.True(wm.stopWaves);
	}
}
