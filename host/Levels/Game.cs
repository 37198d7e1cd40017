// The level "Game": the race with its stats, HUD, results, missions and debug HUD, as the scene held them.
// Track, Player, camera and death coins are made by Game.Awake; the Resources they load are in GameResources.cs.
using System.Collections.Generic;
using UnityEngine;

public static partial class Levels
{
	// The mode the scene's Game starts in (kCow for the cow variant).
	public static Game.Mode sGameMode = Game.Mode.kNormal;

	/// <summary>
	/// GameSounds makes one child AudioSource per entry, named by it, in this order. A sound listed
	/// here gets a source only in levels built through GameSounds.
	/// </summary>
	public static readonly string[] kGameSoundNames = { "Button", "CoinsBanked", "Engine", "Turn", "Gas", "Point", "Crash", "Spin", "Coin", "Drift", "Countdown", "CountdownGo", "TimeBrake" };

	static partial void RegisterWorld();

	/// <summary>
	/// Passes BuildGame to Engine.RegisterLevel without calling it. It then registers the race's
	/// Resources and, through the partial RegisterWorld, the track's.
	/// </summary>
	static partial void RegisterGame()
	{
		Engine.RegisterLevel("Game", BuildGame);
		RegisterGameResources();
		RegisterWorld();
	}

	/// <summary>
	/// Builds the race top-down: HUD camera and sounds first, then the stats, so that the Game
	/// component's setup can store them. After that come the HUD widgets, result panels, missions
	/// and debug HUD. The returned object is the Game node, not the HUD.
	/// </summary>
	static GameObject BuildGame()
	{
		Transform hud = GameHudCamera("Hud");
		GameSounds();
		// One Time stat per entry of kMapNames, in that order. Game gets the array; the Stars
		// stats made alongside are not kept here.
		NoStatFloat[] times = GameTrackStats();

		Transform stats = Node("GameStats", null).transform;
		NoStatInt highScore = GameStatInt("HighScore", stats, "HighScore");
		NoStatInt highDistance = GameStatInt("HighDistance", stats, "HighDistance");

		GameObject game = Node("Game", null);
		// sGameMode is read when this setup runs, so it must be set before the level is built; a
		// later change reaches only the next build.
		Add<Game>(game, c => { c.mMode = sGameMode; c.mHighScoreStat = highScore; c.mHighDisStat = highDistance; c.mTrackTimeStats = times; });
		Add<WorldRenderer>(Node("WorldRenderer", null), null);

		GameObject line = Node("DistanceLine", null);
		line.AddComponent<NoLinePoint>();
		line.AddComponent<DistanceLine>();
		// The marker is a child of the line object and has only a Renderer.
		Node("Marker", line.transform).AddComponent<Renderer>();

		// The meters sit 4 units above the HUD camera's centre, and both texts start at "0".
		GameObject meters = Node("ScoreMeters", hud, new Vector3(0, 4, 0));
		Add<ScoreMeters>(meters, c => { c.mDistanceText = GameText("DistanceMeter", meters.transform, "0"); c.mScoreTextMesh = GameText("ScoreMeter", meters.transform, "0"); });
		Add<CoinMeter>(Node("CoinMeter", hud), c => c.mCoinText = GameText("CoinText", c.transform, "0"));
		GameObject gas = Node("GasMeter", hud);
		Add<GasMeter>(gas, c => c.mSprite = GameSliced("Gas", gas.transform));

		// The three driving buttons share the row y = -3.5: brake at the centre, turns at x = -6
		// and x = 6.
		NoButton brake = GameButton("Brake", hud, new Vector3(0, -3.5f, 0));
		Add<BrakeButton>(brake.gameObject, c => { c.mTempText = GameText("BrakeTemp", brake.transform, "0"); c.mEnabledSprite = GameSliced("On", brake.transform); c.mDisabledSprite = GameSliced("Off", brake.transform); c.mBrakeButton = brake; });
		NoButton left = GameButton("TurnLeft", hud, new Vector3(-6, -3.5f, 0));
		Add<TurnButton>(left.gameObject, c => c.mButton = left);
		NoButton right = GameButton("TurnRight", hud, new Vector3(6, -3.5f, 0));
		// Only the right TurnButton sets mIsRight; the left one keeps the field's default.
		Add<TurnButton>(right.gameObject, c => { c.mIsRight = true; c.mButton = right; });
		NoButton pause = GameButton("Pause", hud, new Vector3(6.5f, 4, 0));
		// Pause alone has mDelay 0; the other GameButtons keep NoButton's default.
		pause.mDelay = 0;
		pause.gameObject.AddComponent<PauseButton>();
		Add<Messenger>(Node("Messenger", hud), c => c.mMessageText = GameText("Message", c.transform, ""));

		BuildResults(hud);
		BuildRallyResults(hud);
		GameObject time = Node("RallyTime", hud, new Vector3(-4, 4, 0));
		// Seven digit texts, each starting at "0", are in place under RallyTime before the
		// RallyTime component is added.
		foreach (string digit in new[] { "Min0", "Min1", "Sec0", "Sec1", "Ten", "Hun", "Thou" }) GameText(digit, time.transform, "0");
		time.AddComponent<RallyTime>();
		GameObject loader = Node("Loader", hud);
		GameText("TextMesh", loader.transform, "Loading");
		// mIsInGame marks this Loader as the one placed in the race.
		Add<Loader>(loader, c => c.mIsInGame = true);

		BuildMissions();
		GameObject debug = Node("DebugHud", null);
		debug.AddComponent<DebugHud>();
		debug.AddComponent<DebugHudController>();
		return game;
	}

	// The screen-space camera every menu and the Game scene hold: buttons are hit through it.
	public static Transform GameHudCamera(string name)
	{
		// At z = -10 the camera, facing Unity's default +z, looks toward the plane z = 0 where the
		// helpers place things.
		GameObject go = Node(name, null, new Vector3(0, 0, -10));
		go.AddComponent<Camera>();
		go.AddComponent<NoScreenSpaceCamera>();
		return go.transform;
	}

	public static NoButton GameButton(string name, Transform parent, Vector3 position)
	{
		// Every GameButton gets a 1.5 by 1.5 hit size, where MenuButton uses 1.2 by 0.9.
		return Add<NoButton>(Node(name, parent, position), c => c.mSize = new Vector2(1.5f, 1.5f));
	}

	public static tk2dTextMesh GameText(string name, Transform parent, string text)
	{
		// Commit is called right after text is set, so the new text is applied at once.
		return Add<tk2dTextMesh>(Node(name, parent), c => { c.text = text; c.Commit(); });
	}

	static tk2dSlicedSprite GameSliced(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		// The Renderer is added before the sliced sprite, so the sprite goes onto an object that
		// already has one.
		go.AddComponent<Renderer>();
		return go.AddComponent<tk2dSlicedSprite>();
	}

	static NoStatInt GameStatInt(string name, Transform parent, string key)
	{
		// Object name and stat key can differ: in GameTrackStats the object is "Stars" and the key
		// is, for example, "Track0Stars".
		return Add<NoStatInt>(Node(name, parent), c => c.mKey = key);
	}

	// NoSoundManager with an AudioSource for each sound the scripts play.
	public static NoSoundManager GameSounds()
	{
		GameObject go = Node("SoundManager", null);
		// playOnAwake is off on each source, and all children exist before NoSoundManager is
		// added.
		foreach (string sound in kGameSoundNames) Node(sound, go.transform).AddComponent<AudioSource>().playOnAwake = false;
		return go.AddComponent<NoSoundManager>();
	}

	// "/StatsTracks/<map>/Time" and ".../Stars" for every Rally track; the Time stats in map order.
	public static NoStatFloat[] GameTrackStats()
	{
		// Each call adds a new StatsTracks root; BuildGame and BuildRally each call it once per
		// build.
		Transform root = Node("StatsTracks", null).transform;
		List<NoStatFloat> times = new List<NoStatFloat>();
		foreach (string map in kMapNames)
		{
			Transform track = Node(map, root).transform;
			// With kMapNames as declared, the keys are Track0Time, Track1Time and Track2Time, and
			// the array holds them in that order.
			times.Add(Add<NoStatFloat>(Node("Time", track), c => c.mKey = map + "Time"));
			GameStatInt("Stars", track, map + "Stars");
		}
		return times.ToArray();
	}

	static void BuildResults(Transform hud)
	{
		GameObject go = Node("Results", hud);
		Transform t = go.transform;
		tk2dTextMesh distance = GameText("Distance", t, "");
		// The GC button is the Distance text's first child; the Results setup finds it through
		// GetChild(0). The same holds for Score.
		GameButton("GC", distance.transform, new Vector3(5, 2, 0));
		tk2dTextMesh score = GameText("Score", t, "");
		GameButton("GC", score.transform, new Vector3(5, 1, 0));
		GameObject window = Node("NewMission", t);
		window.AddComponent<Renderer>();
		// Add runs this setup at once, so the texts and buttons made inside it are created right
		// after Results. Their layout is fixed here: mission arrows at x = ±4, Play and Menu at y
		// = -3.
		Add<Results>(go, c =>
		{
			c.mMissionColor = Color.white;
			// mNewMissionColor is yellow (1, 1, 0), and mMissionColor is white.
			c.mNewMissionColor = new Color(1, 1, 0, 1);
			c.mDistanceText = distance;
			c.mHighDistanceText = GameText("HighDistance", t, "");
			c.mScoreText = score;
			c.mHighScoreText = GameText("HighScore", t, "");
			c.mCoinsText = GameText("Coins", t, "");
			c.mMissionText = GameText("Mission", t, "");
			c.mMissionLabel = GameText("MissionLabel", t, "");
			c.mNewMissionWindow = window.GetComponent<Renderer>();
			// Child 0 is the GC button made above; adding another child to the text before it
			// would change what is found.
			c.mDistanceLeaderboardButton = distance.transform.GetChild(0).GetComponent<NoButton>();
			c.mScoreLeaderboardButton = score.transform.GetChild(0).GetComponent<NoButton>();
			c.mMissionDownButton = GameButton("MissionDown", t, new Vector3(-4, 0, 0));
			c.mMissionDownSprite = c.mMissionDownButton.gameObject.AddComponent<tk2dSprite>();
			c.mMissionUpButton = GameButton("MissionUp", t, new Vector3(4, 0, 0));
			c.mMissionUpSprite = c.mMissionUpButton.gameObject.AddComponent<tk2dSprite>();
			c.mPlayButton = GameButton("Play", t, new Vector3(-2, -3, 0));
			c.mMenuButton = GameButton("Menu", t, new Vector3(2, -3, 0));
		});
	}

	static void BuildRallyResults(Transform hud)
	{
		GameObject go = Node("RallyResults", hud);
		Transform t = go.transform;
		// RallyResults gets no fields set. Its children are made first, each by name: Play, Menu,
		// one row per entry with a Result text, three stars and a GC button.
		GameButton("Play", t, new Vector3(-2, -3, 0));
		GameButton("Menu", t, new Vector3(2, -3, 0));
		foreach (string row in new[] { "Time", "Score", "Brake", "TimeFinal", "Coin" }) GameText("Result", Node(row, t).transform, "");
		// t.Find succeeds only because the loop above has just made the TimeFinal row.
		GameText("Best", t.Find("TimeFinal"), "");
		Transform stars = Node("Stars", t).transform;
		for (int i = 0; i < 3; i++) Node("StarOn" + i, stars).AddComponent<Renderer>();
		GameButton("GC", t, new Vector3(5, 2, 0));
		go.AddComponent<RallyResults>();
	}

	// One mission of each kind, each with its achievement; the chosen one is a saved index.
	static void BuildMissions()
	{
		Transform t = Node("MissionManager", null).transform;
		// Six missions, one per type, in the order MissionManager receives them. Each setup sets
		// its type's own goal, for example 100 for DistanceMission.
		Mission[] missions =
		{
			GameMission<DistanceMission>(t, "Distance", "Drive 100m", c => c.mDis = 100),
			GameMission<BankMission>(t, "Bank", "Bank 3 coins", c => c.mCoins = 3),
			GameMission<DriftMission>(t, "Drift", "Score 2,000 points", c => c.mPoints = 2000),
			GameMission<PondMission>(t, "Pond", "Jump the pond", c => c.mJumpCount = 1),
			GameMission<SectionMission>(t, "Section", "Pass 2 rock straights", c => { c.mName = "StraightRocks"; c.mCount = 2; }),
			GameMission<SpinMission>(t, "Spin", "Survive a spin", c => c.mSpinCount = 1)
		};
		// The Mission stat and MissionManager share one object.
		Add<NoStatInt>(t.gameObject, c => c.mKey = "Mission");
		Add<MissionManager>(t.gameObject, c => c.mMissions = missions);
	}

	static T GameMission<T>(Transform parent, string name, string description, System.Action<T> setup) where T : Mission
	{
		GameObject go = Node(name, parent);
		// The ID is the prefix plus the lower-cased name: "Distance" gives
		// "redline.mission.distance". The Android ID is the same string.
		Add<NoAchievement>(go, c => { c.mID = "redline.mission." + name.ToLower(); c.mAndroidID = c.mID; });
		// The description is set before setup runs, so setup could still change it.
		return Add<T>(go, c => { c.mDescription = description; setup(c); });
	}
}
