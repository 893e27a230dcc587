using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// GroundEnemyManager's lists and events, on engine objects: a LevelManager holding hand-made tiles with
/// markers, and plain BaseEnemy prefabs (bosses with their own classes) under the level's ground-set names.
/// </summary>
public class GroundTests : GameTest
{
	GroundEnemyManager gem;
	LevelManager lm;
	WaveManager wm;
	readonly List<string> log = new List<string>();
	readonly List<int> scores = new List<int>();

	GameObject Setup(int level, string bossName = null, Func<GameObject> bossPrefab = null)
	{
		new GameObject("Root").AddComponent<RootGameManager>();
		RootGameManager.instance.currentLevelNumber = level;

		if(bossName != null) EngineLoop.BuildPrefab("Prefabs/Enemies/" + bossName, bossPrefab);
		LoadLevelBase data = new LoadLevelBase();
		data.InitGroundStats("GroundWavesList", ok => Assert.True(ok));
		WaveGroundData g = data.groundData[level];
		HashSet<string> built = new HashSet<string> { bossName };
		foreach(BetterList<string> names in new[] { g.prefabTurretNames, g.prefabGroundNames, g.prefabWaterNames, g.prefabAlienPodNames, g.prefabBrainBugNames })
			for(int i = 0; i < names.size; i++)
				if(built.Add(names[i]))
					EngineLoop.BuildPrefab("Prefabs/Enemies/" + names[i], () => { GameObject e = new GameObject(); e.AddComponent<BaseEnemy>(); return e; });

		lm = new GameObject("Level").AddComponent<LevelManager>();
		GameObject go = new GameObject("Gameplay");
		go.SetActive(false);
		wm = go.AddComponent<WaveManager>();
		wm.enabled = false;
		gem = go.AddComponent<GroundEnemyManager>();
		gem.levelManager = lm;
		go.SetActive(true);

		gem.E_EvntSentEnemyDead += s => scores.Add(s);
		gem.E_EvntGroundManagerLoaded += () => log.Add("Loaded");
		gem.E_EvntGroundLevelBossDestroyed += () => log.Add("BossDestroyed");
		gem.E_EvntGroundCinematicsBoss += () => log.Add("Cinematics");
		gem.E_EvntEnableBossFightLevel8 += () => log.Add("Fight8");
		gem.E_EvntActivateScroll += () => log.Add("Scroll");
		gem.E_EvntDeactivateScroll += () => log.Add("Stop");
		gem.E_EvntFinalBossAppear += () => log.Add("FinalBoss");
		return go;
	}

	GameObject Tile(int section, Vector3 pos, params (_GroundObjectTargets type, int id, Vector3 local)[] markers)
	{
		GameObject tile = new GameObject("Tile" + section);
		tile.transform.position = pos;
		foreach(var m in markers)
		{
			ObjectMarker marker = new GameObject("Marker").AddComponent<ObjectMarker>();
			marker.thisTargetType = m.type;
			marker.objectTileID = m.id;
			marker.transform.parent = tile.transform;
			marker.transform.localPosition = m.local;
		}
		lm.ReturnLevelTilesList().Add(new Level { theGo = tile, sectionNumber = section });
		return tile;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).sqrMagnitude < 1e-4f, expected + " != " + actual);
	}

	void Run(float seconds)
	{
		for(int i = 0; i < (int)Math.Round(seconds * 30); i++)
		{
			EngineLoop.Step();
			TimerManager.UpdateTimers();
		}
	}

	[Fact]
	public void TargetsFollowTheirTilesAndEachKillScoresOnce()
	{
		Setup(0);
		Assert.Null(gem.ReturnEnemiesSortedAlive());
		Assert.Equal(0, gem.ReturnGroundTargetsList().size);
		Tile(1, Vector3.zero, (_GroundObjectTargets._Turret, 0, new Vector3(5, 0, 2)), (_GroundObjectTargets._enemy, 0, new Vector3(8, 0, -2)));
		GameObject tile2 = Tile(2, new Vector3(4000, -3000, -3000), (_GroundObjectTargets._Turret, 0, new Vector3(3, 0, 0)), (_GroundObjectTargets.None, 0, Vector3.zero));

		gem.InstantiateAllGroundTargets();
		BetterList<BaseEnemy> t = gem.ReturnGroundTargetsList();
		Assert.Equal(new[] { "Loaded" }, log);
		Assert.Equal(3, t.size);
		Assert.Equal(3, gem.ReturnPoolSize());
		Near(new Vector3(5, 0, 2), t[0].transform.position);
		Near(new Vector3(5, 0, 2), t[0].initialPosition);
		Near(Vector3.zero, t[2].initialPosition);

		EngineLoop.Step();
		Assert.Null(gem.ReturnEnemiesSortedAlive());
		t[0].ActivateEnemy();
		t[1].ActivateEnemy();
		EngineLoop.Step();
		Assert.Equal(2, gem.ReturnEnemiesSortedAlive().size);

		t[0].scoreEnemy = 150;
		t[0].EnemyDead();
		t[0].RemoveDeadEnemy();
		Assert.Equal(new[] { 150 }, scores);
		Assert.Equal(1, gem.ReturnEnemiesSortedAlive().size);

		lm.E_EvntLevelTileRemoved(1);
		Assert.False(t[1].GetEnemyAlive());
		Assert.Equal(new[] { 150 }, scores);
		EngineLoop.Step();
		Assert.Null(gem.ReturnEnemiesSortedAlive());

		tile2.transform.position = new Vector3(100, 0, 0);
		lm.E_EvntLevelTileSpawned(2);
		Near(new Vector3(103, 0, 0), t[2].transform.position);

		t[2].ActivateEnemy();
		gem.RestartAllGroundTargets();
		Assert.Null(gem.ReturnEnemiesSortedAlive());
		Assert.NotEqual(new Vector3(5, 0, 2), t[0].transform.position);
		EngineLoop.Step();
		Near(new Vector3(5, 0, 2), t[0].transform.position);
		Assert.False(t[2].GetEnemyAlive());

		BaseEnemy first = t[0];
		gem.DestroyAllGroundTargets();
		EngineLoop.Step();
		Assert.Equal(0, gem.ReturnGroundTargetsList().size);
		Assert.True(first == null);
		Assert.Equal(new[] { "Loaded" }, log);
	}

	[Fact]
	public void WormOfLevel4RisesThenFightsAndItsDeathEndsTheLevelOnce()
	{
		Setup(3, "SandWorm", () =>
		{
			GameObject w = new GameObject("SandWorm");
			w.AddComponent<Health>();
			w.AddComponent<PrimaryShoot>();
			w.AddComponent<EnemyWorm>().ShootingPoint = w.transform;
			return w;
		});
		Tile(1, Vector3.zero);
		Tile(2, new Vector3(4000, -3000, -3000), (_GroundObjectTargets._sandWorm, 2, new Vector3(10, 0, 0)));
		gem.InstantiateAllGroundTargets();
		EnemyWorm worm = gem.ReturnGroundTargetsList()[0] as EnemyWorm;
		Assert.True(worm.GetIsBoss());
		Assert.False(worm.GetEnemyAlive());

		gem.ActivateInitSequence();
		gem.SpawnGroundBoss();
		Near(new Vector3(10, -worm.riseHeight, 0), worm.transform.position);
		gem.ActivateBossSequence();
		Run(gem.bossIntroTime - 0.2f);
		Assert.Equal(new[] { "Loaded", "Stop" }, log);
		Near(new Vector3(10, worm.riseHeight, 0), worm.transform.position);
		Assert.Null(gem.ReturnEnemiesSortedAlive());
		Run(0.4f);
		Assert.Equal(new[] { "Loaded", "Stop", "Cinematics" }, log);

		gem.ActivateBossGround();
		EngineLoop.Step();
		Assert.Same(worm, gem.ReturnEnemiesSortedAlive()[0]);
		worm.EnemyDead();
		worm.RemoveDeadEnemy();
		Assert.Equal(new[] { "Loaded", "Stop", "Cinematics", "BossDestroyed" }, log);
		Assert.Equal(new[] { worm.scoreEnemy }, scores);
	}

	[Fact]
	public void BrainBossOfLevel8SignalsTheFightAfterItsEntrance()
	{
		Setup(7, "BrainBugBoss", () =>
		{
			GameObject b = new GameObject("BrainBugBoss");
			b.AddComponent<Health>();
			b.AddComponent<PrimaryShoot>();
			GameObject gun = new GameObject("Gun");
			gun.transform.parent = b.transform;
			EnemyBrainBugBoss boss = b.AddComponent<EnemyBrainBugBoss>();
			boss.secondaryShoot = gun.AddComponent<PrimaryShoot>();
			boss.ShootingPoint = boss.ShootingPoint2 = gun.transform;
			return b;
		});
		Tile(1, Vector3.zero, (_GroundObjectTargets._brainBugBoss, 1, new Vector3(12, 0, 1)));
		gem.InstantiateAllGroundTargets();
		BaseEnemy boss = gem.ReturnGroundTargetsList()[0];

		gem.SpawnGroundBrainBoss();
		gem.ActivateBrainBoss();
		Assert.Equal(new[] { "Loaded", "Stop", "Cinematics" }, log);
		Run(gem.bossIntroTime + 0.2f);
		Assert.Equal(new[] { "Loaded", "Stop", "Cinematics", "Fight8" }, log);
		Near(new Vector3(12, 0, 1), boss.transform.position);

		gem.ActivateBossFightFromGameplay();
		Assert.Equal("Scroll", log[log.Count - 1]);
		Assert.True(boss.GetEnemyAlive());
		boss.EnemyDead();
		Assert.Equal("BossDestroyed", log[log.Count - 1]);
	}

	[Fact]
	public void FinalBossOfLevel12ComesOnlyWhenItsWavesAreOverAndTheScrollStops()
	{
		Setup(11);
		Tile(1, Vector3.zero, (_GroundObjectTargets._bigTentacle, 9, new Vector3(15, 0, 0)), (_GroundObjectTargets._Turret, 0, new Vector3(4, 0, 0)));
		gem.InstantiateAllGroundTargets();
		BaseEnemy boss = gem.ReturnGroundTargetsList()[0];
		Assert.NotEqual(new Vector3(15, 0, 0), boss.transform.position);

		lm.E_EvntLevelFullyStopped();
		Assert.Equal(new[] { "Loaded" }, log);
		wm.E_EvntWaveLevelComplete();
		Assert.Equal(new[] { "Loaded", "Stop" }, log);
		lm.E_EvntLevelFullyStopped();
		Assert.Equal(new[] { "Loaded", "Stop", "FinalBoss" }, log);
		Near(new Vector3(15, 0, 0), boss.transform.position);
		Run(gem.bossIntroTime + 0.2f);
		Assert.Equal(new[] { "Loaded", "Stop", "FinalBoss", "Cinematics" }, log);

		// The turret is no boss: its death scores but ends nothing.
		BaseEnemy turret = gem.ReturnGroundTargetsList()[1];
		turret.ActivateEnemy();
		turret.EnemyDead();
		boss.ActivateEnemy();
		Assert.Equal(4, log.Count);
		boss.EnemyDead();
		boss.EnemyDead();
		Assert.Equal(new[] { "Loaded", "Stop", "FinalBoss", "Cinematics", "BossDestroyed" }, log);
		Assert.Equal(2, scores.Count);
	}
}
