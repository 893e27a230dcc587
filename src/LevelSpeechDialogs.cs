/// <summary>
/// Holds the dialogs GameUI shows (LevelSpeech or CinematicsSpeech, read by gameDialogs).
/// </summary>
public class LevelSpeechDialogs
{
	public SpeechDialogs gameDialogs = new SpeechDialogs();
}
