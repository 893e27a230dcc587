/// <summary>
/// One level's dialogs: its sections and the seconds each line stays on screen.
/// </summary>
public class LevelDialogs
{
	public float dialogSpeed;
	public BetterList<DialogSection> dialogLevel = new BetterList<DialogSection>();
}
