/*
 * Opens a leaderboard with the chosen time scope when the attached NoButton triggers, either at
 * once or after mTriggerDelay seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenterLeaderboardButton")]
[RequireComponent(typeof(NoButton))]
public class NoGameCenterLeaderboardButton : MonoBehaviour 
{
	public bool mIsDebug;

	public string mLeaderboardName = string.Empty;

	public string mLeaderboardIdAndroid = string.Empty;
	
	public LeaderboardTimeScope mTimeScope;
		
	public float mTriggerDelay;
	
	private string mName = "DebugLeaderboard";

	void Awake()
	{
		NoButton nb = GetComponent<NoButton>();
		if (nb != null)
		{
			nb.HandleButtonTriggered += OnButton;
		}
		
		// The id opened is mLeaderboardIdAndroid on every platform, and mLeaderboardName appears
		// only in the debug log.
		mName = mLeaderboardIdAndroid;
	}
	
	void Button()
	{
		if (mIsDebug)
		{
			Debug.Log("NoGameCenterLeaderboardButton: " + mLeaderboardName);
		}
		if (NoGameCenter.sInstance == null)
		{
			return;
		}

		NoGameCenter.sInstance.OpenLeaderboard(mName, mTimeScope);
	}
	
	IEnumerator DelayButton()
	{
		yield return new WaitForSeconds(mTriggerDelay);
		Button();
	}
	
	void OnButton()
	{
		// Only exactly zero opens at once. Any other value, including a negative one, goes through
		// the WaitForSeconds coroutine.
		if (mTriggerDelay == 0)
		{
			Button();
		}
		else
		{
			StartCoroutine(DelayButton());
		}
	}
}
