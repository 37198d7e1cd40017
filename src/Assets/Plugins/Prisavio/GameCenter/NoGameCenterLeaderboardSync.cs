/*
 * Reports stat values to NoGameCenter leaderboards once in Start, and only when a NoGameCenter
 * instance exists. With kAlways, ForceSync reports each entry's int and float stat, when set, to
 * that entry's mLeaderboardId. With kMissMatch, the default, Start calls SyncLeaderboard instead.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenterLeaderboardSync")]
public class NoGameCenterLeaderboardSync : MonoBehaviour 
{
	public enum SyncConditions
	{
		kAlways = 0,
		kMissMatch,
	}
	
	public bool mIsDebugLog;
	public LeaderboardSyncInfo[] mLeaderboardInfos;
		
	private int mIndex = 0;
	
	public SyncConditions mSyncCondition = SyncConditions.kMissMatch;
	
	void Start () 
	{
		if (NoGameCenter.sInstance != null) 
		{
			switch (mSyncCondition)
			{
				case SyncConditions.kAlways:
					ForceSync();
					break;
				case SyncConditions.kMissMatch:
					SyncLeaderboard();
					break;
				default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Forces the sync.
	/// </summary>
	void ForceSync()
	{
		// ForceSync is called only from Start after the null check on NoGameCenter.sInstance, and
		// this loop depends on that check.
		for (int i = 0; i < mLeaderboardInfos.Length; i++)
		{
			LeaderboardSyncInfo info = mLeaderboardInfos[i];
			if (info.mIntStat != null)
			{
				if (mIsDebugLog)
				{
					Debug.Log("LeaderboardSync:Force:" + info.mLeaderboardId + ":" + info.mIntStat.value);	
				}
				NoGameCenter.sInstance.ReportScore(info.mIntStat.value, info.mLeaderboardId);
			}	
			
			// An entry with both stats set reports two scores to the same leaderboard, the int
			// first and then the float.
			if (info.mFloatStat != null)
			{
				if (mIsDebugLog)
				{
					Debug.Log("LeaderboardSync:Force:" + info.mLeaderboardId + ":" + info.mFloatStat.value);	
				}
				NoGameCenter.sInstance.ReportScore(info.mFloatStat.value, info.mLeaderboardId);
			}		
		}
	}
	
	void OnDestroy()
	{
		
	}
	
	void SyncLeaderboard()
	{
		if (mIndex >= mLeaderboardInfos.Length)
		{
			return;
		}
	}
}

/// <summary>
/// Each entry pairs an optional int stat and an optional float stat with the leaderboard id they
/// are reported to.
/// </summary>
[System.Serializable]
public class LeaderboardSyncInfo
{
	public NoStatInt mIntStat;
	public NoStatFloat mFloatStat;
	public string mLeaderboardId;
}
