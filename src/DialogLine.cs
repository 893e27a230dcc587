/// <summary>
/// One dialog line: title (speaker) and text; isPilot picks the pilot portrait, else the other speaker's.
/// </summary>
public class DialogLine
{
	public bool isPilot;
	public string dialogLine1;
	public string dialogLine2;
}
