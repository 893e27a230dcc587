/// <summary>
/// Payload handed to a timer callback: the values given to TimerManager.StartTimer.
/// </summary>
public class TimerCallBackData
{
	public object[] dataCallback;
}
