using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>What every test starts from: a fresh data folder (GAME_DATA_DIR), a clean engine, no timers, seeded random
/// numbers. Start boots the host on it as a new process of the game would.</summary>
public abstract class GameTest
{
	protected string dir = NewDir();

	protected GameTest() { Reset(); }

	protected static string NewDir() { string d = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid()); Directory.CreateDirectory(d); return d; }

	void Reset()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		EngineLoop.Reset();
		TimerManager.DestroyAndCleanUp();
		UnityEngine.Random.seed = 7;
		QualitySettings.masterTextureLimit = 0;
		QualitySettings.antiAliasing = 0;
	}

	// a fresh start; restart = the next start on the same saved data, the store and the services keeping their state
	protected string Start(bool restart = false, bool online = true)
	{
		Reset();
		if (!restart) { GoogleIAB.answerPaidForTests = false; SocialServices.Reset(); }
		// a new process: the billing events forget the IAPManagers of earlier starts
		foreach (FieldInfo f in typeof(GoogleIABManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic)) f.SetValue(null, null);
		Online(online);
		return HostProgram.Boot();
	}

	// the full game bought as a player buys it: the store answers paid, the menu's buy button and OK (the game saves it);
	// ends on the level selection
	protected static string Buy()
	{
		GoogleIAB.answerPaidForTests = true;
		return Run("wait 1", "click TapToPlay", "wait 1", "click BuyFullGame", "click BuyOK", "wait 0.1");
	}

	// a finger put down where the ship should go (the ship flies 130 px above the finger)
	protected static string Steer(Vector3 to)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(to.x, R.thePlayer.GetPlayerPosition().y - 1, to.z));
		return Run("release", string.Format(CultureInfo.InvariantCulture, "touch {0} {1}", s.x, s.y - 130));
	}

	protected static void Online(bool on) { Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
	protected static string Run(params string[] commands) { return string.Concat(commands.Select(HostProgram.Run)); }
	protected static bool Can(string button) { return HostProgram.Buttons().Exists(b => b.name == button); }
	protected static RootGameManager R { get { return RootGameManager.instance; } }
	protected static List<BaseEnemy> Alive() { return Object.FindObjectsOfType(typeof(BaseEnemy)).Cast<BaseEnemy>().Where(e => e.GetEnemyAlive()).ToList(); }
}
