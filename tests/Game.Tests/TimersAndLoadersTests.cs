/*
 * Checks the game's timer scheduling and its JSON loaders, the loaders against the files copied
 * under Resources/GameConfigFiles beside the test binaries. Timer tests advance TimerManager only
 * through UpdateTimers, called via Tick, so time passes as a counted number of updates and not as
 * engine frames. The fields a, b and chain count callback firings, and xUnit gives each test a new
 * instance, so they start at zero. Loader tests read each file through the game classes, then
 * compare the result field by field with a raw JsonDocument parse of the same file, turning
 * BetterList contents into ordinary lists with L.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// TimerManager/TimerClass on ticked time, and the loaders and speech reader against the shipped data files.
public class TimersAndLoadersTests : GameTest
{
	int a, b, chain;
	void CountA() { a++; }
	void CountB() { b++; }
	/// <summary>
	/// Chain reschedules itself with no delay until the counter reaches 3, so it fires three times
	/// in all, each time on a separate update.
	/// </summary>
	void Chain() { if (++chain < 3) TimerManager.StartTimer(0f, Chain); }

	static void Tick(float seconds)
	{
		// Thirty updates per simulated second, rounded: Tick(0.9f) runs 27 updates and Tick(0.2f)
		// runs 6.
		for (int i = 0, n = (int)Math.Round(seconds * 30); i < n; i++) TimerManager.UpdateTimers();
	}

	/// <summary>
	/// Copies only the first size slots of the backing buffer, and a null buffer gives an empty
	/// list.
	/// </summary>
	static List<T> L<T>(BetterList<T> list) { return (list.buffer ?? new T[0]).Take(list.size).ToList(); }

	static JsonElement Json(string name)
	{
		return JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameConfigFiles", name + ".json"))).RootElement;
	}

	[Fact]
	public void TimerFiresOnceAfterItsTickedTimeAndNeverUnticked()
	{
		object got = null;
		TimerManager.StartTimer(1f, CountA);
		// The two extra arguments reach the callback through dataCallback, and index 1 holds the
		// second one, "payload".
		TimerManager.StartTimer(0.5f, d => got = d.dataCallback[1], 3, "payload");
		TimerManager.StartTimer(0f, CountB);
		// Even the zero-delay timer has not fired here, because no update has run.
		EngineLoop.Run(2f); // frames pass, but only UpdateTimers ticks timers
		Assert.Equal((0, 0, null), (a, b, got));
		// After 27 updates (0.9 s) the 0.5 s and 0 s timers have fired, but the 1 s timer has not.
		Tick(0.9f);
		Assert.Equal((0, 1, "payload"), (a, b, got));
		// Six more updates make 33 (1.1 s), which passes the 1 s mark.
		Tick(0.2f);
		Assert.Equal(1, a);
		// A further 3 s shows that each timer fired only once.
		Tick(3f);
		Assert.Equal((1, 1), (a, b));

		// WaveManager's own countdowns: paused or stopped, they never complete
		var timer = new TimerClass();
		timer.E_EvntTimerCompleted += CountB;
		timer.StartTimerParameters(0.5f, true, new object[0]);
		timer.PauseTimer(true);
		// Sixty updates while paused must not complete the timer, so b is still 1 from the earlier
		// zero-delay timer.
		for (int i = 0; i < 60; i++) timer.UpdateTimer();
		timer.PauseTimer(false);
		Assert.Equal(1, b);
		// Once unpaused, these updates complete it and b becomes 2. After the restart and
		// StopTimer, the next 60 updates leave it at 2.
		for (int i = 0; i < 60; i++) timer.UpdateTimer();
		timer.StartTimerParameters(0.5f, true, new object[0]);
		timer.StopTimer();
		for (int i = 0; i < 60; i++) timer.UpdateTimer();
		Assert.Equal(2, b);
	}

	[Fact]
	public void StopTimerCancelsEveryPendingTimerOfThatDelegate()
	{
		TimerManager.StartTimer(0.1f, CountA);
		TimerManager.StartTimer(0.5f, CountA);
		TimerManager.StartTimer(0.2f, CountB);
		// The test expects CountB to fire after this call, so re-initialising keeps timers that
		// were already pending.
		TimerManager.InitTimerManager(200); // as each level does, after timers were started
		// Both CountA timers, due at 0.1 s and 0.5 s, are removed by this one call.
		TimerManager.StopTimer(CountA);
		Tick(1f);
		Assert.Equal((0, 1), (a, b));

		TimerManager.StartTimer(0.1f, CountA);
		TimerManager.StartTimer(0.1f, CountB);
		TimerManager.StopAllTimers();
		TimerManager.StartTimer(0.1f, CountB);
		// StopAllTimers dropped the first pair of timers, and the clean-up also drops the CountB
		// timer started after it, so the counts stay (0, 1).
		TimerManager.DestroyAndCleanUp();
		Tick(1f);
		Assert.Equal((0, 1), (a, b));
		TimerManager.StartTimer(0.1f, CountA); // works again after a clean-up
		Tick(1f);
		Assert.Equal(1, a);

		// the timers of an object destroyed meanwhile are dropped
		var owner = new GameObject("Owner").AddComponent<Owner>();
		TimerManager.StartTimer(0.5f, owner.Fire);
		UnityEngine.Object.Destroy(owner.gameObject);
		// Destroy takes effect at the end of a frame, so one engine step is needed before ticking
		// for the owner to count as gone.
		EngineLoop.Step();
		Tick(1f);
		Assert.Equal(0, owner.fired);
	}

	class Owner : MonoBehaviour { public int fired; public void Fire() { fired++; } }

	[Fact]
	public void CallbacksMayStartAndStopTimersWhileTimersFire()
	{
		TimerManager.StartTimer(0f, Chain); // re-schedules itself at 0 s: once a tick, not again in the same pass
		// The stopper and the CountB timer fall due in the same update, and the stopper comes
		// first, so CountB never runs.
		TimerManager.StartTimer(0.1f, () => TimerManager.StopTimer(CountB));
		TimerManager.StartTimer(0.1f, CountB); // due in the same pass, after its stopper
		// At 0.2 s this clears every timer, including the CountB below it, then schedules CountA,
		// which fires on a later update. That leaves a at 1 and b at 0.
		TimerManager.StartTimer(0.2f, () => { TimerManager.DestroyAndCleanUp(); TimerManager.StartTimer(0f, CountA); });
		TimerManager.StartTimer(0.2f, CountB);
		TimerManager.UpdateTimers();
		Assert.Equal(1, chain);
		Tick(1f);
		Assert.Equal((3, 0, 1), (chain, b, a));
	}

	[Fact]
	public void LevelBulletAndGroundLoadersAnswerWithTheirFiles()
	{
		bool? ok = null;
		var levels = new LoadLevelBase();
		// A missing file reports false. Loading LevelsList twice must still give 12 levels, so a
		// reload replaces the earlier data and does not append to it.
		levels.InitStats("NoSuchFile", r => ok = r);
		Assert.False(ok);
		levels.InitStats("LevelsList", r => ok = r);
		levels.InitStats("LevelsList", r => ok = r);
		Assert.True(ok);
		JsonElement file = Json("LevelsList");
		Assert.Equal(12, levels.levelData.size);
		for (int i = 0; i < 12; i++)
		{
			LevelData level = levels.levelData[i];
			// Only levels 3, 7 and 11 have a grounded boss.
			Assert.Equal(i == 3 || i == 7 || i == 11, level.bossIsGroundedBased);
			Assert.Equal(file[i].GetProperty("tileNumberToBeSpawnned").GetInt32(), level.tileNumberToBeSpawnned);
			// LevelManager's rules: sections 1..n over the start then the normal tiles, links inside 1..n,
			// and every normal tile can be followed by another normal tile
			List<TileSectionData> tiles = L(level.tileStartLevel).Concat(L(level.tileNormalLevel)).ToList();
			List<JsonElement> fileTiles = file[i].GetProperty("tileStartLevel").EnumerateArray().Concat(file[i].GetProperty("tileNormalLevel").EnumerateArray()).ToList();
			Assert.True(level.tileNormalLevel.size >= 2 && level.tileStartLevel.size >= 1);
			Assert.InRange(level.tileNumberToBeSpawnned, 0, tiles.Count);
			for (int t = 0; t < tiles.Count; t++)
			{
				Assert.Equal(t + 1, tiles[t].sectionNumber);
				Assert.Equal(fileTiles[t].GetProperty("prefabTileSectionName").GetString(), tiles[t].prefabTileSectionName);
				// nextSection may be 0, while notAllowedSection entries must lie in 1..n.
				Assert.InRange(tiles[t].nextSection, 0, tiles.Count);
				Assert.All(tiles[t].notAllowedSection, n => Assert.InRange(n, 1, tiles.Count));
				// Each normal tile needs at least one other normal tile that its notAllowedSection
				// does not exclude.
				if (t >= level.tileStartLevel.size)
					Assert.Contains(L(level.tileNormalLevel), n => n != tiles[t] && !tiles[t].notAllowedSection.Contains(n.sectionNumber));
			}
		}

		var bullets = new LoadBulletsBase();
		bullets.InitBulletsDefinition("NoSuchFile", r => ok = r);
		Assert.False(ok);
		bullets.InitBulletsDefinition("BulletsList", r => ok = r);
		bullets.InitBulletsDefinition("BulletsList", r => ok = r);
		Assert.True(ok);
		file = Json("BulletsList");
		List<BulletDefinition> defs = L(bullets.bulletDefinitionsList);
		Assert.Equal(file.GetArrayLength(), defs.Count);
		for (int i = 0; i < defs.Count; i++)
		{
			Assert.Equal(file[i].GetProperty("prefabName").GetString(), defs[i].prefabName);
			Assert.Equal(file[i].GetProperty("bulletType").GetString(), defs[i].bulletType.ToString());
			Assert.Equal(file[i].GetProperty("damage").GetInt32(), defs[i].damage);
		}
		// the player's weapons and every type an enemy fires (_missileEnemy never is), once each
		string fired = "_machineGun _3wayPlayer _3wayPlayer1 _missileBullet _enemyBullet _3wayBullet _3wayBulletTurret _3wayBulletTurretSpray _3wayBulletSpray _circleBullet _slideBullet _showerBulletHell _enemyBossBullet _3wayBulletBoss _enemyGroundBullet _acidEnemy _acidEnemy2 _bombWorm _greenShip _bombBrainBug _3wayManta _enemySemiBossBullet";
		// Both lists are sorted before comparing, so order is ignored but duplicates still count:
		// each type must appear exactly once.
		Assert.Equal(fired.Split(' ').OrderBy(s => s), defs.Select(d => d.bulletType.ToString()).OrderBy(s => s));

		levels.InitGroundStats("NoSuchFile", r => ok = r);
		Assert.False(ok);
		levels.InitGroundStats("GroundWavesList", r => ok = r);
		levels.InitGroundStats("GroundWavesList", r => ok = r);
		Assert.True(ok);
		file = Json("GroundWavesList");
		Assert.Equal(12, levels.groundData.size);
		for (int i = 0; i < 12; i++)
			foreach (JsonProperty p in file[i].EnumerateObject())
				Assert.Equal(p.Value.EnumerateArray().Select(e => e.GetString()), L((BetterList<string>)typeof(WaveGroundData).GetField(p.Name).GetValue(levels.groundData[i])));
		// the ground bosses, where the boss tiles' markers pick them
		Assert.Equal("SandWorm", levels.groundData[3].prefabGroundNames[2]);
		Assert.Equal("BrainBugBoss", levels.groundData[7].prefabBrainBugNames[1]);
		Assert.Equal("BigTentacle", levels.groundData[11].prefabWaterNames[2]);
	}

	[Fact]
	public void WaveListsLoadForEveryLevelAndDifficulty()
	{
		// Wave 0's PathWaypoints must consist of these two objects, so they are created before any
		// wave list loads.
		WaypointsManager[] paths = { new GameObject("BossPath1").AddComponent<WaypointsManager>(), new GameObject("BossPath2").AddComponent<WaypointsManager>() };
		bool? ok = null;
		var waves = new LoadWavesBase();
		waves.InitWaveStats("", r => ok = r); // what WaveManager asks for with no difficulty set
		Assert.False(ok);
		for (int level = 0; level < 12; level++)
		{
			var totals = new List<int>();
			foreach (string difficulty in new[] { "easy", "normal", "hard" })
			{
				string name = "WaveListLevel" + (level + 1) + "_" + difficulty;
				waves.InitWaveStats(name, r => ok = r);
				Assert.True(ok);
				JsonElement file = Json(name);
				List<WaveData> list = L(waves.waveDataList);
				Assert.Equal(file.GetArrayLength(), list.Count);
				var pool = new Dictionary<string, int>();
				for (int w = 0; w < list.Count; w++)
				{
					WaveData wave = list[w];
					Assert.Equal(wave.prefabEnemiesNames.size, wave.listOfEnemiesPerPrefab.size);
					Assert.Equal(wave.prefabEnemiesNames.size, wave.enemyIDs.size);
					for (int e = 0; e < wave.prefabEnemiesNames.size; e++)
					{
						Assert.Equal(file[w].GetProperty("prefabEnemiesNames")[e].GetString(), wave.prefabEnemiesNames[e]);
						Assert.Equal(file[w].GetProperty("listOfEnemiesPerPrefab")[e].GetInt32(), wave.listOfEnemiesPerPrefab[e]);
						// WaveManager's pool: the largest count per prefab, two more when first met after wave 0
						int count = wave.listOfEnemiesPerPrefab[e], has;
						// For example, wave 0 with A:4 gives A=4; wave 2 meeting B:3 for the first
						// time gives B=5; a later A:6 raises A to 6.
						pool[wave.prefabEnemiesNames[e]] = pool.TryGetValue(wave.prefabEnemiesNames[e], out has) ? Math.Max(has, count) : count + (w > 0 ? 2 : 0);
					}
					if (w > 0)
						Assert.Null(wave.PathWaypoints);
					// The last wave of a list is never an event wave.
					Assert.False(wave.IsEventWave && w == list.Count - 1);
				}
				// Levels 3, 7 and 11 open with a wave that has no enemies.
				bool groundBoss = level % 4 == 3;
				Assert.Equal(groundBoss, list[0].prefabEnemiesNames.size == 0);
				if (!groundBoss)
				{
					// Wave 0 needs at least one waypoint manager for each of its enemies.
					Assert.True(list[0].PathWaypoints.size >= L(list[0].listOfEnemiesPerPrefab).Sum());
					Assert.All(L(list[0].PathWaypoints), p => Assert.Contains(p, paths));
				}
				Assert.True(pool.Values.Sum() >= 10);
				Assert.Contains(list, w => w.waveWithBonus);
				Assert.Equal(level > 0, list.Any(w => w.EnemyIsABoss));
				// Event waves occur on the ground-boss levels and on level 5, and on no other
				// level.
				Assert.Equal(groundBoss || level == 5, list.Any(w => w.IsEventWave));
				totals.Add(list.Sum(w => L(w.listOfEnemiesPerPrefab).Sum()));
			}
			// Total enemies must rise strictly from easy to normal to hard.
			Assert.True(totals[0] < totals[1] && totals[1] < totals[2]);
		}
	}

	[Fact]
	public void SpeechReaderGivesEachLevelsLinesWithTheirPilotFlags()
	{
		SpeechDialogs speech = new LevelSpeechDialogs().gameDialogs;
		speech.ReadDialogFromFile("NoSuchFile");
		// A missing file leaves the dialog list empty.
		Assert.Equal(0, speech.dialogData.size);
		foreach (string name in new[] { "CinematicsSpeech", "LevelSpeech" })
		{
			// Clearing before each read lets both files give exactly 12 entries.
			speech.ClearDialogs();
			speech.ReadDialogFromFile(name);
			JsonElement file = Json(name);
			Assert.Equal(12, speech.dialogData.size);
			for (int level = 0; level < 12; level++)
			{
				// LevelSpeech: intro, before and after the boss; cinematics on levels 3 (two parts), 7 and 11
				int sections = name == "LevelSpeech" ? 3 : level == 3 ? 2 : level % 4 == 3 ? 1 : 0;
				Assert.Equal(sections, speech.dialogData[level].dialogLevel.size);
				for (int s = 0; s < sections; s++)
				{
					JsonElement lines = file[level].GetProperty("dialogLevel")[s];
					Assert.True(speech.dialogData[level].dialogSpeed > 0);
					Assert.Equal(lines.GetArrayLength(), speech.GetTotalDialogsNumberForLevelAndSection(level, s));
					for (int i = 0; i < lines.GetArrayLength(); i++)
					{
						Assert.Equal(lines[i].GetProperty("isPilot").GetBoolean(), speech.IsDialogPilotForNumberForLevelAndSection(level, s, i));
						Assert.Equal(lines[i].GetProperty("dialogLine2").GetString(), speech.dialogData[level].dialogLevel[s].dialogLines[i].dialogLine2);
					}
				}
			}
		}
		Assert.False(speech.IsDialogPilotForNumberForLevelAndSection(0, 0, 0));
		Assert.True(speech.IsDialogPilotForNumberForLevelAndSection(0, 0, 1));
		Assert.Equal("PILOT", speech.dialogData[0].dialogLevel[0].dialogLines[1].dialogLine1);
	}
}
