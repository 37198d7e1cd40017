/*
 * Wraps the Chartboost Android plugin as one persistent scene object that sets up the SDK, keeps
 * interstitial and more-apps content cached for one location, and limits how often interstitials
 * are shown. Awake initializes the SDK and subscribes to its events before it requests caches.
 * Each finished interstitial triggers a new cache request. Both ShowInterstitial overloads go
 * through CanShowAd, which keeps its counter in PlayerPrefs, so the limit carries across sessions.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Chartboost/NoChartboost")]
public class NoChartboost : MonoBehaviour
{
	public static NoChartboost sInstance;
	
	public bool mIsInterstitialShownOnStart;
	
	public bool mIsAdsOn = true;
	
	public bool mIsMoreAppsCached = true;
	
	public bool mIsInterstitialCached = true;
	
	/// <summary>
	/// Number of show requests needed for each interstitial actually shown; see CanShowAd.
	/// </summary>
	public int mRequestCount = 1;
	
	public string mLocation = "Results";

	public string mAppId = string.Empty;
	
	public string mAppIdAndroid = string.Empty;

	public string mAppSignature = string.Empty;
	
	public string mAppSignatureAndroid = string.Empty;
	
	void Awake()
	{
		if (sInstance == null)
		{
			sInstance = this;
			DontDestroyOnLoad(gameObject);
			
			if (mAppId == string.Empty || mAppSignature == string.Empty)
			{
				Debug.LogWarning("NoChartboost: iOS AppId and AppSignature Not Setup");
			}
			
			if (mAppIdAndroid == string.Empty || mAppSignatureAndroid == string.Empty)
			{
				Debug.LogWarning("NoChartboost: Android AppId and AppSignature Not Setup");
			}
		
			// The warnings above do not stop initialization, so the SDK receives the Android
			// values as they stand.
			ChartboostAndroid.init(mAppIdAndroid, mAppSignatureAndroid, true);
			
			// Listen to all impression-related events
			ChartboostAndroidManager.didFinishInterstitialEvent += OnInterstitialFinished;	
			ChartboostAndroidManager.didCacheInterstitialEvent += OnInterstitialCached;
			ChartboostAndroidManager.didFailToCacheInterstitialEvent += OnInterstitialCacheFailed;
			
			if (mIsInterstitialCached)
			{
				ChartboostAndroid.cacheInterstitial(mLocation);	
			}
			
			if (mIsMoreAppsCached)
			{
				ChartboostAndroid.cacheMoreApps(mLocation);
			}
	
			if (mIsInterstitialShownOnStart)
			{
				ShowInterstitial();
			}
		}
		else
		{
			// A later copy is destroyed at once, so only the first instance holds the event
			// subscriptions.
			DestroyImmediate(gameObject);	
		}
	}
	
	bool CanShowAd()
	{
		if (mIsAdsOn)
		{
			// Example with mRequestCount 3: the stored count goes 0 to 1 (false), then 1 to 2
			// (false), then reaches 3, which is not below 3, so the method returns true and stores
			// 0. One request in three shows an ad, and with the default of 1 every request passes.
			int count = PlayerPrefs.GetInt("NoChartboostRequests", 0); 
		
			count ++;
		
			if (count < mRequestCount)
			{
				Debug.Log("NoChartboost:CanShowAd:False");
		
				PlayerPrefs.SetInt("NoChartboostRequests", count);
			
				return false;
			}
		
			Debug.Log("NoChartboost:CanShowAd:True");
			count = 0;
			PlayerPrefs.SetInt("NoChartboostRequests", count);
			return true;
		}
		
		Debug.Log("NoChartboost:CanShowAd:False");
		return false;
	}
	
	void OnInterstitialCached(string inLocation)
	{
		Debug.Log("NoChartboost: OnInterstitialCached: " + inLocation);
	}
	
	void OnInterstitialCacheFailed(string inLocation)
	{
		Debug.Log("NoChartboost: OnInterstitialCacheFailed: " + inLocation);
	}
	
	void OnInterstitialFinished(string inLocation, string inReason)
	{
		// Re-caching after each finish keeps a fresh interstitial ready for the next show.
		if (mIsInterstitialCached)
		{
			ChartboostAndroid.cacheInterstitial(mLocation);
		}
	}
	
	public void ShowInterstitial()
	{
		if (!CanShowAd())
		{
			return;
		}
		
		Debug.Log("NoChartboost: ShowInterstitial: " + mLocation);
		ChartboostAndroid.showInterstitial(mLocation);
	}

	public void ShowInterstitial(string inLocation)
	{
		if (!CanShowAd())
		{
			return;
		}
		
		Debug.Log("NoChartboost: ShowInterstitial: " + inLocation);
		ChartboostAndroid.showInterstitial(inLocation);
	}
	
	public void ShowMore()
	{
		// More-apps requests skip CanShowAd and do not touch the request counter.
		ChartboostAndroid.showMoreApps(mLocation);	
	}
}
