/*
 * Runs framework components end to end. Every test starts with Begin and builds GameObjects as a
 * scene would. It then advances 1/60 s frames while feeding taps, keys, waits or raw touches.
 * Last, it asserts on state recorded by the platform classes, such as PlayerPrefs, submitted
 * scores, shown ads, logged events, opened URLs, audio sources and the loaded level. Tests with
 * buttons create the camera from Cam before the buttons, and world points are turned into screen
 * touches through it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// S1-S4, S7, S8 and F1-F7: each framework component attached to GameObjects by the test, as a caller would,
// and driven through the stand-in's Input and frames.
public partial class FrameworkTests
{
	/// <summary>
	/// Every test shares one prefs file in the temp folder. Begin deletes it so no values carry
	/// over, and File.Delete does nothing when the file is absent.
	/// </summary>
	static readonly string sPrefs = Path.Combine(Path.GetTempPath(), "redline-framework-prefs.json");

	static void Begin()
	{
		Engine.Reset();
		File.Delete(sPrefs);
		PlayerPrefs.UseFile(sPrefs);
	}

	/// <summary>
	/// Each frame is 1/60 s, so six frames are 0.1 s.
	/// </summary>
	static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(1f / 60f); }

	// Orthographic size 5 on 480x320: the screen is 15 x 10 world units around the origin.
	static NoScreenSpaceCamera Cam() { return new GameObject("Cam", typeof(Camera), typeof(NoScreenSpaceCamera)).GetComponent<NoScreenSpaceCamera>(); }

	// A component whose fields are set before its Awake, as a scene or prefab holds them.
	static T Make<T>(Action<T> set) where T : Component
	{
		return Engine.Build(() => { T c = new GameObject(typeof(T).Name).AddComponent<T>(); set(c); return c; });
	}

	// A 1x1 NoButton at (x, 0) with the components add attaches.
	static GameObject Btn(string name, float x, Action<GameObject> add)
	{
		return Make<NoButton>(b =>
		{
			b.name = name;
			b.mSize = Vector2.one;
			b.transform.position = new Vector3(x, 0f, 0f);
			add?.Invoke(b.gameObject);
		}).gameObject;
	}

	/// <summary>
	/// Sets one touch at screen pixels. It stays down through the following frames until the next
	/// SetTouches call replaces or lifts it.
	/// </summary>
	static void Touch(float x, float y) { Input.SetTouches(new Touch { position = new Vector2(x, y) }); }

	// A touch at a world point for one frame, then lifted.
	static void TapAt(NoScreenSpaceCamera cam, float x, float y)
	{
		Input.SetTouches(new Touch { position = cam.GetScreenPos(new Vector3(x, y, 0f)) });
		Frames(1);
		Input.SetTouches();
		Frames(1);
	}

	/// <summary>
	/// Swaps Console.Out for a buffer while action runs and restores it in finally, even when
	/// action throws. Carriage returns are stripped so checks see only \n line ends.
	/// </summary>
	static string Out(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(old); }
		return log.ToString().Replace("\r", "");
	}

	/// <summary>
	/// Returns the items appended after count, a length recorded before the action under test;
	/// count 3 on a list of 5 gives its last 2.
	/// </summary>
	static List<T> Since<T>(List<T> list, int count) { return list.GetRange(count, list.Count - count); }

	[Fact]
	public void S1_StatsSurviveARestartAndCloudDeleteResets()
	{
		Begin();
		// Registering the stat prefabs and creating NoStats in one action lets the test run the
		// same start-up again after Engine.Reset, as a relaunch.
		Action start = () =>
		{
			Engine.RegisterResource("Stats/Sound", () => Make<NoStatBool>(s => { s.mKey = "sound"; s.mIsEncrypted = s.mInitialBool = true; }).gameObject);
			Engine.RegisterResource("Stats/Best", () => Make<NoStatFloat>(s => { s.mKey = "best"; s.mInitialFloat = 1.5f; }).gameObject);
			Engine.RegisterResource("Stats/Name", () => Make<NoStatString>(s => { s.mKey = "name"; s.mIsEncrypted = true; s.mInitialString = "anon"; }).gameObject);
			new GameObject("Stats").AddComponent<NoStats>();
		};
		start();
		NoStats stats = NoStats.sInstance;
		Assert.True(stats.GetBoolStat("sound").value);
		stats.GetBoolStat("sound").value = false;
		stats.GetFloatStat("best").SetStat(2.25f);
		stats.GetStringStat("name").SetStat("Ann");
		// A key held by a bool stat gives null when asked for as an int stat.
		Assert.Null(stats.GetIntStat("sound"));

		Engine.Reset();
		PlayerPrefs.UseFile(sPrefs);
		// The name stat is encrypted, so the stored string must not read back as plain Ann.
		Assert.NotEqual("Ann", PlayerPrefs.GetString("name"));
		start();
		stats = NoStats.sInstance;
		string name = null;
		// Subscribed before any frame runs, the handler is expected to see the restored Ann by the
		// end of one frame.
		stats.GetStringStat("name").HandleStatChanged += s => name = s;
		Frames(1);
		Assert.True(name == "Ann" && !stats.GetBoolStat("sound").value && stats.GetFloatStat("best").value == 2.25f);

		Cam();
		Btn("Delete", 0f, go => go.AddComponent<NoCloudDelete>());
		Frames(1);
		// The delete button puts every stat back to its initial value (anon, true, 1.5) and
		// removes the saved best key.
		Host.Tap("Delete");
		Assert.True(name == "anon" && stats.GetBoolStat("sound").value && stats.GetFloatStat("best").value == 1.5f);
		Assert.False(PlayerPrefs.HasKey("best"));
	}

	[Fact]
	public void S2_GameCenterReportsOpensBoardsAndSignsOut()
	{
		Begin();
		// Starts signed out. The check after one frame expects NoGameCenter to be authenticated by
		// then.
		PlayGameServices.signOut();
		Cam();
		NoGameCenter center = new GameObject("GameCenter").AddComponent<NoGameCenter>();
		NoAchievement achievement = Make<NoAchievement>(a => { a.mID = "first"; a.mAndroidID = "and.first"; });
		Btn("Boards", -3f, go => go.AddComponent<NoGameCenterLeaderboardButton>().mLeaderboardIdAndroid = "and.best");
		Btn("Achievements", -1f, go => go.AddComponent<NoGameCenterAchievementButton>());
		Btn("SignOut", 1f, go => go.AddComponent<NoGameCenterSignOutButton>());
		Frames(1);
		Assert.True(center.isAuthenticated);

		NoStatInt best = Make<NoStatInt>(s => s.mInitialInt = 42);
		NoGameCenterLeaderboardSync sync = new GameObject("Sync").AddComponent<NoGameCenterLeaderboardSync>();
		// With kAlways the int stat's 42 must be the last score submitted to and.best within two
		// frames.
		sync.mSyncCondition = NoGameCenterLeaderboardSync.SyncConditions.kAlways;
		sync.mLeaderboardInfos = new[] { new LeaderboardSyncInfo { mIntStat = best, mLeaderboardId = "and.best" } };
		NoAchievement.ReportProgress("first");
		Frames(2);
		Assert.Equal(new KeyValuePair<string, long>("and.best", 42), PlayGameServices.sSubmittedScores[PlayGameServices.sSubmittedScores.Count - 1]);
		// Reporting also records the achievement in PlayerPrefs under its id followed by
		// IsReported.
		Assert.True(achievement.isAchieved && PlayerPrefs.GetInt("firstIsReported") == 1);

		// The board and achievement views show up as console lines, captured here.
		string log = Out(() => { Host.Tap("Boards"); Host.Tap("Achievements"); });
		Assert.Contains("showLeaderboard: and.best (Today): [", log);
		Assert.Contains("showAchievements: [", log);
		Host.Tap("SignOut");
		Assert.False(PlayGameServices.isSignedIn());
	}

	[Fact]
	public void S3_EveryNthInterstitialWhileAdsAreOnAndMoreApps()
	{
		Begin();
		// With mRequestCount 3, six ShowInterstitial calls show two ads, one for every third
		// request.
		NoChartboost ads = Make<NoChartboost>(c => c.mRequestCount = 3);
		Cam();
		Btn("MoreApps", -2f, go => go.AddComponent<NoChartboostMoreGamesButton>());
		// Obsolete as an error, so attached only by its type, as an old scene holds it.
		Btn("OldMoreGames", 2f, go => go.AddComponent(typeof(NoButton).Assembly.GetType("NoMoreGames")));
		Frames(1);
		int shown = ChartboostAndroid.sShownInterstitials.Count;
		for (int i = 0; i < 6; i++) ads.ShowInterstitial();
		Assert.Equal(shown + 2, ChartboostAndroid.sShownInterstitials.Count);
		// After the cached list is cleared, two frames must add the Results location to it again.
		ChartboostAndroid.sCachedInterstitials.Clear();
		Frames(2);
		Assert.Contains("Results", ChartboostAndroid.sCachedInterstitials);
		// With ads off, three more requests leave the shown count at two above its start.
		ads.mIsAdsOn = false;
		for (int i = 0; i < 3; i++) ads.ShowInterstitial("Menu");
		Assert.Equal(shown + 2, ChartboostAndroid.sShownInterstitials.Count);

		int moreApps = ChartboostAndroid.sMoreAppsShownCount;
		int urls = Application.sOpenedUrls.Count;
		Host.Tap("MoreApps");
		Host.Tap("OldMoreGames");
		// Across the two taps, More Apps is shown once and exactly one URL, a store search, is
		// opened.
		Assert.Equal(moreApps + 1, ChartboostAndroid.sMoreAppsShownCount);
		Assert.Equal(new[] { "market://search?q=pub:Prisavio" }, Since(Application.sOpenedUrls, urls));
	}

	[Fact]
	public void S4_MetricsSessionsAndButtonAndTimedEvents()
	{
		Begin();
		Cam();
		NoMetrics metrics = new GameObject("Metrics").AddComponent<NoMetrics>();
		Btn("Music", -1f, go => { go.GetComponent<NoButton>().mIsToggle = true; go.AddComponent<NoButtonMetrics>().mLog = "Music"; });
		Btn("Share", 1f, go => go.AddComponent<NoButtonMetrics>().mLog = "Share");
		Frames(1);
		int count = FlurryAndroid.sLoggedEvents.Count;
		// A toggle starts on, so the first tap on Music logs its Off event.
		Host.Tap("Music");
		Host.Tap("Share");
		NoMetrics.LogEvent("Race", true);
		NoMetrics.EndTimedEvent("Race");
		// Pausing ends the analytics session, and resuming starts it again.
		Engine.SendToAll("OnApplicationPause", true);
		Assert.False(FlurryAndroid.sIsSessionStarted);
		Engine.SendToAll("OnApplicationPause", false);
		Assert.True(FlurryAndroid.sIsSessionStarted);
		Assert.Equal(new[] { "MusicButtonOff", "ShareButton", "Race (timed, ended)" }, Since(FlurryAndroid.sLoggedEvents, count).ConvertAll(e => e.ToString()));
		// DestroyImmediate on the metrics object ends the session at once, without another frame.
		UnityEngine.Object.DestroyImmediate(metrics.gameObject);
		Assert.False(FlurryAndroid.sIsSessionStarted);
	}

	[Fact]
	public void S7_MusicAndSoundsByNameWithRandomGroups()
	{
		Begin();
		Engine.RegisterResource("Music/Song", () => new AudioClip());
		NoMusic music = new GameObject("Music").AddComponent<NoMusic>();
		music.LoadMusic("Music/Song");
		music.Play();
		music.Pause();
		music.Mute(true);
		// After Pause the source is no longer playing, while the clip stays loaded and the source
		// stays muted.
		Assert.True(music.isMusicLoaded && !music.audio.isPlaying && music.audio.mute);
		music.UnloadMusic();
		Assert.False(music.isMusicLoaded);

		Cam();
		string[] hits = { "Hit1", "Hit2", "Hit3" };
		// Two sources share the name "Button": the manager still starts.
		foreach (string name in new[] { "Button", "Button", "Hit1", "Hit2", "Hit3" }) new GameObject(name).AddComponent<AudioSource>();
		NoSoundManager sounds = Make<NoSoundManager>(m => Set(m, "mRandomSourceDefinitions", new[] { new NoSoundManager.RandomSourceDefinition { mKey = "Hit", mAudioSourceNames = hits } }));
		sounds.UnMute();
		string last = null;
		// Twenty plays of the Hit group: each must pick one of its three sources, never the one
		// just played, at pitch 1.5.
		for (int i = 0; i < 20; i++)
		{
			sounds.Play("Hit", 1.5f);
			string playing = Array.Find(hits, n => sounds.GetAudioSource(n).isPlaying);
			Assert.True(playing != last && sounds.GetAudioSource(playing).pitch == 1.5f);
			// Stopping the last pick leaves only the new one playing, so Array.Find on the next
			// pass can only find that one.
			sounds.Stop(last = playing);
		}
		sounds.SetVolume("Button", 0.5f);
		sounds.Mute("Button");
		Btn("Tap", 0f, go => go.AddComponent<NoButtonSound>());
		Frames(1);
		Host.Tap("Tap");
		AudioSource button = sounds.GetAudioSource("Button");
		// The tap plays the Button source, and the volume and per-source mute set beforehand are
		// kept.
		Assert.True(button.isPlaying && button.mute && button.volume == 0.5f);
		sounds.Mute();
		sounds.Play("Button");
		sounds.UnMute();
		// A Play made while the whole manager is muted must not leave the source playing after
		// UnMute.
		Assert.False(button.isPlaying);
	}

	[Fact]
	public void S8_SKeyInTheEditorWritesAPng()
	{
		Begin();
		Engine.RegisterLevel("Next", () => new GameObject("Level"));
		string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "redline-shots")).FullName;
		// Removes any shot2.png left by an earlier run, so the read below sees only this run's
		// file.
		File.Delete(Path.Combine(dir, "shot2.png"));
		// Set back in finally, so later tests do not run as the editor.
		Application.isEditor = true;
		try
		{
			new GameObject("Shot").AddComponent<NoScreenShot>().mName = Path.Combine(dir, "shot");
			Host.Key("S", TextWriter.Null);
			Engine.LoadLevelNow("Next");
			// The second S press, made after a level load, is expected to write shot2.png.
			Host.Key("S", TextWriter.Null);
		}
		finally { Application.isEditor = false; }
		byte[] png = File.ReadAllBytes(Path.Combine(dir, "shot2.png"));
		// Bytes 1 to 3 of a PNG are P, N and G. The IHDR width is big-endian in bytes 16 to 19, so
		// byte 19 is its low byte: 960 % 256 = 192.
		Assert.True(png[1] == 'P' && png[19] == 960 % 256);
	}

	[Fact]
	public void F1_ButtonTapModesToggleAndGenuineCheck()
	{
		Begin();
		NoScreenSpaceCamera cam = Cam();
		NoButton button = Btn("Plain", 0f, go =>
		{
			go.AddComponent<NoButtonDisplay>();
			go.GetComponent<NoButton>().mOnDisplay = new GameObject("On", typeof(MeshRenderer), typeof(NoToggleRenderer)).GetComponent<NoToggleRenderer>();
			go.GetComponent<NoButton>().mDisabledDisplay = new GameObject("Off", typeof(MeshRenderer), typeof(NoToggleRenderer)).GetComponent<NoToggleRenderer>();
		}).GetComponent<NoButton>();
		NoButton toggle = Btn("Toggle", 2f, go => go.GetComponent<NoButton>().mIsToggle = true).GetComponent<NoButton>();
		Frames(1);
		int hits = 0;
		Vector3 at = Vector3.one;
		button.HandleButtonTriggered += () => hits++;
		// Each trigger adds 1 from the plain handler and 10 from the reference handler, so one tap
		// gives 11.
		button.HandleButtonTriggeredRef += b => hits += b == button ? 10 : 0;
		button.HandleButtonTriggeredPos += p => at = p;
		Host.Tap("Plain");
		// The button sits at the origin, so the reported trigger position is zero.
		Assert.True(hits == 11 && at == Vector3.zero);
		Frames(6);
		// 0.6 is past the half width 0.5 of the 1x1 button, so this tap misses and hits stays at
		// 11.
		TapAt(cam, 0.6f, 0f);
		Assert.True(hits == 11 && button.mOnDisplay.renderer.enabled);

		// Disabled mode shows mDisabledDisplay and hides mOnDisplay. Taps in disabled and off
		// modes must not trigger.
		button.SetMode(NoButton.DisplayMode.kDisabled);
		Assert.True(button.mDisabledDisplay.renderer.enabled && !button.mOnDisplay.renderer.enabled);
		Host.Tap("Plain");
		button.SetMode(NoButton.DisplayMode.kOff);
		Host.Tap("Plain");
		Assert.Equal(11, hits);

		// A toggle starts on, so the first tap turns it off and the second, six frames later,
		// turns it back on.
		Host.Tap("Toggle");
		Assert.False(toggle.isToggleOn);
		Frames(6);
		Host.Tap("Toggle");
		Assert.True(toggle.isToggleOn);
		button.SetMode(NoButton.DisplayMode.kOn);
		// With the genuine check on and Application.genuine false, the tap is ignored. After
		// restoring it, a tap counts again: 11 + 11 = 22.
		button.mIsGenuineCheck = true;
		Application.genuine = false;
		Host.Tap("Plain");
		Application.genuine = true;
		Assert.Equal(11, hits);
		Frames(6);
		Host.Tap("Plain");
		Assert.Equal(22, hits);
		// A destroyed button lets go of the camera's input events.
		UnityEngine.Object.Destroy(button.gameObject);
		Frames(1);
		foreach (string e in new[] { "HandleInputPosition", "HandleInputUp" })
		{
			// The camera's events are non-public fields read by reflection. No handler left in
			// them may target the destroyed button.
			Delegate handlers = (Delegate)typeof(NoScreenSpaceCamera).GetField(e, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(cam);
			Assert.DoesNotContain(handlers.GetInvocationList(), d => d.Target == (object)button);
		}
	}

	[Fact]
	public void F1_ButtonClickOnDownBackKeyAndScreenSize()
	{
		Begin();
		NoScreenSpaceCamera cam = Cam();
		// With only a lift listener, a dragged finger is reported where it lifts.
		Vector3 lift = Vector3.zero;
		cam.HandleInputUp += (p, id) => lift = p;
		Touch(100f, 100f);
		Frames(1);
		Touch(200f, 150f);
		Frames(1);
		Input.SetTouches();
		Frames(1);
		Assert.Equal(cam.GetWorldPosFromScreenPos(new Vector3(200f, 150f, 0f)), lift);
		NoButton down = Btn("Down", -3f, go => go.GetComponent<NoButton>().mIsClickOnDown = true).GetComponent<NoButton>();
		NoButton back = Btn("Back", 3f, go => go.GetComponent<NoButton>().mIsBackButton = true).GetComponent<NoButton>();
		NoButton wide = Btn("Wide", 0f, go =>
		{
			NoButton b = go.GetComponent<NoButton>();
			b.mIsSizeScreenPercent = true;
			b.mSize = new Vector2(0.2f, 0.2f);
			b.mOffset = new Vector2(0f, 0.1f);
			go.AddComponent<NoScreenSpace>().mPos = new Vector3(0.25f, 0.5f, 1f);
		}).GetComponent<NoButton>();
		Frames(1);
		// The percent position maps onto the 15 x 10 screen from its lower left (-7.5, -5): x =
		// -7.5 + 0.25 * 15 = -3.75, y = -5 + 0.5 * 10 = 0, and z stays 1.
		Assert.Equal(new Vector3(-3.75f, 0f, 1f), wide.transform.position);
		// Percent values scale by screen width and height: size 0.2 gives 3 x 2 units, and the 0.1
		// offset gives 1.
		Assert.True(wide.mSize == new Vector2(3f, 2f) && wide.mOffset == new Vector2(0f, 1f) && cam.lowerLeft == new Vector3(-7.5f, -5f, 0f));
		int downs = 0, backs = 0, wides = 0;
		down.HandleButtonTriggered += () => downs++;
		back.HandleButtonTriggered += () => backs++;
		wide.HandleButtonTriggered += () => wides++;
		Input.SetTouches(new Touch { position = cam.GetScreenPos(new Vector3(-3f, 0f, 0f)) });
		Frames(1);
		// A click-on-down button fires when the touch lands and must not fire again when it lifts.
		Assert.Equal(1, downs);
		Input.SetTouches();
		Frames(1);
		Assert.Equal(1, downs);

		// Taking the offset as moving the center up by 1, Wide covers x from -5.25 to -2.25 and y
		// from 0 to 2, so (-2.4, 1.9) falls just inside.
		TapAt(cam, -2.4f, 1.9f);
		Assert.Equal(1, wides);
		Host.Key("Escape", TextWriter.Null);
		Assert.Equal(1, backs);
		// Escape triggers the back button only while its object is active.
		back.gameObject.SetActive(false);
		Host.Key("Escape", TextWriter.Null);
		Assert.Equal(1, backs);
	}

	[Fact]
	public void F1_ButtonHelpersUrlsReviewRestoreAndLevels()
	{
		Begin();
		Cam();
		// The stat the review button marks, found again later by its key.
		Make<NoStatBool>(b => b.mKey = "reviewed");
		new GameObject("StoreKit").AddComponent<NoStoreKit>();
		Btn("Site", -4f, go => go.AddComponent<NoButtonURL>().mUrl = "http://example.com");
		Btn("Twitter", -2f, go => go.AddComponent<NoUrlButton>().mIsTwitter = true);
		Btn("Google", 0f, go => go.AddComponent<NoUrlButton>().mIsGoogle = true);
		NoReviewButton review = Btn("Review", 2f, go => go.AddComponent<NoReviewButton>().mIsReviewedStatKey = "reviewed").GetComponent<NoReviewButton>();
		Btn("Restore", 4f, go => go.AddComponent<NoRestorePurchasesButton>());
		Btn("Play", 6f, go => { NoButtonLoadLevel l = go.AddComponent<NoButtonLoadLevel>(); l.mLevel = "Next"; l.mTriggerDelay = 0.5f; });
		Engine.RegisterLevel("Next", () =>
		{
			Cam();
			return Btn("Skip", 0f, go => { NoButtonLoadLevel l = go.AddComponent<NoButtonLoadLevel>(); l.mLevel = "Other"; l.mDebugKey = KeyCode.L; });
		});
		Engine.RegisterLevel("Other", () => new GameObject("Other"));
		new GameObject("Apple").AddComponent<NoApple>();
		Application.targetFrameRate = -1;
		Frames(1);
		// Started at -1. After one frame the frame rate must be 60 and the screen must never
		// sleep.
		Assert.True(Application.targetFrameRate == 60 && Screen.sleepTimeout == SleepTimeout.NeverSleep);
		bool reviewed = false;
		review.HandleReviewed += () => reviewed = true;
		int urls = Application.sOpenedUrls.Count;
		// The five taps add four URLs; the Restore tap opens none.
		foreach (string name in new[] { "Site", "Twitter", "Google", "Review", "Restore" }) Host.Tap(name);
		// With no network, the Site tap and OpenAppStore(1) open nothing.
		Application.internetReachability = NetworkReachability.NotReachable;
		Frames(6);
		Host.Tap("Site");
		NoApple.OpenAppStore(1);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Once the network is reachable again, the store URL carries the given id 42.
		NoApple.OpenAppStore(42);
		Assert.Equal(new[] { "http://example.com", "http://www.twitter.com/prisavio", "https://plus.google.com/+Prisavio",
			"market://details?id=com.prisavio.redline", "itms-apps://itunes.apple.com/app/id42" }, Since(Application.sOpenedUrls, urls));
		Assert.True(reviewed && NoStatBool.Find("reviewed").value && PlayerPrefs.GetInt("reviewed") == 1);

		Host.Tap("Play");
		// With mTriggerDelay 0.5, the level is not loaded 0.4 s after the tap but is loaded after
		// 0.6 s.
		Host.Wait(0.4f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Wait(0.2f);
		Assert.Equal("Next", Application.loadedLevelName);
		// The Next level builds a button whose debug key L loads Other.
		Host.Key("L", TextWriter.Null);
		Assert.Equal("Other", Application.loadedLevelName);
	}
}
