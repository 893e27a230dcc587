// Stand-in for the sign-in and sharing services the game's own managers call: Google Play Games (sign-in,
// achievements, leaderboards), Facebook and Twitter. Logging in always succeeds; posts, unlocks and scores are printed.
using System;
using System.Collections.Generic;

public static class SocialServices
{
	public const string PlayGames = "Play Games";
	public const string Facebook = "Facebook";
	public const string Twitter = "Twitter";

	static readonly HashSet<string> logged = new HashSet<string>();
	static readonly List<string> achievements = new List<string>();
	static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

	public static bool Login(string service)
	{
		logged.Add(service);
		Print(service, "logged in");
		return true;
	}

	public static void Logout(string service)
	{
		logged.Remove(service);
		Print(service, "logged out");
	}

	public static bool IsLogged(string service) { return logged.Contains(service); }

	// false when not logged in to that service
	public static bool Post(string service, string message)
	{
		if (!IsLogged(service)) return false;
		Print(service, "posted: " + message);
		return true;
	}

	// true the first time an achievement is unlocked
	public static bool UnlockAchievement(string id)
	{
		bool isNew = !achievements.Contains(id);
		if (isNew) achievements.Add(id);
		Print(PlayGames, "achievement " + id + (isNew ? " unlocked" : " was already unlocked"));
		return isNew;
	}

	public static void SubmitScore(string leaderboard, long score)
	{
		long best;
		if (!bestScores.TryGetValue(leaderboard, out best) || score > best) bestScores[leaderboard] = score;
		Print(PlayGames, "score " + score + " sent to " + leaderboard);
	}

	public static void ShowAchievements()
	{
		Print(PlayGames, "achievements shown, unlocked: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
	}

	public static void ShowLeaderboard(string leaderboard)
	{
		long best;
		Print(PlayGames, "leaderboard " + leaderboard + " shown, best: " + (bestScores.TryGetValue(leaderboard, out best) ? best.ToString() : "none"));
	}

	// Tests: forget every login, unlock and score.
	public static void Reset()
	{
		logged.Clear();
		achievements.Clear();
		bestScores.Clear();
	}

	static void Print(string service, string what) { Console.WriteLine("[" + service + "] " + what); }
}
