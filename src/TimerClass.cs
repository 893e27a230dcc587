/*
 * StartTimerParameters sets the duration and callback data. UpdateTimer, called each frame by its
 * owner, subtracts frame time while the timer is running and not paused. When it expires, the
 * timer stops before it raises both events.
 */
using UnityEngine;
using System;

/// <summary>
/// One-shot countdown advanced by UpdateTimer with the frame time; raises its completed events once on expiry.
/// </summary>
public class TimerClass
{
	public Action E_EvntTimerCompleted;
	public Action<TimerCallBackData> E_EvntTimerCompletedData;
	public TimerCallBackData callBackData = new TimerCallBackData();

	private float timeLeft;
	private bool running;
	private bool paused;

	public bool IsRunning()
	{
		return running;
	}

	public void StartTimerParameters(float duration, bool startNow, object[] data)
	{
		timeLeft = duration;
		running = startNow;
		callBackData.dataCallback = data;
	}

	public void PauseTimer(bool pauseValue)
	{
		// Pausing keeps timeLeft, and the countdown continues from there when unpaused.
		paused = pauseValue;
	}

	public void StopTimer()
	{
		running = false;
	}

	public void UpdateTimer()
	{
		if(!running || paused)
			return;

		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0f)
		{
			// The timer stops before its callbacks run, so a callback can start it again.
			running = false;
			if(E_EvntTimerCompleted != null)
				E_EvntTimerCompleted();
			if(E_EvntTimerCompletedData != null)
				E_EvntTimerCompletedData(callBackData);
		}
	}
}
