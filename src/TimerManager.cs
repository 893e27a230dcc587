using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide one-shot timers on ticked time: only UpdateTimers advances them, so they freeze while nobody ticks (pause,
/// level changes). Callbacks may start and stop timers; a timer started during a pass is first ticked on the next pass.
/// </summary>
public static class TimerManager
{
	private static List<TimerClass> timers = new List<TimerClass>();
	private static List<TimerClass> ticking = new List<TimerClass>();
	private static Stack<TimerClass> freeTimers = new Stack<TimerClass>();

	public static void InitTimerManager(int poolSize)
	{
		while(freeTimers.Count + timers.Count < poolSize)
			freeTimers.Push(new TimerClass());
	}

	public static void StartTimer(float seconds, Action callback)
	{
		GetTimer(seconds, null).E_EvntTimerCompleted = callback;
	}

	public static void StartTimer(float seconds, Action<TimerCallBackData> callback, params object[] data)
	{
		GetTimer(seconds, data).E_EvntTimerCompletedData = callback;
	}

	private static TimerClass GetTimer(float seconds, object[] data)
	{
		TimerClass timer = freeTimers.Count > 0 ? freeTimers.Pop() : new TimerClass();
		timer.E_EvntTimerCompleted = null;
		timer.E_EvntTimerCompletedData = null;
		timer.StartTimerParameters(seconds, true, data);
		timers.Add(timer);
		return timer;
	}

	public static void StopTimer(Action callback)
	{
		for(int i = 0; i < timers.Count; ++i)
		{
			if(timers[i].E_EvntTimerCompleted == callback)
				timers[i].StopTimer();
		}
	}

	public static void StopAllTimers()
	{
		for(int i = 0; i < timers.Count; ++i)
			timers[i].StopTimer();
	}

	public static void UpdateTimers()
	{
		ticking.AddRange(timers);
		for(int i = 0; i < ticking.Count; ++i)
		{
			if(OwnerDestroyed(ticking[i]))
				ticking[i].StopTimer();
			else
				ticking[i].UpdateTimer();
		}
		ticking.Clear();

		// finished and stopped timers go back to the pool
		for(int i = timers.Count - 1; i >= 0; --i)
		{
			if(!timers[i].IsRunning())
			{
				freeTimers.Push(timers[i]);
				timers.RemoveAt(i);
			}
		}
	}

	// The callback of an object destroyed meanwhile (ground targets cleared between levels...) is dropped.
	private static bool OwnerDestroyed(TimerClass timer)
	{
		Delegate callback = (Delegate)timer.E_EvntTimerCompleted ?? timer.E_EvntTimerCompletedData;
		UnityEngine.Object owner = callback == null ? null : callback.Target as UnityEngine.Object;
		return !ReferenceEquals(owner, null) && owner == null;
	}

	public static void DestroyAndCleanUp()
	{
		StopAllTimers();
		timers.Clear();
		freeTimers.Clear();
	}
}
