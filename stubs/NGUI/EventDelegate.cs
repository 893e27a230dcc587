// Stand-in for NGUI's EventDelegate: a callback kept in a list, run from a copy of the list.
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// The method of a MonoBehaviour is also kept by target and name, so that Instantiate keeps it (pointed at the clone).
	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public EventDelegate (Callback call)
	{
		mCallback = call;
		target = call.Target as MonoBehaviour;
		if (target != null) methodName = call.Method.Name;
	}

	public void Execute ()
	{
		if (mCallback == null && target != null) mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), target, methodName);
		if (mCallback != null) mCallback();
	}

	static public EventDelegate Set (List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	static public EventDelegate Add (List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) if (del != null) del.Execute();
	}
}
