/*
 * Plays levels through the host's typed commands and checks the results two ways: in the text the
 * commands print, where a line like "+ Label: text" appears when a label shows and "- Label" when
 * it goes, and in engine state read through the root manager and scene objects. Every test calls
 * Start first and then Play, because the helpers look up the player, the HUD and the waves in the
 * level that Play enters. Until is the core loop: it advances 0.25 s per step and can steer the
 * ship at each step. KillBoss, ShootWave, PickUp and GameOver are each a condition plus a steering
 * target handed to Until.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Power-ups, the mega bomb, the end of a level (next level, end screen, buying in-game), sharing and achievements, played through the host.</summary>
public class LevelEndTests : GameTest
{
	static PlayerManager Player { get { return R.thePlayer; } }
	/// <summary>
	/// Takes the first GameUI found, so indexing [0] throws when no level is loaded; use it only
	/// after Play.
	/// </summary>
	static GameUI UI { get { return (GameUI)Object.FindObjectsOfType(typeof(GameUI))[0]; } }
	/// <summary>
	/// Looks the object up again on every use, so it always finds the copy in the scene that is
	/// loaded now.
	/// </summary>
	static WaveManager Waves { get { return GameObject.Find("Gameplay").GetComponent<WaveManager>(); } }
	/// <summary>
	/// Returns null when no bonus item is alive; ShootWave treats null as "not dropped yet" and
	/// PickUp treats it as "collected or gone".
	/// </summary>
	static ItemBonus Item() { return Object.FindObjectsOfType(typeof(ItemBonus)).Cast<ItemBonus>().FirstOrDefault(i => i.GetIsAlive()); }

	// from the menu into a level, up to its first waves with the HUD up (a level index buys the game and unlocks that far)
	static string Play(int level = -1)
	{
		// The free path: 26 seconds of play bring the level up to its first waves.
		if (level < 0) return Run("wait 1", "click TapToPlay", "wait 1", "click Level1Free", "wait 26");
		// The buttons count from 1 and the levels from 0, so Play(11) buys the game, sets
		// levelUnlocked to 11 and clicks Level12.
		Buy();
		R.dataSaved.levelUnlocked = level;
		return Run("click Level" + (level + 1), "wait 26");
	}

	// runs frames (steering the ship each step when asked) until the condition holds or the time is up
	static string Until(Func<bool> done, float seconds, Func<Vector3?> steerTo = null)
	{
		string o = "";
		// The condition is checked before each step, so a condition that already holds returns ""
		// and runs no frames; 150 seconds is at most 600 steps.
		for (float t = 0; t < seconds && !done(); t += 0.25f)
		{
			// The target may be null, which leaves the finger where it was for this step.
			Vector3? p = steerTo == null ? null : steerTo();
			if (p != null) o += Steer(p.Value);
			o += Run("wait 0.25");
		}
		return o;
	}

	// the level's own boss (a semi-boss belongs to a later wave)
	static IEnumerable<BaseEnemy> Bosses() { return Alive().Where(e => e.GetIsBoss() && e.GetWaveID() == 0); }

	// kills the level's boss once it is up, then plays on for the given time
	static string KillBoss(float after)
	{
		// If no boss comes within 150 s, the loop just ends and the next line kills nothing.
		string o = Until(() => Bosses().Any(), 150);
		foreach (BaseEnemy e in Bosses().ToList()) e.EnemyDead();
		// The invariant culture prints 0.5 with a dot; a comma culture would give "wait 0,5".
		return o + Run("wait " + after.ToString(CultureInfo.InvariantCulture));
	}

	// the ship below the enemies of a wave until the bonus drops
	static string ShootWave(int wave)
	{
		return Until(() => Item() != null, 30, () =>
		{
			// Takes the enemy of that wave with the smallest x among those below 20. The ship
			// keeps its own x and moves only to that enemy's z.
			BaseEnemy e = Alive().Where(a => a.GetWaveID() == wave && a.GetEnemyPosition().x < 20).OrderBy(a => a.GetEnemyPosition().x).FirstOrDefault();
			return e == null ? (Vector3?)null : new Vector3(Player.GetPlayerPosition().x, 0, e.GetEnemyPosition().z);
		});
	}

	static string PickUp() { return Until(() => Item() == null, 30, () => Item() == null ? (Vector3?)null : new Vector3(Player.GetPlayerPosition().x, 0, Item().transform.position.z)); }

	// the ship flown into the boss until the last life is gone
	static string GameOver()
	{
		string o = Until(() => Bosses().Any(), 150);
		// Each step steers onto the first boss until a Restart button exists, with 60 s at most.
		return o + Until(() => Can("Restart"), 60, () => Bosses().Select(e => (Vector3?)e.GetEnemyPosition()).FirstOrDefault());
	}

	/// <summary>
	/// Joins the seven digit sprites from score7 down to score1, so a score that has not moved
	/// reads "0000000".
	/// </summary>
	static string Score() { return string.Concat(new[] { UI.score7, UI.score6, UI.score5, UI.score4, UI.score3, UI.score2, UI.score1 }.Select(s => s.spriteName)); }

	[Fact]
	public void A_bonus_wave_shot_down_drops_a_power_up_that_the_ship_picks_up()
	{
		Start();
		Play();
		ShootWave(2);
		// In level 1, wave 2 is the one that drops the weapon upgrade; the player's weapon power
		// goes from 1 to 2 when it is picked up.
		Assert.Equal(BonusType.increaseWeapon, Item().GetBonusType());
		Assert.NotEqual("0000000", Score());
		Assert.Equal(1, Player.GetCurrentWeaponPower());
		string o = PickUp();
		Assert.Contains("+ MessageWeapon: Weapon upgraded!", o);
		Assert.Equal(2, Player.GetCurrentWeaponPower());
		// The weapon message is gone 1.5 s after pickup.
		Assert.Contains("- MessageWeapon", Run("wait 1.5"));
	}

	[Fact]
	public void Each_power_up_has_its_effect_and_its_message()
	{
		Start();
		Play();
		ItemBonus item = GameObject.Find("Bonus0").GetComponent<ItemBonus>();
		Func<BonusType, string> take = type =>
		{
			// The item spawns on the ship itself, so it is collected without steering. The extra
			// 1.5 s lets each message go before the next item comes.
			item.SpawnItemOnPositionWithType(Player.GetPlayerPosition(), type, 10f);
			return Run("wait 0.1") + Run("wait 1.5");
		};
		Assert.Contains("+ MessageWeapon: Weapon upgraded!", take(BonusType.increaseWeapon));
		Assert.Equal(2, Player.GetCurrentWeaponPower());
		Assert.Contains("+ MessageWeaponChanged: Weapon changed", take(BonusType.changeWeapon));
		Assert.Equal(_BulletTypes._3wayPlayer, Player.GetCurrentWeapon());
		Assert.Contains("+ MessageShield: Shield!", take(BonusType.addShield));
		Assert.True(Player.shieldGO.activeSelf);
		// The ship starts a level with one mega bomb, so this one makes 2; the lives count goes
		// from the 3 a level starts with to 4.
		Assert.Contains("+ Missiles: 2", take(BonusType.megaBomb));
		Assert.Contains("+ Lives: 4", take(BonusType.extraLife));
		Assert.Contains("+ MessageFastFire: Rapid fire!", take(BonusType.rapidFire));
		Assert.Contains("+ MessageSlowFire: Slow fire", take(BonusType.slowFire));
		float health = UI.lifeBar.value;
		Assert.Contains("+ MessageHealthRestored: Health restored", take(BonusType.restoreHealth));
		// Health rises by 0.5 and is capped at 1, compared to 2 decimals; for example 0.8 becomes
		// 1.
		Assert.Equal(Mathf.Min(1f, health + 0.5f), UI.lifeBar.value, 2);

		Assert.Contains("+ MessageDoubleScore: Double score!", take(BonusType.doubleScore));
		// After 9 more seconds the shield picked up earlier is off.
		Run("wait 9");
		Assert.False(Player.shieldGO.activeSelf);
	}

	[Fact]
	public void Mega_bomb_runs_its_eight_stages_with_the_waves_held_and_counts_down()
	{
		Start();
		Play();
		Run("wait 1");
		string score = Score();
		Run("click MegaBombButton");
		MegaBomb bomb = GameObject.Find("MegaBomb").GetComponent<MegaBomb>();
		// The click both starts the bomb and holds the waves.
		Assert.True(bomb.GetIsAlive() && Waves.stopWaves);
		Assert.Contains("+ Missiles: 0", Run("wait 1.1"));
		Transform root = bomb.rootExplosions.transform;
		var shown = new HashSet<int>();
		// Samples every 0.1 s for up to 6 s and collects the index of every explosion child seen
		// active. 24 distinct children must show over the whole run.
		for (int i = 0; i < 60 && bomb.GetIsAlive(); i++)
		{
			Run("wait 0.1");
			shown.UnionWith(Enumerable.Range(0, root.childCount).Where(c => root.GetChild(c).gameObject.activeSelf));
		}
		Assert.Equal(24, shown.Count);
		// Once the bomb is done, the waves run again and no explosion child is left active.
		Assert.False(bomb.GetIsAlive() || Waves.stopWaves);
		Assert.DoesNotContain(Enumerable.Range(0, root.childCount), c => root.GetChild(c).gameObject.activeSelf);
		Assert.NotEqual(score, Score());
		// none left: the button does nothing
		Run("click MegaBombButton");
		Assert.False(bomb.GetIsAlive());
		Assert.Equal(0, Player.megaBombs);
	}

	[Fact]
	public void Mega_bomb_after_the_last_wave_came_lets_the_level_end_on_its_boss()
	{
		Start();
		Play();
		// level 1's last wave (6) is out
		Until(() => Alive().Any(e => e.GetWaveID() == 6), 90);
		Assert.Contains(Alive(), e => e.GetWaveID() == 6);
		string o = Run("click MegaBombButton", "wait 4");
		// Polls in 0.5 s steps, up to 60 s after the bomb, for the boss speech.
		for (int i = 0; i < 120 && !o.Contains("+ SpeechText: Something big is coming"); i++) o += Run("wait 0.5");
		Assert.DoesNotContain("Exception", o);
		Assert.Contains("+ SpeechText: Something big is coming", o);
	}

	[Fact]
	public void Mega_bomb_does_not_go_off_while_paused()
	{
		Start();
		Play();
		// A click while paused is ignored and the count stays at 1; after Continue the same click
		// uses the bomb.
		Run("click PauseButton", "click MegaBombButton");
		Assert.Equal(1, Player.megaBombs);
		Run("click Continue", "click MegaBombButton");
		Assert.Equal(0, Player.megaBombs);
	}

	[Fact]
	public void Bought_level_end_unlocks_and_loads_the_next_level_in_the_scene()
	{
		Start();
		Play(0);
		// 12 s after the boss and 1 s more, level 1 (0-based) is loading with its unlock raised,
		// and the game is still in gameScene, so the next level is loaded without changing scenes.
		string o = KillBoss(12);
		o += Run("wait 1");
		Assert.Contains("+ LoadingDescription: Area 2: Break through the first enemy line.", o);
		Assert.Equal(1, R.currentLevelNumber);
		Assert.Equal(1, R.dataSaved.levelUnlocked);
		Assert.Equal("gameScene", Application.loadedLevelName);
		o = Run("wait 5");
		Assert.Contains("+ SpeechText: The harbour is under attack.", o);
		Assert.Contains("- LoadingDescription", o);
		// After 25 more seconds the HUD shows 3 lives again.
		Assert.Contains("+ Lives: 3", Run("wait 25"));
		Assert.Contains(Alive(), e => e.GetEnemyPosition().y > 5);

		// The restart reads the saved unlock back from the same data folder.
		Start(restart: true);
		Assert.Equal(1, R.dataSaved.levelUnlocked);
	}

	[Fact]
	public void A_replayed_earlier_level_keeps_the_later_unlock()
	{
		Start();
		Play(0);
		// An unlock beyond the level being played must survive finishing it: 5 is not lowered to
		// 1.
		R.dataSaved.levelUnlocked = 5;
		KillBoss(13);
		Assert.Equal(1, R.currentLevelNumber);
		Assert.Equal(5, R.dataSaved.levelUnlocked);
	}

	[Fact]
	public void Last_level_bought_ends_on_the_end_screen_whose_button_returns_to_the_menu()
	{
		Start();
		Play(11);
		string o = KillBoss(20);
		Assert.Contains("+ EndGameLabel: Congratulations! Area cleared.", o);
		// Finishing the last level must not put the complete-the-game achievement in the output,
		// and the unlock becomes 12.
		Assert.DoesNotContain("fullblast_completeTheGame", o);
		Assert.Equal(12, R.dataSaved.levelUnlocked);
		Assert.True(Can("EndGameButton"));
		Assert.Contains("scene MainMenu", Run("click EndGameButton", "wait 3"));

		Start(restart: true);
		Assert.Equal(12, R.dataSaved.levelUnlocked);
	}

	[Fact]
	public void Free_level_end_asks_to_buy_refused_payment_asks_again_and_paying_goes_on_to_level_two()
	{
		Start();
		Play();
		string o = KillBoss(25);
		Assert.Contains("+ EndGameLabel: Congratulations! Area cleared.", o);
		Assert.Equal(1, R.dataSaved.levelUnlocked);
		Assert.False(R.gamePurchased);
		// Start left the store answering unpaid, so the first BuyGame fails. The popup is gone 3.5
		// s later, while the buy and exit buttons stay.
		Assert.Contains("+ BuyLabel: Unlock all the levels for 0,99 €", Run("click EndGameButton"));
		Assert.Contains("+ BuyPopupLabel: The purchase could not be completed.", Run("click BuyGame"));
		Assert.False(R.gamePurchased);
		o = Run("wait 3.5");
		Assert.Contains("- BuyPopupLabel", o);
		Assert.True(Can("BuyGame") && Can("BuyExit"));

		// From here the store answers paid, so the same button now succeeds and level 1 loads.
		GoogleIAB.answerPaidForTests = true;
		Assert.Contains("+ BuyPopupLabel: Thank you! All levels unlocked.", Run("click BuyGame"));
		Assert.True(R.gamePurchased);
		o = Run("wait 6");
		Assert.Contains("+ LoadingDescription: Area 2: Break through the first enemy line.", o);
		Assert.Contains("- BuyLabel", o);
		o += Run("wait 30");
		Assert.Contains("+ Lives: 3", o);
		Assert.DoesNotContain("Exception", o);
		Assert.Equal(1, R.currentLevelNumber);
	}

	[Fact]
	public void Free_level_end_offline_says_so_and_escape_leaves_the_end_screen_for_the_menu()
	{
		Start();
		Play();
		KillBoss(25);
		// Going offline after the level end makes the end button report no connection instead of
		// showing the buy label.
		Application.internetReachability = NetworkReachability.NotReachable;
		string o = Run("click EndGameButton");
		Assert.Contains("+ BuyPopupLabel: No internet connection.", o);
		Assert.DoesNotContain("BuyLabel", o);
		// Escape leaves the end screen for the menu, and the unlock stays at 1.
		Assert.Contains("scene MainMenu", Run("key Escape", "wait 3"));
		Assert.Equal(1, R.dataSaved.levelUnlocked);
	}

	[Fact]
	public void Sharing_from_the_pause_panel_unlocks_the_share_achievement_and_game_over_shares_the_score()
	{
		Start();
		Play();
		Run("click PauseButton");
		string o = Run("click ShareFacebook", "wait 0.5");
		Assert.Contains("[Facebook] posted: Playing a fast arcade space shooter", o);
		Assert.Contains("[Play Games] achievement fullblast_sharegame unlocked", o);
		Assert.Contains("+ AchievementDescription: Shared the game", o);
		// A second share posts again but does not unlock the achievement again, and by 4 s its
		// description is gone.
		o = Run("click ShareTwitter", "wait 4");
		Assert.Contains("[Twitter] posted: Playing a fast arcade space shooter", o);
		Assert.Contains("- AchievementDescription", o);
		Assert.DoesNotContain("fullblast_sharegame unlocked", o);

		Run("click Continue");
		o = GameOver();
		Assert.True(Can("ShareScoreFacebook") && Can("ShareScoreTwitter"));
		// int.Parse drops the leading zeros, for example "0001250" becomes 1250, and that number
		// must appear in the posted text.
		int score = int.Parse(Score());
		Assert.Contains("[Twitter] posted:", o = Run("click ShareScoreTwitter"));
		Assert.Contains(score.ToString(), o);
	}

	[Fact]
	public void All_bonuses_of_a_level_unlock_their_achievement()
	{
		Start();
		Play();
		ShootWave(2);
		// The first bonus alone does not complete the set of bonuses.
		Assert.DoesNotContain("GetAllpowerUps", PickUp() + Run("wait 1.5"));
		Until(() => Alive().Any(e => e.GetWaveID() == 4 && e.GetEnemyPosition().x < 10), 30);
		// Once an enemy of wave 4 is below x 10, every enemy of that wave is killed, so its bonus
		// drops. Picking up this rapid-fire bonus completes the set.
		foreach (BaseEnemy e in Alive().Where(e => e.GetWaveID() == 4).ToList()) e.EnemyDead();
		Assert.Equal(BonusType.rapidFire, Item().GetBonusType());
		string o = PickUp() + Run("wait 0.5");
		Assert.Contains("+ MessageFastFire: Rapid fire!", o);
		Assert.Contains("[Play Games] achievement fullblast_GetAllpowerUpsInASingleLevel unlocked", o);
		Assert.Contains("+ AchievementTitle: Achievement unlocked", o);
	}
}
