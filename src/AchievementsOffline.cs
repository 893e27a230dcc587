// An achievement unlocked while signed out of the game services, kept in the saved data until it is reported.
public class AchievementsOffline
{
	public string achievementID;
}
