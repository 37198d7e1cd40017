/*
 * Drives the game's menus end to end through Host. Each test starts on its own prefs file, waits
 * past the splash into the Hub, then taps buttons, presses keys and waits, asserting on the loaded
 * level, button display modes, text meshes and static service fields. NewPrefs gives an empty
 * start, while SavedPrefs lets a test write values before Host.Start reads the file. StartAtHub
 * and Buy wrap the shared sequences. Tests that set GoogleIAB.sIsPaid put it back and clear sOwned
 * in finally, so each later test begins with unpaid billing whether or not its asserts pass.
 */
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The menu jobs G1-G5 and G16, run from "Splash" through the host's levels, taps, keys and waits.
public class HostMenuTests
{
	// A fresh PlayerPrefs file of the test's own.
	static string NewPrefs([CallerMemberName] string test = "")
	{
		// The CallerMemberName argument is the calling test's name, so G3 writes
		// "redline-G3_CoinPopupBuyFailsWhileUnpaidAndCloseReturnsToEachMenu.json" in the temp
		// folder and no two tests share a file.
		string prefs = Path.Combine(Path.GetTempPath(), "redline-" + test + ".json");
		// File.Delete does not throw when the file is absent, so first runs and reruns both start
		// with no saved values.
		File.Delete(prefs);
		return prefs;
	}

	// A prefs file holding what earlier runs saved (the world is reset first, or its stats would save over it).
	static string SavedPrefs([CallerMemberName] string test = "")
	{
		Engine.Reset();
		string prefs = NewPrefs(test);
		// Pointing PlayerPrefs at the file now makes the caller's SetInt and Save calls land in
		// the same file it then hands to Host.Start.
		PlayerPrefs.UseFile(prefs);
		return prefs;
	}

	static void StartAtHub(string prefs)
	{
		Host.Start(prefs);
		// 1.1 s clears the splash, which G1 shows switching between 1.0 and 1.05 s.
		Host.Wait(1.1f);
		Assert.Equal("Hub", Application.loadedLevelName);
	}

	/// <summary>
	/// Throws if the button is absent, so tests check absence with FindButton and Assert.Null
	/// instead.
	/// </summary>
	static NoButton.DisplayMode Mode(string button) { return Host.FindButton(button).mMode; }
	/// <summary>
	/// GameObject.Find takes a bare name or a slash path; G16 passes full paths.
	/// </summary>
	static string Text(string name) { return GameObject.Find(name).GetComponent<tk2dTextMesh>().text; }
	static bool IsShown(string path) { return GameObject.Find(path) != null; }

	// Buys through the coin popup; billing answers on the next frames.
	static void Buy(string button)
	{
		Assert.True(Host.Tap("Coin"));
		Assert.True(Host.Tap(button));
		// The popup reads "Success" after 0.1 s, but Close only appears about a second later (G3
		// finds it missing while processing), hence the further 1.05 s wait before tapping it.
		Host.Wait(0.1f);
		Assert.Equal("Success", Text("Message"));
		Host.Wait(1.05f);
		Assert.True(Host.Tap("Close"));
	}

	[Fact]
	public void G1_SplashLoadsHubAfterOneSecondAndItsServicesStay()
	{
		Host.Start(NewPrefs());
		// The two waits bracket the switch: still Splash at 1.0 s, Hub by 1.05 s.
		Host.Wait(1f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.Wait(0.05f);
		Assert.Equal("Hub", Application.loadedLevelName);
		// Each service's static instance must still be set after the splash level has been
		// replaced by the Hub.
		foreach (Object service in new Object[] { InAppPurchase.sInstance, NoStoreKit.sInstance, NoChartboost.sInstance, NoMetrics.sInstance, NoGameCenter.sInstance, NoMusic.sInstance, NoStats.sInstance }) Assert.True(service != null);
	}

	[Fact]
	public void G2_HubShowsCoinsKeepsTogglesOpensLinksAndAsksForAReview()
	{
		string prefs = SavedPrefs();
		PlayerPrefs.SetInt("LaunchCount", 2);
		// Coins are written through NoEncryption rather than plain PlayerPrefs.
		NoEncryption.SetInt("Coins", 1234);
		PlayerPrefs.Save();
		// sIsFirstStart is private and static, so it keeps its value across tests in one process;
		// reflection sets it back to true so NoReview acts as on a fresh launch.
		FieldInfo firstStart = typeof(NoReview).GetField("sIsFirstStart", BindingFlags.NonPublic | BindingFlags.Static);
		firstStart.SetValue(null, true);
		// sOpenedUrls records every opened link in order; clearing it lets the asserts below count
		// from index 0.
		Application.sOpenedUrls.Clear();
		StartAtHub(prefs);

		// Third launch: the review prompt hides the menu; the back key declines it.
		Assert.Equal(NoButton.DisplayMode.kOff, Mode("Coin"));
		Assert.Null(Host.FindButton("Redline"));
		Host.Key("Escape", TextWriter.Null);
		Assert.Null(Host.FindButton("ReviewAccept"));
		Assert.True(NoStatBool.Find("IsReviewed").value);
		Assert.Equal("1,234", Text("CoinText"));
		Assert.Equal(NoButton.DisplayMode.kOn, Mode("Redline"));
		Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("Rally"));
		// Tapping the disabled Rally button does nothing, so the level stays Hub.
		Host.Tap("Rally");
		Assert.Equal("Hub", Application.loadedLevelName);

		Assert.True(NoMusic.sInstance.isMusicLoaded && NoMusic.sInstance.audio.isPlaying);
		Host.Tap("Music");
		Host.Tap("Sound");
		// Switching both toggles off stops the music that was playing.
		Assert.False(NoMusic.sInstance.audio.isPlaying);
		foreach (string link in new[] { "MusicBy", "Facebook", "Twitter", "MoreGames" }) Host.Tap(link);
		Assert.Equal(new[] { "http://www.game-studio.example/redline/8BitWeapon.html", "http://www.facebook.com/prisavio", "http://www.twitter.com/prisavio", "market://search?q=pub:Prisavio" }, Application.sOpenedUrls);

		// The toggles are kept over a restart; accepting a review opens the store page.
		firstStart.SetValue(null, true);
		// The restart reuses the same prefs, so the stats are set back to a third launch with no
		// review given, while the music and sound toggles come from the saved file.
		NoStatInt.Find("LaunchCount").SetStat(2);
		NoStatBool.Find("IsReviewed").SetStat(false);
		StartAtHub(prefs);
		Assert.False(Host.FindButton("Music").isToggleOn || Host.FindButton("Sound").isToggleOn || NoMusic.sInstance.audio.isPlaying);
		Host.Tap("ReviewAccept");
		// Index 4 follows the four link URLs from the first run, since the list is not cleared
		// before the restart.
		Assert.Equal("market://details?id=com.prisavio.redline", Application.sOpenedUrls[4]);
		Host.Tap("Redline");
		Assert.Equal("Redline", Application.loadedLevelName);
	}

	[Fact]
	public void G3_CoinPopupBuyFailsWhileUnpaidAndCloseReturnsToEachMenu()
	{
		StartAtHub(NewPrefs());
		// Billing is unpaid while product 1 is available, so the failure comes from billing alone.
		Assert.True(GoogleIAB.sIsPaid == false && NoStoreKit.sInstance.mProductInfos[1].mIsAvailable);
		foreach (string level in new[] { "Hub", "Redline", "Rally" })
		{
			// The run already starts in Hub; the other menus are loaded directly.
			if (level != "Hub") Engine.LoadLevelNow(level);
			// Pack1 lives on the popup, so tapping it before the popup opens fails.
			Assert.False(Host.Tap("Pack1"));
			Assert.True(Host.Tap("Coin"));
			Assert.Equal(NoButton.DisplayMode.kOff, Mode("Coin"));
			Assert.True(Host.Tap("Pack1"));
			Assert.Equal("Processing", Text("Message"));
			Assert.Null(Host.FindButton("Close"));
			// The unpaid answer arrives one frame after the request.
			Host.Frame();
			Assert.Equal("Fail", Text("Message"));
			Host.Wait(1.05f);
			Assert.True(Host.Tap("Close"));
			Assert.Equal(NoButton.DisplayMode.kOn, Mode("Coin"));
			// A failed purchase leaves the coins at 0.
			Assert.Equal(0, InAppPurchase.sInstance.mCoinStat.value);
		}
	}

	[Fact]
	public void G4_RedlineScrollsCarsUnlocksWithCoinsAndPlaysAfterTheTutorial()
	{
		StartAtHub(NewPrefs());
		Host.Tap("Redline");
		Host.Tap("Back");
		Assert.Equal("Hub", Application.loadedLevelName);
		Host.Tap("Redline");
		// The first car's position shows how far the row has scrolled.
		Transform firstCar = GameObject.Find("/Main/Cars/DefaultBlue").transform;

		Host.Tap("CarLeft");
		// CarLeft on the first car does nothing: the row stays at x 0.
		Assert.Equal(0f, firstCar.position.x);
		Assert.True(IsShown("/Main/Stars/StarOn0") && IsShown("/Main/Stars/StarOff1") && !IsShown("/Main/Stars/StarOn1"));
		Host.Tap("CarRight");
		// Each scroll gets 0.3 s to finish before the stars are checked.
		Host.Wait(0.3f);
		Assert.True(IsShown("/Main/Stars/StarOn1") && IsShown("/Main/Stars/StarOff2"));
		Assert.Equal("250", Text("PriceOn"));
		Host.Tap("Unlock");
		// With no coins, Unlock leaves Play disabled.
		Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("Play"));
		Host.Tap("CarRight");
		Host.Wait(0.3f);
		Host.Tap("CarRight");
		Host.Wait(0.3f);
		// Three taps right in all have moved the first car to x -4, compared to 3 decimal places.
		Assert.Equal(-4f, firstCar.position.x, 3);
		Assert.True(IsShown("/Main/Stars/StarOn2"));

		InAppPurchase.sInstance.mCoinStat.SetStat(600);
		Assert.Equal("600", Text("CoinText"));
		// 600 coins less this car's price leaves 100, so the unlock took 500.
		Host.Tap("Unlock");
		Assert.Equal(100, InAppPurchase.sInstance.mCoinStat.value);
		Assert.Equal(NoButton.DisplayMode.kOn, Mode("Play"));

		Host.Tap("Play");
		Assert.Equal("Redline", Application.loadedLevelName);
		// Play stays in Redline and shows the tutorial, with Back switched off until it is closed.
		Assert.Equal(NoButton.DisplayMode.kOff, Mode("Back"));
		Host.Tap("TutorialContinue");
		Assert.Equal("Loader", Application.loadedLevelName);
		// Continuing sets the selected car's prefab and goes to Loader, which loads Game on the
		// next frame.
		Assert.Equal("TruckGreen", Config.sCarPrefabName);
		Host.Frame();
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void G5_LoaderLoadsTheLevelNoLoaderNames()
	{
		StartAtHub(NewPrefs());
		// NoLoader.sLevelName is static and set before Loader loads, so the next frame takes it to
		// Redline.
		NoLoader.sLevelName = "Redline";
		Engine.LoadLevelNow("Loader");
		Host.Frame();
		Assert.Equal("Redline", Application.loadedLevelName);
	}

	[Fact]
	public void PaidPurchasesAddCoinsAndUnlockRally()
	{
		// Paid billing lasts only for this test; finally puts it back and drops owned items even
		// if an assert fails.
		GoogleIAB.sIsPaid = true;
		try
		{
			StartAtHub(NewPrefs());
			Buy("Pack1");
			// Pack1 adds 299 coins to an empty wallet and turns ads off.
			Assert.Equal("299", Text("CoinText"));
			Assert.False(NoChartboost.sInstance.mIsAdsOn);
			Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("Rally"));
			Buy("BuyRally");
			Assert.Equal(NoButton.DisplayMode.kOn, Mode("Rally"));
			Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("RallyUnlock"));
			// The Rally purchase leaves the coins at 299, so it takes none, and RallyUnlock is
			// disabled once Rally is owned.
			Assert.Equal(299, InAppPurchase.sInstance.mCoinStat.value);
		}
		finally
		{
			GoogleIAB.sIsPaid = false;
			GoogleIAB.sOwned.Clear();
		}
	}

	[Fact]
	public void G16_RallyShowsTracksSelectsOneAndGoesBack()
	{
		string prefs = SavedPrefs();
		// Two stars are saved for Track1 before the Hub reads the prefs.
		PlayerPrefs.SetInt("Track1Stars", 2);
		PlayerPrefs.Save();
		GoogleIAB.sIsPaid = true;
		try
		{
			StartAtHub(prefs);
			Buy("BuyRally");
		}
		finally
		{
			GoogleIAB.sIsPaid = false;
			GoogleIAB.sOwned.Clear();
		}
		Host.Tap("Rally");
		Assert.Equal("Rally", Application.loadedLevelName);
		// The Rally menu switches the music clip to Music2.
		Assert.Equal("Music2", NoMusic.sInstance.audio.clip.name);
		// A frame passes before the star display is checked.
		Host.Frame();
		Assert.True(IsShown("/RallyMain/TrackButtons/Track1/Info/StarOn1") && !IsShown("/RallyMain/TrackButtons/Track1/Info/StarOn2") && !IsShown("/RallyMain/TrackButtons/Track0/Info/StarOn0"));
		// Play appears only after a track is chosen.
		Assert.Null(Host.FindButton("Play"));

		Host.Tap("Track1");
		// Track1 has no saved time.
		Assert.Equal("No Time", Text("/RallyMain/TrackInfo/Time"));
		Assert.Equal("Hills", Text("/RallyMain/TrackInfo/Label"));
		Assert.True(IsShown("/RallyMain/TrackInfo/StarOn1") && !IsShown("/RallyMain/TrackInfo/StarOn2"));
		Assert.Equal("Track1", Config.sMapName);
		Assert.Equal(NoButton.DisplayMode.kOn, Mode("Play"));
		// Choosing a track sets Config.sMapName for the race and hides the track list.
		Assert.Null(Host.FindButton("Track0"));

		Host.Tap("Back");
		// Back returns to the list with no track chosen, so Play is hidden again.
		Assert.Null(Host.FindButton("Play"));
		Host.Tap("BackHub");
		Assert.Equal("Hub", Application.loadedLevelName);
	}
}
