// Stand-in for Prime31's Flurry Analytics plug-in for Android (FlurryAndroid): not Prime31's code, sessions and events printed and kept.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	public class LoggedEvent
	{
		public string name;
		public Dictionary<string, string> parameters;
		public bool isTimed;
		public bool isEnded;
		public bool inSession;

		public override string ToString()
		{
			List<string> pairs = new List<string>();
			if (parameters != null) foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
			return name + (pairs.Count > 0 ? " {" + string.Join(", ", pairs) + "}" : string.Empty) + (isTimed ? (isEnded ? " (timed, ended)" : " (timed)") : string.Empty);
		}
	}

	public static readonly List<LoggedEvent> sLoggedEvents = new List<LoggedEvent>();
	public static bool sIsSessionStarted;
	public static string sApiKey;
	public static int sSessionCount;

	/// <summary>
	/// initializeAds and enableTestAds are ignored, and nothing reaches Flurry's servers; sessions
	/// and events are only counted, kept in sLoggedEvents and printed.
	/// </summary>
	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		sApiKey = apiKey;
		if (sIsSessionStarted) { Debug.Log("Flurry: onStartSession: session already started"); return; }
		sIsSessionStarted = true;
		sSessionCount++;
		Debug.Log("Flurry: onStartSession #" + sSessionCount);
	}

	public static void onEndSession()
	{
		if (!sIsSessionStarted) { Debug.Log("Flurry: onEndSession: no session"); return; }
		sIsSessionStarted = false;
		Debug.Log("Flurry: onEndSession #" + sSessionCount);
	}

	public static void logEvent(string eventName, bool isTimed) { logEvent(eventName, null, isTimed); }

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		LoggedEvent logged = new LoggedEvent { name = eventName, parameters = parameters != null ? new Dictionary<string, string>(parameters) : null, isTimed = isTimed, inSession = sIsSessionStarted };
		sLoggedEvents.Add(logged);
		Debug.Log("Flurry: logEvent: " + logged);
	}

	public static void endTimedEvent(string eventName) { endTimedEvent(eventName, null); }

	// Parameters given at the end replace those the event was logged with.
	public static void endTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		for (int i = sLoggedEvents.Count - 1; i >= 0; i--)
		{
			LoggedEvent logged = sLoggedEvents[i];
			if (logged.name == eventName && logged.isTimed && !logged.isEnded)
			{
				logged.isEnded = true;
				if (parameters != null) logged.parameters = new Dictionary<string, string>(parameters);
				Debug.Log("Flurry: endTimedEvent: " + logged);
				return;
			}
		}
		Debug.Log("Flurry: endTimedEvent: " + eventName + ": no open timed event");
	}
}
