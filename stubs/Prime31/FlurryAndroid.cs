// Stand-in for Prime31's Flurry analytics plug-in (FlurryAndroid): prints each event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAndroid
{
	public static void logEvent (string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Flurry event " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}");
	}

	public static void logEvent (string eventName, bool isTimed)
	{
		Debug.Log("Flurry event " + eventName + (isTimed ? " (timed)" : ""));
	}

	public static void endTimedEvent (string eventName)
	{
		Debug.Log("Flurry end timed event " + eventName);
	}
}
