// Stand-in for Prime31's Chartboost plug-in for Android (ChartboostAndroid, ChartboostAndroidManager): not Prime31's code, ads that are cached and shown only in the log.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ChartboostAndroid
{
	public static bool sIsInitialized;
	public static string sAppId;
	public static string sAppSignature;
	public static readonly HashSet<string> sCachedInterstitials = new HashSet<string>();
	public static readonly List<string> sShownInterstitials = new List<string>();
	public static readonly HashSet<string> sCachedMoreApps = new HashSet<string>();
	public static int sMoreAppsShownCount;

	public static void init(string appId, string appSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		sAppId = appId;
		sAppSignature = appSignature;
		sIsInitialized = true;
		Debug.Log("Chartboost: init: " + appId);
	}

	public static void cacheInterstitial(string location)
	{
		if (!sIsInitialized)
		{
			Debug.Log("Chartboost: cacheInterstitial: " + location + ": not initialized");
			PluginEvents.Post(() => ChartboostAndroidManager.RaiseDidFailToCacheInterstitial(location));
			return;
		}
		sCachedInterstitials.Add(location);
		Debug.Log("Chartboost: cacheInterstitial: " + location);
		PluginEvents.Post(() => ChartboostAndroidManager.RaiseDidCacheInterstitial(location));
	}

	/// <summary>
	/// No ad is displayed: the finish event with reason "dismiss" is posted at once, even for a
	/// location never cached, whereas the real plug-in raises it only after the user leaves the ad.
	/// </summary>
	public static void showInterstitial(string location)
	{
		bool wasCached = sCachedInterstitials.Remove(location);
		sShownInterstitials.Add(location);
		Debug.Log("Chartboost: showInterstitial: " + location + (wasCached ? " (cached)" : " (loaded on demand)"));
		PluginEvents.Post(() => ChartboostAndroidManager.RaiseDidFinishInterstitial(location, "dismiss"));
	}

	public static void cacheMoreApps(string location)
	{
		sCachedMoreApps.Add(location);
		Debug.Log("Chartboost: cacheMoreApps: " + location);
	}

	/// <summary>
	/// Nothing is displayed and no event is raised; the call is only counted and logged.
	/// </summary>
	public static void showMoreApps(string location)
	{
		sMoreAppsShownCount++;
		Debug.Log("Chartboost: showMoreApps: " + location + (sCachedMoreApps.Contains(location) ? " (cached)" : " (loaded on demand)"));
	}
}

public static class ChartboostAndroidManager
{
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string> didFailToCacheInterstitialEvent;
	// location, reason ("dismiss", "close" or "click")
	public static event Action<string, string> didFinishInterstitialEvent;

	internal static void RaiseDidCacheInterstitial(string location) { var h = didCacheInterstitialEvent; if (h != null) h(location); }
	internal static void RaiseDidFailToCacheInterstitial(string location) { var h = didFailToCacheInterstitialEvent; if (h != null) h(location); }
	internal static void RaiseDidFinishInterstitial(string location, string reason) { var h = didFinishInterstitialEvent; if (h != null) h(location, reason); }
}
