/*
 * Tracks one achievement as two persisted NoStatBool flags, achieved and reported, and sends
 * progress through NoGameCenter.sInstance. Awake creates both stats and keys them. Start resends
 * an achievement that is achieved but not reported, waiting for authentication if needed, and
 * subscribes to report results. Each send clears the reported flag, and only a success callback
 * for a matching id sets it back to true, so a report that was never confirmed is sent again on a
 * later Start.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoAchievement")]
public class NoAchievement : MonoBehaviour 
{
	#region Member Variables
	//iOS
	public string mID = string.Empty;
	
	//Android
	public string mAndroidID = string.Empty;

	private bool mIsListeningForAuthenticatoin;
	
	//Leave false for boss and one off achievements
	public bool mIsProgressive;
	private NoStatBool mIsAchievedStat;
	private NoStatBool mIsReportedStat;
	#endregion
	
	#region Static Methods
	/// <summary>
	/// Sends the progress to the first instance in the scene whose iOS mID equals inId. The default
	/// of 100 marks it achieved, and no match does nothing.
	/// </summary>
	public static void ReportProgress(string inId, float inProgress = 100)
	{
		NoAchievement[] achievements = FindObjectsOfType(typeof(NoAchievement)) as NoAchievement[];
		for (int i = 0; i < achievements.Length; i++)
		{
			if (achievements[i].mID == inId)
			{
				achievements[i].ReportAchieved(inProgress);
				return;
			}
		}
	}
	#endregion

	#region Used to stop looking for matches in a foreach
	public bool isAchieved
	{
		get
		{
			return mIsAchievedStat.value;
		}
	}
	#endregion
	
	#region Unity Methods
	void Awake()
	{		
		mIsAchievedStat = gameObject.AddComponent<NoStatBool>();
		mIsReportedStat = gameObject.AddComponent<NoStatBool>();
		
		// The keys come from mID on every platform, so mID "win" gives "winIsAchieved" and
		// "winIsReported".
		mIsAchievedStat.mKey = mID + "IsAchieved";
		mIsReportedStat.mKey = mID + "IsReported";
		
		mIsAchievedStat.Init();
		mIsReportedStat.Init();
	}

	void Start()
	{
		if (NoGameCenter.sInstance != null)
		{
			if (mIsAchievedStat.value && !mIsReportedStat.value)
			{
				if (NoGameCenter.sInstance.isAuthenticated)
				{
					ReportAchieved(100);		
				}
				else
				{
					// Remembered so that OnAuthentication and OnDestroy remove only a handler that
					// was actually added.
					mIsListeningForAuthenticatoin = true;
					NoGameCenter.sInstance.HandleAuthentication += OnAuthentication;	
				}
			}
		}
		
		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.HandleAchievementReportFailed += OnReportFailed;
			NoGameCenter.sInstance.HandleAchievementReportSucceeded += OnReportSucceeded;
		}
	}	
	
	void OnAuthentication()
	{
		ReportAchieved(100.0f);
				
		if (mIsListeningForAuthenticatoin)
		{
			if (NoGameCenter.sInstance != null)
			{
				mIsListeningForAuthenticatoin = false;
				NoGameCenter.sInstance.HandleAuthentication -= OnAuthentication;	
			}
		}
	}
	
	void OnDestroy()
	{
		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.HandleAchievementReportFailed -= OnReportFailed;
			NoGameCenter.sInstance.HandleAchievementReportSucceeded -= OnReportSucceeded;
		
			if (mIsListeningForAuthenticatoin)
			{
				NoGameCenter.sInstance.HandleAuthentication -= OnAuthentication;
			}
		}
	}
	
	void OnReportSucceeded(string inString)
	{
		// Report callbacks may carry either platform's id, so both mID and mAndroidID count as a
		// match.
		if (inString != mID && inString != mAndroidID)
		{
			return;
		}
		
		mIsReportedStat.SetStat(true, true);
	}
	
	void OnReportFailed(string inString)
	{
		if (inString != mID && inString != mAndroidID)
		{
			return;
		}
		
		mIsReportedStat.SetStat(false, true);
	}
	#endregion

	#region Public Methods
	public void Report(double inProgress)
	{
		ReportAchieved(inProgress);
	}
	#endregion
	
	#region Private Methods
	void ReportAchieved(double inProgress)
	{
		string theId = mID;
		// Android sends mAndroidID, and every other platform sends mID.
		if (Application.platform == RuntimePlatform.Android)
		{
			theId = mAndroidID;	
		}
		// Progress below 100 is only forwarded and never sets the achieved flag.
		if (inProgress >= 100)
		{
			mIsAchievedStat.SetStat(true, true);
			Debug.Log("NoAchievement:" + mID + " Achieved!");
		}
		
		// Cleared before sending, so a report with no success callback is sent again by Start.
		mIsReportedStat.SetStat(false, true);
		
		if (NoGameCenter.sInstance != null)
		{
			NoGameCenter.sInstance.ReportAchievement(theId, inProgress);
		}
	}
	#endregion
}
