/*
 * Routes Play Games sign-in, score posting and achievement unlocks through SocialServices, and
 * falls back to the saved data's offline list in RootGameManager when signed out. One instance
 * survives scene loads and is reached through the static instance. Listeners subscribe to
 * EvntLogged for sign-in results and to EvntShowAchivement and EvntHideAchivement for the toast. A
 * newly unlocked achievement fires the show event and schedules the hide event
 * timeShowingAchievement seconds later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Google Play Games sign-in, achievements (indexed by AchievementsEnumID) and the score leaderboard. Achievements
/// unlocked while signed out are kept in the saved data and reported at the next sign-in.
/// </summary>
public class AchievementsAndLeaderBoardsManager : MonoBehaviour
{
	public static AchievementsAndLeaderBoardsManager instance = null;

	public Action<bool> EvntLogged;
	public Action<string, string, string> EvntShowAchivement;
	public Action EvntHideAchivement;

	public float timeShowingAchievement = 3f;

	private const string LEADERBOARD_SCORE = "leaderboard_score";
	private const string ACHIEVEMENT_TITLE = "Achievement unlocked";
	private static readonly string[] achievementNames = {
		"Game completed", "Shared the game", "Boss down without bombs", "All power-ups in one level", "10 kills in a row"
	};

	void Awake()
	{
		// A second copy that arrives with a new scene destroys its whole GameObject, so the first
		// instance keeps running.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public void LoginServices()
	{
		// Queued offline achievements are sent only after a successful login; listeners hear the
		// result either way.
		bool logged = SocialServices.Login(SocialServices.PlayGames);
		if (logged)
			ReportOfflineAchievements();
		if (EvntLogged != null) EvntLogged(logged);
	}

	public void LogoutServices()
	{
		SocialServices.Logout(SocialServices.PlayGames);
		if (EvntLogged != null) EvntLogged(false);
	}

	public void ShowAchievements()
	{
		if (!SocialServices.IsLogged(SocialServices.PlayGames))
			LoginServices();
		SocialServices.ShowAchievements();
	}

	public void ShowLeaderboards()
	{
		if (!SocialServices.IsLogged(SocialServices.PlayGames))
			LoginServices();
		SocialServices.ShowLeaderboard(LEADERBOARD_SCORE);
	}

	public void PostScore(int score)
	{
		// A score posted while signed out is dropped, not queued like achievements.
		if (SocialServices.IsLogged(SocialServices.PlayGames))
			SocialServices.SubmitScore(LEADERBOARD_SCORE, score);
	}

	/// <summary>
	/// Unlocks achievement id (an AchievementsEnumID index) and shows the toast the first time.
	/// </summary>
	public void CheckForAchievementCompletion(int id)
	{
		// id must be a valid index into achievementNames (0 to 4) and a value of the enum whose
		// name is both the service id and the icon path; id 2, for example, gives the title "Boss
		// down without bombs".
		string achievement = ((AchievementsEnumID)id).ToString();
		bool unlockedNow;
		if (SocialServices.IsLogged(SocialServices.PlayGames))
			unlockedNow = SocialServices.UnlockAchievement(achievement);
		else
			unlockedNow = KeepOffline(achievement);

		if (unlockedNow && EvntShowAchivement != null)
		{
			EvntShowAchivement(ACHIEVEMENT_TITLE, achievementNames[id], "Achievements/" + achievement);
			// Cancelling first restarts the timer, so a second unlock inside the window keeps the
			// toast up for the full time again.
			CancelInvoke("HideAchievement");
			Invoke("HideAchievement", timeShowingAchievement);
		}
	}

	private void HideAchievement()
	{
		if (EvntHideAchivement != null) EvntHideAchivement();
	}

	private bool KeepOffline(string achievement)
	{
		List<AchievementsOffline> pending = RootGameManager.instance.dataSaved.achievementsOffLineList;
		// An id already queued returns false, so the toast is not shown again and the saved data
		// is not written again.
		if (pending.Exists(a => a.achievementID == achievement))
			return false;
		AchievementsOffline offline = new AchievementsOffline();
		offline.achievementID = achievement;
		pending.Add(offline);
		RootGameManager.instance.SavePreferencesValues();
		return true;
	}

	private void ReportOfflineAchievements()
	{
		List<AchievementsOffline> pending = RootGameManager.instance.dataSaved.achievementsOffLineList;
		if (pending.Count == 0)
			return;
		// Every queued id is sent without checking the result, and then the list is cleared and
		// saved.
		foreach (AchievementsOffline offline in pending)
			SocialServices.UnlockAchievement(offline.achievementID);
		pending.Clear();
		RootGameManager.instance.SavePreferencesValues();
	}
}
