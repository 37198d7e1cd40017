using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// S1-S4, S7, S8, F1-F7: each framework component attached to GameObjects by the test, as a caller would, and
// driven through the stand-in's Input and frames.
public partial class FrameworkTests
{
	static readonly string sPrefs = Path.Combine(Path.GetTempPath(), "redline-framework-prefs.json");

	static void Begin()
	{
		Engine.Reset();
		File.Delete(sPrefs);
		PlayerPrefs.UseFile(sPrefs);
	}

	static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Step(1f / 60f); }

	// Orthographic size 5 on 480x320: the screen is 15 x 10 world units around the origin.
	static NoScreenSpaceCamera Cam() { return new GameObject("Cam", typeof(Camera), typeof(NoScreenSpaceCamera)).GetComponent<NoScreenSpaceCamera>(); }

	// A 1x1 NoButton at (x, 0); add attaches the caller's components before any Awake, as a scene does.
	static GameObject Btn(string name, float x, Action<GameObject> add)
	{
		return Engine.Build(() =>
		{
			GameObject go = new GameObject(name);
			go.transform.position = new Vector3(x, 0f, 0f);
			go.AddComponent<NoButton>().mSize = Vector2.one;
			if (add != null) add(go);
			return go;
		});
	}

	static string Out(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(old); }
		return log.ToString();
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	// A component whose fields are set before its Awake, as in a scene or prefab.
	static T Stat<T>(Action<T> set) where T : Component
	{
		return Engine.Build(() => { T c = new GameObject(typeof(T).Name).AddComponent<T>(); set(c); return c; });
	}

	[Fact]
	public void SavedStatsSurviveARestartAreFoundByKeyAndCloudDeleteResetsThem()
	{
		Begin();
		Action register = () =>
		{
			Engine.RegisterResource("Stats/Sound", () => Stat<NoStatBool>(s => { s.mKey = "sound"; s.mIsEncrypted = true; s.mInitialBool = true; }).gameObject);
			Engine.RegisterResource("Stats/Best", () => Stat<NoStatFloat>(s => { s.mKey = "best"; s.mInitialFloat = 1.5f; }).gameObject);
			Engine.RegisterResource("Stats/Name", () => Stat<NoStatString>(s => { s.mKey = "name"; s.mIsEncrypted = true; s.mInitialString = "anon"; }).gameObject);
			new GameObject("Stats").AddComponent<NoStats>();
		};
		register();
		NoStats stats = NoStats.sInstance;
		Assert.True(stats.GetBoolStat("sound").value);
		stats.GetBoolStat("sound").value = false;
		stats.GetFloatStat("best").SetStat(2.25f);
		stats.GetStringStat("name").SetStat("Ann");
		Assert.Null(stats.GetIntStat("sound"));

		Engine.Reset();
		PlayerPrefs.UseFile(sPrefs);
		Assert.NotEqual("Ann", PlayerPrefs.GetString("name"));
		register();
		stats = NoStats.sInstance;
		string name = null;
		stats.GetStringStat("name").HandleStatChanged += s => name = s;
		Frames(1);
		Assert.Equal("Ann", name);
		Assert.False(stats.GetBoolStat("sound").value);
		Assert.Equal(2.25f, stats.GetFloatStat("best").value);

		Cam();
		Btn("Delete", 0f, go => go.AddComponent<NoCloudDelete>().mKeys = new string[0]);
		Frames(1);
		Host.Tap("Delete");
		Assert.True(stats.GetBoolStat("sound").value);
		Assert.Equal(1.5f, stats.GetFloatStat("best").value);
		Assert.Equal("anon", name);
		Assert.False(PlayerPrefs.HasKey("best"));
	}

	[Fact]
	public void GameCenterAuthenticatesReportsScoresAndAchievementsOpensBoardsAndSignsOut()
	{
		Begin();
		PlayGameServices.signOut();
		Cam();
		NoGameCenter center = new GameObject("GameCenter").AddComponent<NoGameCenter>();
		NoAchievement achievement = Stat<NoAchievement>(a => { a.mID = "first"; a.mAndroidID = "and.first"; });
		Btn("Boards", -3f, go => go.AddComponent<NoGameCenterLeaderboardButton>().mLeaderboardIdAndroid = "and.best");
		Btn("Achievements", -1f, go => go.AddComponent<NoGameCenterAchievementButton>());
		Btn("SignOut", 1f, go => go.AddComponent<NoGameCenterSignOutButton>());
		Frames(1);
		Assert.True(center.isAuthenticated);

		NoStatInt best = Stat<NoStatInt>(s => s.mInitialInt = 42);
		NoGameCenterLeaderboardSync sync = new GameObject("Sync").AddComponent<NoGameCenterLeaderboardSync>();
		sync.mSyncCondition = NoGameCenterLeaderboardSync.SyncConditions.kAlways;
		sync.mLeaderboardInfos = new[] { new LeaderboardSyncInfo { mIntStat = best, mLeaderboardId = "and.best" } };
		NoAchievement.ReportProgress("first");
		Frames(2);
		Assert.Equal(new System.Collections.Generic.KeyValuePair<string, long>("and.best", 42), PlayGameServices.sSubmittedScores[PlayGameServices.sSubmittedScores.Count - 1]);
		Assert.Contains("and.first", PlayGameServices.sUnlockedAchievements);
		Assert.True(achievement.isAchieved);
		Assert.Equal(1, PlayerPrefs.GetInt("firstIsReported"));

		string log = Out(() => { Host.Tap("Boards"); Host.Tap("Achievements"); });
		Assert.Contains("showLeaderboard: and.best (Today): [", log);
		Assert.Contains("showAchievements: [", log);
		Host.Tap("SignOut");
		Assert.False(PlayGameServices.isSignedIn());
	}

	[Fact]
	public void ChartboostShowsEveryNthInterstitialWhileAdsAreOnAndMoreGamesButtonsOpenMoreApps()
	{
		Begin();
		NoChartboost ads = Stat<NoChartboost>(c => c.mRequestCount = 3);
		Cam();
		Btn("MoreApps", -2f, go => go.AddComponent<NoChartboostMoreGamesButton>());
		Btn("MoreGames", 0f, go => go.AddComponent<NoButtonMoreGames>());
		// NoMoreGames is marked obsolete as an error, so it can be attached only by its type, as an old scene holds it.
		Btn("OldMoreGames", 2f, go => go.AddComponent(typeof(NoButton).Assembly.GetType("NoMoreGames")));
		Frames(1);
		Assert.Contains("Results", ChartboostAndroid.sCachedInterstitials);
		int shown = ChartboostAndroid.sShownInterstitials.Count;
		for (int i = 0; i < 6; i++) ads.ShowInterstitial();
		Assert.Equal(shown + 2, ChartboostAndroid.sShownInterstitials.Count);
		Frames(2);
		Assert.Contains("Results", ChartboostAndroid.sCachedInterstitials);
		ads.mIsAdsOn = false;
		for (int i = 0; i < 3; i++) ads.ShowInterstitial("Menu");
		Assert.Equal(shown + 2, ChartboostAndroid.sShownInterstitials.Count);

		int moreApps = ChartboostAndroid.sMoreAppsShownCount;
		int urls = Application.sOpenedUrls.Count;
		Host.Tap("MoreApps");
		Host.Tap("MoreGames");
		Host.Tap("OldMoreGames");
		Assert.Equal(moreApps + 1, ChartboostAndroid.sMoreAppsShownCount);
		Assert.Equal(new[] { "market://search?q=pub:Prisavio", "market://search?q=pub:Prisavio" }, Application.sOpenedUrls.GetRange(urls, Application.sOpenedUrls.Count - urls));
	}

	[Fact]
	public void MetricsRunSessionsAcrossPausesAndLogButtonTimedAndPlainEvents()
	{
		Begin();
		Cam();
		NoMetrics metrics = new GameObject("Metrics").AddComponent<NoMetrics>();
		Btn("Music", -1f, go => { go.GetComponent<NoButton>().mIsToggle = true; go.AddComponent<NoButtonMetrics>().mLog = "Music"; });
		Btn("Share", 1f, go => go.AddComponent<NoButtonMetrics>().mLog = "Share");
		Frames(1);
		Assert.True(FlurryAndroid.sIsSessionStarted);
		int count = FlurryAndroid.sLoggedEvents.Count;
		Host.Tap("Music");
		Host.Tap("Share");
		NoMetrics.LogEvent("Race", true);
		NoMetrics.EndTimedEvent("Race");
		Engine.SendToAll("OnApplicationPause", true);
		Assert.False(FlurryAndroid.sIsSessionStarted);
		Engine.SendToAll("OnApplicationPause", false);
		Assert.True(FlurryAndroid.sIsSessionStarted);
		Assert.Equal(new[] { "MusicButtonOff", "ShareButton", "Race (timed, ended)" }, FlurryAndroid.sLoggedEvents.GetRange(count, 3).ConvertAll(e => e.ToString()));
		UnityEngine.Object.DestroyImmediate(metrics.gameObject);
		Assert.False(FlurryAndroid.sIsSessionStarted);
	}

	[Fact]
	public void MusicAndSoundManagerPlayPauseMuteAndPickRandomSourcesByName()
	{
		Begin();
		Engine.RegisterResource("Music/Song", () => new AudioClip());
		NoMusic music = new GameObject("Music").AddComponent<NoMusic>();
		music.LoadMusic("Music/Song");
		music.Play();
		music.Pause();
		music.Mute(true);
		Assert.True(music.isMusicLoaded && !music.audio.isPlaying && music.audio.mute);
		music.UnloadMusic();
		Assert.False(music.isMusicLoaded);

		Cam();
		GameObject sounds = new GameObject("Sounds");
		foreach (string name in new[] { "Button", "Hit1", "Hit2", "Hit3" }) new GameObject(name).AddComponent<AudioSource>().transform.parent = sounds.transform;
		NoSoundManager manager = Engine.Build(() =>
		{
			NoSoundManager m = sounds.AddComponent<NoSoundManager>();
			Set(m, "mRandomSourceDefinitions", new[] { new NoSoundManager.RandomSourceDefinition { mKey = "Hit", mAudioSourceNames = new[] { "Hit1", "Hit2", "Hit3" } } });
			return m;
		});
		manager.UnMute();
		string last = null;
		for (int i = 0; i < 20; i++)
		{
			manager.Play("Hit", 1.5f);
			string playing = Array.Find(new[] { "Hit1", "Hit2", "Hit3" }, n => manager.GetAudioSource(n).isPlaying);
			Assert.NotEqual(last, playing);
			Assert.Equal(1.5f, manager.GetAudioSource(playing).pitch);
			manager.Stop(playing);
			last = playing;
		}
		manager.SetVolume("Button", 0.5f);
		manager.Mute("Button");
		Btn("Tap", 0f, go => go.AddComponent<NoButtonSound>());
		Frames(1);
		Host.Tap("Tap");
		AudioSource button = manager.GetAudioSource("Button");
		Assert.True(button.isPlaying && button.mute && button.volume == 0.5f);
		manager.Mute();
		Assert.False(button.isPlaying);
		manager.Play("Button");
		manager.UnMute();
		Assert.False(button.isPlaying);
	}

	[Fact]
	public void ScreenShotWritesAPngOnTheSKeyInTheEditorAlsoAfterALevelLoad()
	{
		Begin();
		Engine.RegisterLevel("Next", () => new GameObject("Level"));
		string dir = Path.Combine(Path.GetTempPath(), "redline-shots");
		Directory.CreateDirectory(dir);
		Application.isEditor = true;
		try
		{
			new GameObject("Shot").AddComponent<NoScreenShot>().mName = Path.Combine(dir, "shot");
			Host.Key("S", TextWriter.Null);
			Engine.LoadLevelNow("Next");
			Host.Key("S", TextWriter.Null);
		}
		finally { Application.isEditor = false; }
		byte[] png = File.ReadAllBytes(Path.Combine(dir, "shot2.png"));
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png[0..4]);
		Assert.Equal(960, System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16, 4)));
		Assert.True(File.Exists(Path.Combine(dir, "shot1.png")));
	}

	[Fact]
	public void ButtonTriggersOnATapInsideOnlyWhenOnTogglesAndChecksGenuine()
	{
		Begin();
		NoScreenSpaceCamera cam = Cam();
		GameObject plain = Btn("Plain", 0f, go =>
		{
			go.AddComponent<NoButtonDisplay>();
			go.GetComponent<NoButton>().mOnDisplay = new GameObject("On", typeof(MeshRenderer), typeof(NoToggleRenderer)).GetComponent<NoToggleRenderer>();
			go.GetComponent<NoButton>().mDisabledDisplay = new GameObject("Off", typeof(MeshRenderer), typeof(NoToggleRenderer)).GetComponent<NoToggleRenderer>();
		});
		NoButton button = plain.GetComponent<NoButton>();
		NoButton toggle = Btn("Toggle", 2f, go => go.GetComponent<NoButton>().mIsToggle = true).GetComponent<NoButton>();
		Frames(1);
		int hits = 0;
		Vector3 at = Vector3.one;
		button.HandleButtonTriggered += () => hits++;
		button.HandleButtonTriggeredRef += b => hits += b == button ? 10 : 0;
		button.HandleButtonTriggeredPos += p => at = p;
		Host.Tap("Plain");
		Assert.Equal(11, hits);
		Assert.Equal(Vector3.zero, at);
		Frames(6);
		Input.SetTouches(new Touch { position = cam.GetScreenPos(new Vector3(0.6f, 0f, 0f)) });
		Frames(1);
		Input.SetTouches();
		Frames(1);
		Assert.Equal(11, hits);
		Assert.True(button.mOnDisplay.renderer.enabled);

		button.SetMode(NoButton.DisplayMode.kDisabled);
		Assert.True(button.mDisabledDisplay.renderer.enabled && !button.mOnDisplay.renderer.enabled);
		Host.Tap("Plain");
		button.SetMode(NoButton.DisplayMode.kOff);
		Host.Tap("Plain");
		Assert.Equal(11, hits);

		Host.Tap("Toggle");
		Assert.False(toggle.isToggleOn);
		Frames(6);
		Host.Tap("Toggle");
		Assert.True(toggle.isToggleOn);
		Frames(6);
		button.SetMode(NoButton.DisplayMode.kOn);
		button.mIsGenuineCheck = true;
		Application.genuine = false;
		try { Host.Tap("Plain"); }
		finally { Application.genuine = true; }
		Assert.Equal(11, hits);
		Frames(6);
		Host.Tap("Plain");
		Assert.Equal(22, hits);
	}

	[Fact]
	public void ButtonClicksOnDownAnswersTheBackKeyAndSizesToTheScreen()
	{
		Begin();
		NoScreenSpaceCamera cam = Cam();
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
		Assert.Equal(new Vector3(-3.75f, 0f, 1f), wide.transform.position);
		Assert.Equal(new Vector2(3f, 2f), wide.mSize);
		Assert.Equal(new Vector2(0f, 1f), wide.mOffset);
		Assert.Equal(new Vector3(-7.5f, -5f, 0f), cam.lowerLeft);
		int downs = 0, backs = 0, wides = 0;
		down.HandleButtonTriggered += () => downs++;
		back.HandleButtonTriggered += () => backs++;
		wide.HandleButtonTriggered += () => wides++;

		Input.SetTouches(new Touch { position = cam.GetScreenPos(new Vector3(-3f, 0f, 0f)) });
		Frames(1);
		Assert.Equal(1, downs);
		Input.SetTouches();
		Frames(1);
		Assert.Equal(1, downs);

		Host.Tap("Wide");
		Frames(6);
		Input.SetTouches(new Touch { position = cam.GetScreenPos(new Vector3(-2.4f, 1.9f, 0f)) });
		Frames(1);
		Input.SetTouches();
		Frames(1);
		Assert.Equal(2, wides);

		Host.Key("Escape", TextWriter.Null);
		Assert.Equal(1, backs);
		back.gameObject.SetActive(false);
		Host.Key("Escape", TextWriter.Null);
		Assert.Equal(1, backs);
	}

	[Fact]
	public void ButtonHelpersOpenUrlsReviewRestoreLoadLevelsAndSetMobileDefaults()
	{
		Begin();
		Cam();
		Stat<NoStatBool>(b => b.mKey = "reviewed");
		Stat<NoStoreKit>(k => k.mProductInfos = new System.Collections.Generic.List<ProductInfo>());
		Btn("Facebook", -6f, go => go.AddComponent<NoButtonURL>().mIsFacebook = true);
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
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		bool reviewed = false;
		review.HandleReviewed += () => reviewed = true;
		int urls = Application.sOpenedUrls.Count;
		foreach (string name in new[] { "Facebook", "Site", "Twitter", "Google", "Review", "Restore" }) Host.Tap(name);
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			Frames(6);
			Host.Tap("Site");
			Host.Tap("Twitter");
			NoApple.OpenAppStore(1);
		}
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
		NoApple.OpenAppStore(42);
		Assert.Equal(new[] { "http://www.facebook.com/prisavio", "http://example.com", "http://www.twitter.com/prisavio", "https://plus.google.com/+Prisavio",
			"market://details?id=com.prisavio.redline", "itms-apps://itunes.apple.com/app/id42" }, Application.sOpenedUrls.GetRange(urls, Application.sOpenedUrls.Count - urls));
		Assert.True(reviewed && NoStatBool.Find("reviewed").value && PlayerPrefs.GetInt("reviewed") == 1);

		Host.Tap("Play");
		Host.Wait(0.4f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Wait(0.2f);
		Assert.Equal("Next", Application.loadedLevelName);
		Host.Key("L", TextWriter.Null);
		Assert.Equal("Other", Application.loadedLevelName);
	}

	static void Touch(float x, float y) { Input.SetTouches(new Touch { position = new Vector2(x, y) }); }

	[Fact]
	public void SlideMenuItemsFollowSwipesAndDisplayHelpersToggleHighlightCommitAndSize()
	{
		Begin();
		Cam();
		NoSlideMenu menu = Stat<NoSlideMenu>(m => { m.mMenuName = "M"; m.mItemCount = 2; m.mTransitionTime = 0.2f; });
		NoScreenSpace first = Stat<NoSlideMenuItem>(i => i.mMenuName = "M").GetComponent<NoScreenSpace>();
		NoScreenSpace second = Stat<NoSlideMenuItem>(i => { i.mMenuName = "M"; i.mItemNumber = 1; }).GetComponent<NoScreenSpace>();
		Frames(1);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(new Vector3(1.5f, 0.5f, 0f), second.mPos);
		menu.SetMenuOn();
		Touch(300f, 160f);
		Frames(1);
		Touch(100f, 160f);
		Host.Wait(0.5f);
		Input.SetTouches();
		Host.Wait(1f);
		Assert.Equal(new Vector3(-0.5f, 0.5f, 0f), first.mPos);
		Assert.Equal(new Vector3(0f, 0f, 0f), second.transform.position);
		Touch(100f, 160f);
		Frames(1);
		Touch(300f, 160f);
		Host.Wait(0.15f);
		Input.SetTouches();
		Host.Wait(1f);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0f), first.mPos);
		menu.SetMenuOff();
		Assert.False(second.gameObject.activeSelf);

		NoToggleActive active = new GameObject("Active").AddComponent<NoToggleActive>();
		active.SetToggleActive();
		Assert.False(active.gameObject.activeSelf);
		active.SetToggleActive();
		Assert.True(active.gameObject.activeSelf);
		NoToggleRenderer renderers = Stat<NoToggleRenderer>(t => { t.gameObject.AddComponent<MeshRenderer>(); t.mIsOn = false; });
		new GameObject("Child", typeof(MeshRenderer)).transform.parent = renderers.transform;
		Frames(1);
		Assert.False(renderers.renderer.enabled);
		renderers.SetRenderersOn();
		Assert.True(renderers.renderer.enabled);
		renderers.SetToggleRenderers();
		Assert.False(renderers.renderer.enabled);

		GameObject button = Btn("Lit", 0f, go =>
		{
			GameObject bg = new GameObject("Bg", typeof(tk2dSprite));
			bg.transform.parent = go.transform;
			NoButtonHighlight h = go.AddComponent<NoButtonHighlight>();
			h.mButtonBackground = bg;
			h.mColor = Color.red;
		});
		Frames(1);
		Transform lit = button.transform.Find("Highlight");
		Assert.Equal(new Vector3(0f, 0f, -0.1f), lit.position);
		Assert.Equal(Color.red, lit.GetComponent<tk2dSprite>().color);
		Assert.False(lit.gameObject.activeSelf);
		Host.Tap("Lit");
		Assert.True(lit.gameObject.activeSelf);
		Host.Wait(0.2f);
		Assert.False(lit.gameObject.activeSelf);

		NoDynamicTextMesh text = Stat<NoDynamicTextMesh>(t => t.mIsCommaSeperated = true);
		text.SetText("1234567");
		Assert.Equal("1,234,567", text.GetComponent<tk2dTextMesh>().committedText);
		NoScreenSpaceSlicedSprite sliced = Stat<NoScreenSpaceSlicedSprite>(t =>
		{
			t.mSize = new Vector2(0.5f, 0.25f);
			t.mIsYScreen = false;
			t.GetComponent<tk2dSlicedSprite>().Collection = t.gameObject.AddComponent<tk2dSpriteCollectionData>();
		});
		Frames(1);
		Assert.Equal(new Vector2(4800f, 50f), sliced.GetComponent<tk2dSlicedSprite>().dimensions);
	}

	[Fact]
	public void KeysFireOnDownHoldAndUpSwipesGiveTheirDirectionAndTiltFollowsAcceleration()
	{
		Begin();
		string keys = "";
		NoKey.OnKey hold = () => keys += "h";
		NoKey.AddEvent(KeyCode.Space, NoKey.Type.kDown, () => keys += "d");
		NoKey.AddEvent(KeyCode.Space, NoKey.Type.kHold, hold);
		NoKey.AddEvent(KeyCode.Space, NoKey.Type.kUp, () => keys += "u");
		Input.SetKey(KeyCode.Space, true);
		Frames(2);
		NoKey.RemoveEvent(KeyCode.Space, NoKey.Type.kHold, hold);
		Frames(1);
		Input.SetKey(KeyCode.Space, false);
		Frames(1);
		Assert.Equal("dhhu", keys);

		NoSwipe swipe = NoSwipe.sInstance;
		Func<float, float, float, float, NoSwipe.SwipeDir> drag = (x0, y0, x1, y1) =>
		{
			Touch(x0, y0);
			Frames(1);
			Touch(x1, y1);
			Frames(1);
			NoSwipe.SwipeDir dir = swipe.swipeDir;
			Input.SetTouches();
			Frames(1);
			Assert.Equal(NoSwipe.SwipeDir.kNone, swipe.swipeDir);
			return dir;
		};
		Assert.Equal(NoSwipe.SwipeDir.kUp, drag(240f, 100f, 242f, 200f));
		Assert.Equal(NoSwipe.SwipeDir.kRightDown, drag(100f, 200f, 200f, 100f));
		Assert.Equal(NoSwipe.SwipeDir.kNone, drag(100f, 100f, 104f, 104f));

		NoTilt tilt = new GameObject("Tilt").AddComponent<NoTilt>();
		Input.acceleration = new Vector3(0.5f, -0.25f, -1f);
		Frames(2);
		Assert.Equal(Input.acceleration, tilt.acceleration);
		Application.isEditor = true;
		try
		{
			Input.mousePosition = new Vector3(360f, 80f, 0f);
			Frames(1);
		}
		finally { Application.isEditor = false; }
		Assert.Equal(new Vector3(0.5f, -0.5f, 0.5f), tilt.acceleration);
	}
}
