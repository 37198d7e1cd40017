// Stand-in for the native-to-Unity message pump the Prime31 plug-ins rely on: not Prime31's code, a queue that delivers plug-in events on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PluginEvents
{
	static readonly object sLock = new object();
	static List<Action> sQueue = new List<Action>();

	public static void Post(Action inAction)
	{
		if (inAction == null) return;
		lock (sLock) sQueue.Add(inAction);
	}

	// Runs what was posted before this call; anything posted while running waits for the next Flush (next frame).
	public static void Flush()
	{
		List<Action> due;
		lock (sLock)
		{
			if (sQueue.Count == 0) return;
			due = sQueue;
			sQueue = new List<Action>();
		}
		for (int i = 0; i < due.Count; i++)
		{
			try { due[i](); }
			catch (Exception e) { Debug.LogError(e); }
		}
	}
}
