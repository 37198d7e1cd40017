/*
 * Bridges Google Play Games services to game-facing events under one persistent instance. Awake
 * hooks the plugin's achievement, authentication and score callbacks and then starts sign-in.
 * Plugin callbacks are passed on as the HandleAuthentication, HandleSignOut and achievement report
 * events, and mIsAuthenticated records whether authentication was seen and not yet lost. Report
 * and leaderboard calls check the plugin's live sign-in state, stop when the genuine check fails,
 * and log details only when mIsDebug is set.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/GameCenter/NoGameCenter")]
public class NoGameCenter : MonoBehaviour 
{
	public delegate void OnString(string inString);

	public delegate void OnAction();

	/// <summary>
	/// Each event starts with an empty delegate, so it can be raised without a null check when
	/// nothing has subscribed.
	/// </summary>
	public event OnAction HandleAuthentication = delegate{};

	public event OnAction HandleSignOut = delegate{};

	public event OnString HandleAchievementReportFailed = delegate {};

	public event OnString HandleAchievementReportSucceeded = delegate {};

	#region Static Variables
	public static NoGameCenter sInstance;
	#endregion

	#region Member Variables
	public bool mIsDebug;
	
	/// <summary>
	/// Set by OnAuthenticated and cleared only by OnSignedOut, so it can differ from
	/// PlayGameServices.isSignedIn until a resume check runs.
	/// </summary>
	private bool mIsAuthenticated;


	public bool isAuthenticated
	{
		get
		{
			return mIsAuthenticated;
		}
	}
	#endregion
	
	#region Unity Methods
	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
			
			PlayGameServices.setAchievementToastSettings(GPGToastPlacement.TOP_BANNER, 0);
			
			GPGManager.incrementAchievementFailedEvent += OnAchievementReportFailedAndroid;
			
			GPGManager.incrementAchievementSucceededEvent += OnAchievementReportSuccededAndroid;
			
			GPGManager.unlockAchievementFailedEvent += OnAchievementReportFailedAndroid;
			
			GPGManager.unlockAchievementSucceededEvent += OnAchievementReportSuccededAndroid;
			
			GPGManager.authenticationSucceededEvent += OnAuthenticatedAndroid;
			
			GPGManager.submitScoreFailedEvent += OnScoreSubmitFailedAndroid;
			
			GPGManager.submitScoreSucceededEvent += OnScoreSubmitSucceededAndroid;

			DontDestroyOnLoad(gameObject);
			
			Authenticate();
		}
		else
		{
			// Destroy is deferred to the end of the frame, so a duplicate still receives OnEnable
			// before it is removed.
			Destroy(gameObject);
		}
	}
	#endregion
	
	#region Public Methods
	public void Authenticate()
	{
		if (mIsDebug)
		{
			NoDebug.Log("NoGameCenter: Authenticate");
		}
		// In the editor, authentication is marked done at once, and the plugin call below still
		// runs.
		if (Application.isEditor)
		{
			OnAuthenticated();
		}
		PlayGameServices.authenticate();
	}
	
	void OnAuthenticated()
	{
		if (mIsDebug)
		{
			NoDebug.Log("NoGameCenter: Authenticated");
		}
		mIsAuthenticated = true;
		// The flag is set before the event is raised, so handlers read isAuthenticated as true.
		HandleAuthentication();
	}
	
	void OnAuthenticatedAndroid(string inString)
	{
		OnAuthenticated();	
	}
	
	void OnAchievementReportSucceded(string inString)
	{
		if (mIsDebug)
		{
			NoDebug.Log("NoGameCenter: OnAchievementReportSucceded: " + inString);
		}
		HandleAchievementReportSucceeded(inString);
	}
	
	void OnAchievementReportFailed(string inString)
	{
		if (mIsDebug)
		{
			NoDebug.Log("NoGameCenter: OnAchievementReportFailed: " + inString);
		}
		HandleAchievementReportFailed(inString);
	}
	
	void OnAchievementReportSuccededAndroid(string inAchievementId, bool inIsNewlyUnlocked)
	{
		if (mIsDebug)
		{
			NoDebug.Log("NoGameCenter: OnAchievementReportSuccededAndroid: " + inAchievementId + " : " + inIsNewlyUnlocked);
		}
		// Only the achievement id is forwarded; the newly-unlocked flag here, and the error text
		// in the failure handler, appear only in the debug log.
		HandleAchievementReportSucceeded(inAchievementId);	
	}
	
	void OnAchievementReportFailedAndroid(string inAchievementId, string inError)
	{
		if (mIsDebug)
		{
			NoDebug.Log("NoGameCenter: OnAchievementReportFailedAndroid: " + inAchievementId + " : " + inError);
		}
		HandleAchievementReportFailed(inAchievementId);	
	}
	
	void OnApplicationPause(bool inIsPaused)
	{
		// On resume, a player who was authenticated but is no longer signed in with the plugin
		// raises HandleSignOut.
		if (!inIsPaused)
		{	
			if (mIsAuthenticated)
			{
				if(!PlayGameServices.isSignedIn())
				{
					OnSignedOut();
				}
			}
		}
	}
	
	void OnEnable()
	{
		// This also runs right after Awake on the first enable, so sign-in can be requested twice
		// while the player is not yet signed in.
		if(!PlayGameServices.isSignedIn())
		{
			Authenticate();
		}
	}
	
	void OnScoreSubmitFailedAndroid(string inLeaderboardId, string inError)
	{
		if (mIsDebug)
		{
			Debug.Log("NoGameCenter: OnScoreSubmitFailedAndroid: " + inLeaderboardId);
		}
	}
	
	void OnScoreSubmitSucceededAndroid(string inString, System.Collections.Generic.Dictionary<string,object> inDictionary)
	{
		if (mIsDebug)
		{
			Debug.Log("NoGameCenter: OnScoreSubmitSucceededAndroid: " + inString);
		}
	}
	
	void OnSignedOut()
	{	
		// The guard makes HandleSignOut fire once for each authenticated period.
		if (!mIsAuthenticated)
		{
			return;
		}
		mIsAuthenticated = false;
		HandleSignOut();
	}
	
	public void OpenLeaderboard(string inLeaderboardName, LeaderboardTimeScope inTimeScope)
	{
		int scope = 0;
		
		// The incoming scope is shifted up by one before the cast, so value 0 becomes GPG time
		// scope value 1.
		scope = (int)inTimeScope + 1;
		
		if (PlayGameServices.isSignedIn())
		{
			// An empty name opens the list of all leaderboards instead of a single one.
			if (inLeaderboardName == string.Empty)
			{
				if (mIsDebug)
				{
					Debug.Log("NoGameCenter: OpenLeaderboards: ShowLeaderboards");
				}
				PlayGameServices.showLeaderboards();
			}
			else
			{
				if (mIsDebug)
				{
					Debug.Log("NoGameCenter: OpenLeaderboard: " + inLeaderboardName + " : " + inTimeScope);
				}
				
				PlayGameServices.showLeaderboard(inLeaderboardName, (GPGLeaderboardTimeScope)scope);
			}
		}
		else
		{
			Debug.Log("OpenLeaderboardFailed: Authenticate");
			// When the player is not signed in, no leaderboard is shown and sign-in starts
			// instead.
			PlayGameServices.authenticate();
		}
	}

	public void ReportAchievement(string inId, double inProgress)
	{
		if (Application.genuineCheckAvailable && !Application.genuine)
		{
			Debug.Log("NoGameCenter: Genuine Check Failed");
			return;
		}	
			
		if (PlayGameServices.isSignedIn())
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter:ReportAchievement:" + inId + " | " + inProgress);
			}
			// Progress of 100 or more unlocks the achievement outright. Lower values are truncated
			// to int and sent as an increment, so 42.7 sends 42.
			if (inProgress >= 100)
			{
				PlayGameServices.unlockAchievement(inId, true);
			}
			else
			{
				PlayGameServices.incrementAchievement(inId, (int)inProgress);
			}
		}
		else
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter: ReportAchievement: Player Not Authenticated");
			}
		}
	}
	
	public void ResetAchievements()
	{
	}
	
	public void ReportScore(int inScore, string inLeaderboard)
	{
		// Unlike the other report methods, this one logs a genuine-check failure only when
		// mIsDebug is set.
		if (Application.genuineCheckAvailable && !Application.genuine)
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter: Genuine Check Failed");
			}
			return;
		}
			
		if (PlayGameServices.isSignedIn())
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter:ReportScore:" + inScore + " | " + inLeaderboard);
			}
			
			PlayGameServices.submitScore(inLeaderboard, inScore);
		}
		else
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter: ReportScore: Player Not Authenticated");
			}
		}
	}
	
	
	public void ReportScore(float inScore, string inLeaderboard)
	{
		if (Application.genuineCheckAvailable && !Application.genuine)
		{
			Debug.Log("NoGameCenter: Genuine Check Failed");
			return;
		}
			
		if (PlayGameServices.isSignedIn())
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter:ReportScore:" + inScore + " | " + inLeaderboard);
			}
			
			// The cast truncates toward zero, so 12.9 submits 12.
			PlayGameServices.submitScore(inLeaderboard, (long)inScore);
		}
		else
		{
			if (mIsDebug)
			{
				Debug.Log("NoGameCenter: ReportScore: Player Not Authenticated");
			}
		}
	}
	
	public void SignOut()
	{
		// mIsAuthenticated is not changed here; OnSignedOut clears it when a later resume finds
		// the player signed out.
		PlayGameServices.signOut();
	}

	public void ShowAchievementsBoard()
	{
		// Uses the cached flag, not the plugin's live state, to choose between signing in and
		// showing achievements.
		if (!mIsAuthenticated)
		{
			Authenticate();
		}
		else
		{
			Debug.Log("NoGameCenter:ShowAchievementsBoard");
			PlayGameServices.showAchievements();
		}
	}
	#endregion
}
