using UnityEngine;
using System.Collections.Generic;

#if (UNITY_IPHONE && !UNITY_EDITOR) || (UNITY_IPHONE && UNITY_EDITOR_OSX)
#endif

[AddComponentMenu("Prisavio/Metrics/NoMetrics")]
public class NoMetrics : MonoBehaviour
{
	public static NoMetrics sInstance;
	
	#region Member Variables
	public string mAPIKey = string.Empty;
	
	public string mAPIKeyAndroid = string.Empty;
	
	bool mIsAndroidSessionStarted = false;
	#endregion
	
	#region Public Methods
	public static void EndTimedEvent(string eventName)
	{
		Debug.Log("NoMetric:EndTimed:" + eventName);
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	public static void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("NoMetric:EndTimed:" + eventName);
		FlurryAndroid.endTimedEvent(eventName, parameters);
	}
	
	public static string GetStringValueRange(int inValue, int inDistance)
	{
		string theString = string.Empty;
		int a = (inValue / inDistance) * inDistance;
		int b = a + inDistance;
	
		theString = a.ToString() + "-" + b.ToString();
		
		return theString;
	}
	
	public static void LogEvent(string eventName, bool isTimed = false)
	{
		Debug.Log("NoMetric:" + eventName);
		FlurryAndroid.logEvent(eventName, isTimed);
	}
	
	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Debug.Log("NoMetric:" + eventName);
		FlurryAndroid.logEvent(eventName, parameters, isTimed);
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (sInstance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		mIsAndroidSessionStarted = true;

		FlurryAndroid.onStartSession(mAPIKeyAndroid, false, false);
	}

	void OnApplicationPause(bool inIsPaused)
	{
		if (inIsPaused)
		{
			Debug.Log("NoMetric:Android:EndSession");
			mIsAndroidSessionStarted = false;
			FlurryAndroid.onEndSession();	
		}
		else if (!mIsAndroidSessionStarted)
		{
			mIsAndroidSessionStarted = true;
			FlurryAndroid.onStartSession(mAPIKeyAndroid, false, false);
		}	
	}
	#endregion
	
	#region Private Methods
	void OnDestroy()
	{
		if (mIsAndroidSessionStarted)
		{
			Debug.Log("NoMetric:Android:EndSession");
			mIsAndroidSessionStarted = false;
			FlurryAndroid.onEndSession();	
		}
	}
	#endregion
}
