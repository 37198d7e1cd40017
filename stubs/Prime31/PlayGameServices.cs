// Stand-in for Prime31's Google Play Game Services plug-in (PlayGameServices, GPGManager, GPGToastPlacement, GPGLeaderboardTimeScope): not Prime31's code, a local sign-in that keeps what was sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGToastPlacement { TOP_BANNER }

public enum GPGLeaderboardTimeScope { Today = 1, Week = 2, AllTime = 3 }

public static class PlayGameServices
{
	public static string sPlayerId = "standin.player";
	public static GPGToastPlacement sToastPlacement;
	public static int sToastOffset;
	// What was sent, in order: (leaderboardId, score).
	public static readonly List<KeyValuePair<string, long>> sSubmittedScores = new List<KeyValuePair<string, long>>();
	public static readonly List<string> sUnlockedAchievements = new List<string>();
	// Steps sent per achievement id, summed.
	public static readonly Dictionary<string, int> sAchievementSteps = new Dictionary<string, int>();
	static bool sIsSignedIn;
	static bool sIsAuthenticating;

	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset)
	{
		sToastPlacement = placement;
		sToastOffset = offset;
	}

	/// <summary>
	/// Sign-in always succeeds here, on a later PluginEvents post with the fixed sPlayerId; the
	/// real plug-in contacts Google Play and can fail or be cancelled.
	/// </summary>
	public static void authenticate()
	{
		if (sIsAuthenticating) return;
		sIsAuthenticating = true;
		Debug.Log("PlayGameServices: authenticate");
		PluginEvents.Post(() =>
		{
			if (!sIsAuthenticating) return;
			sIsAuthenticating = false;
			sIsSignedIn = true;
			GPGManager.RaiseAuthenticationSucceeded(sPlayerId);
		});
	}

	public static bool isSignedIn() { return sIsSignedIn; }

	public static void signOut()
	{
		sIsSignedIn = false;
		sIsAuthenticating = false;
		Debug.Log("PlayGameServices: signOut");
	}

	public static void submitScore(string leaderboardId, long score)
	{
		if (!sIsSignedIn) { PluginEvents.Post(() => GPGManager.RaiseSubmitScoreFailed(leaderboardId, "not signed in")); return; }
		long best = long.MinValue;
		foreach (KeyValuePair<string, long> sent in sSubmittedScores) if (sent.Key == leaderboardId && sent.Value > best) best = sent.Value;
		sSubmittedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
		Dictionary<string, object> result = new Dictionary<string, object> { { "leaderboardId", leaderboardId }, { "score", score }, { "newBest", score > best } };
		Debug.Log("PlayGameServices: submitScore: " + leaderboardId + " = " + score);
		PluginEvents.Post(() => GPGManager.RaiseSubmitScoreSucceeded(leaderboardId, result));
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!sIsSignedIn) { PluginEvents.Post(() => GPGManager.RaiseUnlockAchievementFailed(achievementId, "not signed in")); return; }
		bool newlyUnlocked = !sUnlockedAchievements.Contains(achievementId);
		if (newlyUnlocked) sUnlockedAchievements.Add(achievementId);
		Debug.Log("PlayGameServices: unlockAchievement: " + achievementId + (newlyUnlocked && showsCompletionNotification ? " (toast " + sToastPlacement + ")" : string.Empty));
		PluginEvents.Post(() => GPGManager.RaiseUnlockAchievementSucceeded(achievementId, newlyUnlocked));
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		if (!sIsSignedIn) { PluginEvents.Post(() => GPGManager.RaiseIncrementAchievementFailed(achievementId, "not signed in")); return; }
		int steps;
		sAchievementSteps.TryGetValue(achievementId, out steps);
		sAchievementSteps[achievementId] = steps + numSteps;
		Debug.Log("PlayGameServices: incrementAchievement: " + achievementId + " +" + numSteps + " = " + (steps + numSteps));
		// Always reports false for newly unlocked, even once the summed steps would complete the
		// achievement; the real service reports that unlock.
		PluginEvents.Post(() => GPGManager.RaiseIncrementAchievementSucceeded(achievementId, false));
	}

	public static void showLeaderboards()
	{
		List<string> ids = new List<string>();
		// Only logs the ids of leaderboards that have had scores sent; Google's leaderboard screen
		// is never shown.
		foreach (KeyValuePair<string, long> sent in sSubmittedScores) if (!ids.Contains(sent.Key)) ids.Add(sent.Key);
		Debug.Log("PlayGameServices: showLeaderboards: [" + string.Join(", ", ids) + "]");
	}

	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		List<long> scores = new List<long>();
		foreach (KeyValuePair<string, long> sent in sSubmittedScores) if (sent.Key == leaderboardId) scores.Add(sent.Value);
		scores.Sort((a, b) => b.CompareTo(a));
		Debug.Log("PlayGameServices: showLeaderboard: " + leaderboardId + " (" + timeScope + "): [" + string.Join(", ", scores) + "]");
	}

	public static void showAchievements()
	{
		// Logs the unlocked ids and the summed steps instead of showing Google's achievements
		// screen.
		List<string> lines = new List<string>(sUnlockedAchievements);
		foreach (KeyValuePair<string, int> steps in sAchievementSteps) lines.Add(steps.Key + " " + steps.Value + " steps");
		Debug.Log("PlayGameServices: showAchievements: [" + string.Join(", ", lines) + "]");
	}
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string, bool> incrementAchievementSucceededEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId) { var h = authenticationSucceededEvent; if (h != null) h(playerId); }
	internal static void RaiseSubmitScoreSucceeded(string id, Dictionary<string, object> result) { var h = submitScoreSucceededEvent; if (h != null) h(id, result); }
	internal static void RaiseSubmitScoreFailed(string id, string error) { var h = submitScoreFailedEvent; if (h != null) h(id, error); }
	internal static void RaiseUnlockAchievementSucceeded(string id, bool newlyUnlocked) { var h = unlockAchievementSucceededEvent; if (h != null) h(id, newlyUnlocked); }
	internal static void RaiseUnlockAchievementFailed(string id, string error) { var h = unlockAchievementFailedEvent; if (h != null) h(id, error); }
	internal static void RaiseIncrementAchievementSucceeded(string id, bool newlyUnlocked) { var h = incrementAchievementSucceededEvent; if (h != null) h(id, newlyUnlocked); }
	internal static void RaiseIncrementAchievementFailed(string id, string error) { var h = incrementAchievementFailedEvent; if (h != null) h(id, error); }
}
