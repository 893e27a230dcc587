/// <summary>
/// One dialog section of a level (for example the intro).
/// </summary>
public class DialogSection
{
	public BetterList<DialogLine> dialogLines = new BetterList<DialogLine>();
}
