// The menu levels as their scenes held them: "Splash" with the persistent services, "Hub", "Redline" (Main),
// "Rally" (RallyMain) and "Loader" (NoLoader); and the Resources they load: "Stats", "Music/Music", "Music/Music2".
using System.Collections.Generic;
using UnityEngine;

public static partial class Levels
{
	// The Rally tracks ("Maps/<name>") and the cars ("Cars/<name>"), in the menus' order.
	public static readonly string[] kMapNames = { "Track0", "Track1", "Track2" };
	/// <summary>
	/// Parallel to kCarPrices: car i has prefab name kCarNames[i], price kCarPrices[i], speed
	/// rating i and the unlock stat "IsCarUnlocked" + i. Both arrays must keep the same length.
	/// </summary>
	public static readonly string[] kCarNames = { "DefaultBlue", "SportRed", "TruckGreen" };
	/// <summary>
	/// Indexed by map number in BuildRally, so it needs at least one label per entry of kMapNames.
	/// </summary>
	static readonly string[] kMapLabels = { "Forest", "Hills", "Lakes" };
	/// <summary>
	/// The first car is free, and it is the only one whose unlock stat starts true.
	/// </summary>
	static readonly int[] kCarPrices = { 0, 250, 500 };
	/// <summary>
	/// kProductIds and kBuyButtonNames pair by index. Only "redline.rally" is made non-consumable
	/// in BuildSplash, and the Hub's RallyUnlock button buys it too.
	/// </summary>
	static readonly string[] kProductIds = { "pack0", "pack1", "pack2", "pack3", "redline.rally" };
	static readonly string[] kBuyButtonNames = { "Pack0", "Pack1", "Pack2", "Pack3", "BuyRally" };

	/// <summary>
	/// Set by MenuBase and read by View. A level must call MenuBase before any helper that places
	/// objects through View.
	/// </summary>
	static Camera sMenuCamera;
	/// <summary>
	/// Index of the next free button cell. MenuBase resets it to 0 for each level, and MenuButton
	/// advances it by one per button.
	/// </summary>
	static int sCell;

	static partial void RegisterMenus()
	{
		Engine.RegisterLevel("Splash", BuildSplash);
		Engine.RegisterLevel("Hub", BuildHub);
		Engine.RegisterLevel("Redline", BuildRedline);
		Engine.RegisterLevel("Rally", BuildRally);
		// The Loader level is a single object with NoLoader, with no camera or sound manager.
		Engine.RegisterLevel("Loader", () => Node("Loader", null).AddComponent<NoLoader>().gameObject);
		Engine.RegisterResource("Music/Music", () => new AudioClip { name = "Music" });
		// Both music Resources are empty AudioClips that carry only their names.
		Engine.RegisterResource("Music/Music2", () => new AudioClip { name = "Music2" });
		// App-wide stats, kept by NoStats: the review prompt's launch count and answer.
		Engine.RegisterResource("Stats/LaunchCount", () => Add<NoStatInt>(new GameObject("LaunchCount"), c => c.mKey = "LaunchCount").gameObject);
		Engine.RegisterResource("Stats/IsReviewed", () => Add<NoStatBool>(new GameObject("IsReviewed"), c => c.mKey = "IsReviewed").gameObject);
	}

	/// <summary>
	/// Calls no MenuBase: it makes the purchase, store, stats and other service objects at the top
	/// of the hierarchy and returns the Splash object.
	/// </summary>
	static GameObject BuildSplash()
	{
		GameObject purchase = Node("InAppPurchase", null);
		Add<InAppPurchase>(purchase, c =>
		{
			// The coin count and the Rally unlock are marked encrypted. Redline starts unlocked;
			// Rally and the purchase flag start false.
			c.mCoinStat = Add<NoStatInt>(Node("Coins", purchase.transform), s => { s.mKey = "Coins"; s.mIsEncrypted = true; });
			c.mIsRallyUnlockedStat = MenuStat("IsRallyUnlocked", purchase.transform, false);
			c.mIsRallyUnlockedStat.mIsEncrypted = true;
			c.mIsRedlineUnlockedStat = MenuStat("IsRedlineUnlocked", purchase.transform, true);
			c.mIsInAppPurchaseMade = MenuStat("IsInAppPurchaseMade", purchase.transform, false);
		});
		List<ProductInfo> products = new List<ProductInfo>();
		// Each product uses its ID for both platforms, and all are consumable except
		// "redline.rally".
		foreach (string id in kProductIds) products.Add(new ProductInfo { mProductId = id, mProductIdAndroid = id, mIsConsumable = id != "redline.rally" });
		Add<NoStoreKit>(Node("NoStoreKit", null), c => c.mProductInfos = products);
		Node("NoChartboost", null).AddComponent<NoChartboost>();
		Node("NoMetrics", null).AddComponent<NoMetrics>();
		Node("NoGameCenter", null).AddComponent<NoGameCenter>();
		Node("NoMusic", null).AddComponent<NoMusic>();
		Node("NoStats", null).AddComponent<NoStats>();
		// mDelayTime is set to 1, and the returned object is the Splash node.
		return Add<Splash>(Node("Splash", null), c => c.mDelayTime = 1f).gameObject;
	}

	static GameObject BuildHub()
	{
		// MenuBase comes first, since it makes the camera View needs and resets the cells.
		// MenuCoinPopup runs next, so its five buy buttons and Close take cells 0 to 5, and
		// Redline takes cell 6.
		MenuBase();
		// A bare node with no component.
		Node("NoExit", null);
		GameObject go = Node("Hub", null);
		Transform t = go.transform;
		Hub hub = go.AddComponent<Hub>();
		hub.mCoinPopup = MenuCoinPopup();
		hub.mRedlineButton = MenuButton("Redline", t);
		hub.mRedlineUnlockButton = MenuButton("RedlineUnlock", t);
		hub.mRedlineDescript = Node("RedlineDescript", t);
		hub.mRallyButton = MenuButton("Rally", t);
		hub.mRallyUnlockButton = MenuButton("RallyUnlock", t);
		Add<NoStoreKitPurchase>(hub.mRallyUnlockButton.gameObject, c => c.mProductId = "redline.rally");
		hub.mRallyDescript = Node("RallyDescript", t);
		hub.mTitle = Node("Title", t);
		hub.mCoinButton = MenuButton("Coin", t);
		hub.mMoreGamesButton = MenuMoreGames(t);
		hub.mMusicButton = MenuToggle("Music", t);
		hub.mMusicByButton = MenuButton("MusicBy", t);
		hub.mSoundButton = MenuToggle("Sound", t);
		hub.mGameCenterButton = MenuButton("GameCenter", t);
		hub.mFacebookButton = MenuUrl("Facebook", t, true);
		hub.mTwitterButton = MenuUrl("Twitter", t, false);
		hub.mCoinText = MenuText("CoinText", t, false);
		// Placed at the viewport centre; its two buttons take cells 18 and 19 in this level.
		GameObject review = Node("Review", null, View(0.5f, 0.5f));
		NoButton accept = MenuButton("ReviewAccept", review.transform);
		NoButton decline = MenuButton("ReviewDecline", review.transform);
		decline.mIsBackButton = true;
		hub.mReview = Add<NoReview>(review, c =>
		{
			// The NoScreenSpace found on the review object is given the review's own mPos.
			c.GetComponent<NoScreenSpace>().mPos = c.mPos;
			c.mAcceptButton = accept;
			c.mDeclineButton = decline;
			// Both stats are looked up by the keys used by the Stats/LaunchCount and
			// Stats/IsReviewed Resources registered in RegisterMenus.
			c.mLaunchCountStat = NoStatInt.Find("LaunchCount");
			c.mIsReviewedStat = NoStatBool.Find("IsReviewed");
			c.mAndroidBundleId = "com.prisavio.redline";
		});
		// Stats last: their Start sets the toggles after the buttons' own Start.
		hub.mIsSoundStat = MenuStat("IsSound", t, true);
		hub.mIsMusicStat = MenuStat("IsMusic", t, true);
		return go;
	}

	static GameObject BuildRedline()
	{
		// Back is made right after MenuBase and takes cell 0, before BuildCarMenu's coin popup
		// takes cells 1 to 6.
		MenuBase();
		GameObject go = Node("Main", null);
		Main main = go.AddComponent<Main>();
		main.mBackButton = MenuButton("Back", go.transform);
		main.mBackButton.mIsBackButton = true;
		// Every CarMenu field is copied onto Main. BuildRally copies the same set onto RallyMain,
		// so a field added to CarMenu needs a line in both.
		CarMenu m = BuildCarMenu(go.transform);
		main.mCoinPopup = m.mCoinPopup;
		main.mCarItems = m.mCarItems;
		main.mCoins = m.mCoins;
		main.mStars = m.mStars;
		main.mPlayButton = m.mPlay;
		main.mUnlockButton = m.mUnlock;
		main.mCoinButton = m.mCoin;
		main.mMoreGamesButton = m.mMoreGames;
		main.mMusicButton = m.mMusic;
		main.mMusicByButton = m.mMusicBy;
		main.mSoundButton = m.mSound;
		main.mCarLeftButton = m.mCarLeft;
		main.mCarRightButton = m.mCarRight;
		main.mTutorialButton = m.mTutorial;
		main.mGameCenterButton = m.mGameCenter;
		main.mFacebookButton = m.mFacebook;
		main.mTwitterButton = m.mTwitter;
		main.mTutorialScreenSpace = m.mTutorialScreenSpace;
		main.mIsSoundStat = m.mIsSound;
		main.mIsMusicStat = m.mIsMusic;
		main.mIsTutorialShown = m.mIsTutorialShown;
		main.mCarStat = m.mCar;
		main.mTitleRenderer = m.mTitle;
		main.mCoinText = m.mCoinText;
		main.mUnlockOnPriceText = m.mUnlockOnPrice;
		main.mUnlockDownPriceText = m.mUnlockDownPrice;
		return go;
	}

	static GameObject BuildRally()
	{
		MenuBase();
		// A fresh StatsTracks tree for this scene; RallyMain gets its Time stats in map order.
		NoStatFloat[] times = GameTrackStats();
		GameObject go = Node("RallyMain", null);
		Transform t = go.transform;
		RallyMain rally = go.AddComponent<RallyMain>();
		rally.mTrackTimeStats = times;
		rally.mTrackButtons = Node("TrackButtons", t);
		// Track buttons take cells 0 to 2. Each has an Info child with three StarOn nodes and a
		// TrackButton carrying its label from kMapLabels, so Track1 gets "Hills".
		for (int i = 0; i < kMapNames.Length; i++)
		{
			// Add runs the setup at once, so the label copied here is read within this iteration.
			string label = kMapLabels[i];
			NoButton track = MenuButton(kMapNames[i], rally.mTrackButtons.transform);
			MenuStars(Node("Info", track.transform).transform, false);
			Add<TrackButton>(track.gameObject, c => c.mLabel = label);
		}
		NoButton back = MenuButton("Back", t);
		back.mIsBackButton = true;
		// mBackButton holds the GameObject, while mBackHubButton holds the NoButton itself.
		rally.mBackButton = back.gameObject;
		rally.mBackHubButton = MenuButton("BackHub", t);
		rally.mBackHubButton.mIsBackButton = true;
		rally.mTrackInfo = Node("TrackInfo", t);
		MenuText("Time", rally.mTrackInfo.transform, false);
		MenuText("Label", rally.mTrackInfo.transform, false);
		MenuStars(rally.mTrackInfo.transform, false);
		rally.mCarCamera = Node("CarCamera", t);
		CarMenu m = BuildCarMenu(t);
		rally.mCoinPopup = m.mCoinPopup;
		rally.mCarItems = m.mCarItems;
		rally.mCoins = m.mCoins;
		rally.mStars = m.mStars;
		rally.mPlayButton = m.mPlay;
		rally.mUnlockButton = m.mUnlock;
		rally.mCoinButton = m.mCoin;
		rally.mMoreGamesButton = m.mMoreGames;
		rally.mMusicButton = m.mMusic;
		rally.mMusicByButton = m.mMusicBy;
		rally.mSoundButton = m.mSound;
		rally.mCarLeftButton = m.mCarLeft;
		rally.mCarRightButton = m.mCarRight;
		rally.mTutorialButton = m.mTutorial;
		rally.mGameCenterButton = m.mGameCenter;
		rally.mFacebookButton = m.mFacebook;
		rally.mTwitterButton = m.mTwitter;
		rally.mTutorialScreenSpace = m.mTutorialScreenSpace;
		rally.mIsSoundStat = m.mIsSound;
		rally.mIsMusicStat = m.mIsMusic;
		rally.mIsTutorialShown = m.mIsTutorialShown;
		rally.mCarStat = m.mCar;
		rally.mTitleRenderer = m.mTitle;
		rally.mCoinText = m.mCoinText;
		rally.mUnlockOnPriceText = m.mUnlockOnPrice;
		rally.mUnlockDownPriceText = m.mUnlockDownPrice;
		return go;
	}

	// What Main and RallyMain both hold.
	class CarMenu
	{
		/// <summary>
		/// Filled by BuildCarMenu; BuildRedline and BuildRally copy each field onto their own
		/// component one by one.
		/// </summary>
		public CoinPopup mCoinPopup;
		public NoButton mPlay, mUnlock, mCoin, mMoreGames, mMusic, mMusicBy, mSound, mCarLeft, mCarRight, mTutorial, mGameCenter, mFacebook, mTwitter;
		public NoScreenSpace mTutorialScreenSpace;
		public NoStatBool mIsSound, mIsMusic, mIsTutorialShown;
		public NoStatInt mCar;
		public Renderer mTitle;
		public tk2dTextMesh mCoinText, mUnlockOnPrice, mUnlockDownPrice;
		public GameObject mCoins, mStars;
		public CarItem[] mCarItems;
	}

	/// <summary>
	/// Builds the car-select widgets under t. The call order fixes each button's cell: coin popup
	/// first, then Play, Unlock, Coin, MoreGames and so on, with the stat nodes last.
	/// </summary>
	static CarMenu BuildCarMenu(Transform t)
	{
		CarMenu m = new CarMenu();
		m.mCoinPopup = MenuCoinPopup();
		m.mPlay = MenuButton("Play", t);
		m.mUnlock = MenuButton("Unlock", t);
		// Both price texts are children of Unlock and get no renderer here.
		m.mUnlockOnPrice = MenuText("PriceOn", m.mUnlock.transform, false);
		m.mUnlockDownPrice = MenuText("PriceDown", m.mUnlock.transform, false);
		m.mCoin = MenuButton("Coin", t);
		m.mMoreGames = MenuMoreGames(t);
		m.mMusic = MenuToggle("Music", t);
		m.mMusicBy = MenuButton("MusicBy", t);
		m.mSound = MenuToggle("Sound", t);
		m.mCarLeft = MenuButton("CarLeft", t);
		m.mCarRight = MenuButton("CarRight", t);
		m.mGameCenter = MenuButton("GameCenter", t);
		m.mFacebook = MenuUrl("Facebook", t, true);
		m.mTwitter = MenuUrl("Twitter", t, false);
		// Built at the viewport centre, so TutorialContinue gets its cell relative to that spot.
		// Moving the parent to x = -2 afterwards takes the button along, off to the left; put back
		// at the centre, the button lands on its cell again.
		GameObject tutorial = Node("Tutorial", null, View(0.5f, 0.5f));
		// mPos (-2, 0.5, 0) matches the viewport spot the tutorial is parked at below.
		m.mTutorialScreenSpace = Add<NoScreenSpace>(tutorial, c => c.mPos = new Vector3(-2f, 0.5f, 0f));
		m.mTutorial = MenuButton("TutorialContinue", tutorial.transform);
		tutorial.transform.position = View(-2f, 0.5f);
		m.mTitle = Node("Title", t).AddComponent<MeshRenderer>();
		m.mCoins = Node("Coins", t);
		m.mCoinText = MenuText("CoinText", m.mCoins.transform, false);
		m.mStars = Node("Stars", t);
		MenuStars(m.mStars.transform, true);
		GameObject cars = Node("Cars", t);
		m.mCarItems = new CarItem[kCarNames.Length];
		for (int i = 0; i < kCarNames.Length; i++)
		{
			// Car i sits at (2i, 0, 2i) under Cars, so the third car is at (4, 0, 4).
			Transform car = Node(kCarNames[i], cars.transform, new Vector3(2f * i, 0f, 2f * i)).transform;
			// Only car 0's unlock stat starts true. Speed rating equals the index, and the unlock
			// stats are siblings of the car nodes under Cars.
			m.mCarItems[i] = new CarItem { mTransform = car, mSpeedRating = i, mIsUnlocked = MenuStat("IsCarUnlocked" + i, cars.transform, i == 0), mPrice = kCarPrices[i], mPrefabName = kCarNames[i] };
		}
		// Stats last: their Start sets the toggles after the buttons' own Start.
		m.mCar = Add<NoStatInt>(Node("Car", t), c => c.mKey = "Car");
		m.mIsTutorialShown = MenuStat("IsTutorialShown", t, false);
		m.mIsSound = MenuStat("IsSound", t, true);
		m.mIsMusic = MenuStat("IsMusic", t, true);
		return m;
	}

	// The screen-space camera and the sound manager every menu holds; the level's buttons then take cells from the first.
	static void MenuBase()
	{
		// Every menu level gets a fresh camera node and sound manager; the Camera is fetched from
		// the node GameHudCamera returns.
		sMenuCamera = GameHudCamera("ScreenSpaceCamera").GetComponent<Camera>();
		sCell = 0;
		GameSounds();
	}

	// A viewport point of the menu camera, on the plane z = 0.
	static Vector3 View(float x, float y)
	{
		// Depth 0 is passed, and the result is then forced onto z = 0, so every placed object lies
		// on that plane.
		Vector3 p = sMenuCamera.ViewportToWorldPoint(new Vector3(x, y, 0f));
		p.z = 0f;
		return p;
	}

	// A NoButton in a screen cell of its own (9 x 8 cells), so that no two buttons of a level overlap.
	static NoButton MenuButton(string name, Transform parent)
	{
		GameObject go = Node(name, parent);
		// Cells run left to right, nine to a row: cell 10 is column 1 of row 1, at viewport (0.2,
		// 0.79).
		go.transform.position = View(0.1f + sCell % 9 * 0.1f, 0.9f - sCell / 9 * 0.11f);
		sCell++;
		// Menu buttons use a 1.2 by 0.9 hit size.
		return Add<NoButton>(go, c => c.mSize = new Vector2(1.2f, 0.9f));
	}

	static NoButton MenuToggle(string name, Transform parent)
	{
		NoButton button = MenuButton(name, parent);
		// Placed like any other button; only the toggle flag differs.
		button.mIsToggle = true;
		return button;
	}

	static NoButton MenuUrl(string name, Transform parent, bool isFacebook)
	{
		NoButton button = MenuButton(name, parent);
		// Exactly one flag is set: isFacebook false sets only mIsTwitter.
		Add<NoButtonURL>(button.gameObject, c => { c.mIsFacebook = isFacebook; c.mIsTwitter = !isFacebook; });
		return button;
	}

	static NoButton MenuMoreGames(Transform parent)
	{
		NoButton button = MenuButton("MoreGames", parent);
		button.gameObject.AddComponent<NoButtonMoreGames>();
		return button;
	}

	static tk2dTextMesh MenuText(string name, Transform parent, bool hasRenderer)
	{
		GameObject go = Node(name, parent);
		// Only the coin popup's Message and Dots pass true; every other menu text gets no
		// MeshRenderer here.
		if (hasRenderer) go.AddComponent<MeshRenderer>();
		return go.AddComponent<tk2dTextMesh>();
	}

	static NoStatBool MenuStat(string key, Transform parent, bool initial)
	{
		// The object is named by the key, and mInitialBool takes the given default.
		return Add<NoStatBool>(Node(key, parent), c => { c.mKey = key; c.mInitialBool = initial; });
	}

	static void MenuStars(Transform parent, bool hasOff)
	{
		for (int i = 0; i < 3; i++)
		{
			// With hasOff set, the names interleave: StarOn0, StarOff0, StarOn1, StarOff1 and so
			// on.
			Node("StarOn" + i, parent);
			if (hasOff) Node("StarOff" + i, parent);
		}
	}

	// The coin store, off screen until CoinPopup shows it at (0.5, 0.45): a buy button for each product, and Close (also the back key).
	static CoinPopup MenuCoinPopup()
	{
		// Built at (0.5, 0.45) so its buttons take cells around that spot, then parked at x = -2
		// with everything under it.
		GameObject go = Node("CoinPopup", null, View(0.5f, 0.45f));
		Add<NoScreenSpace>(go, c => c.mPos = new Vector3(-2f, 0.45f, 0f));
		GameObject menu = Node("Menu", go.transform);
		for (int i = 0; i < kProductIds.Length; i++)
		{
			string id = kProductIds[i];
			// Buy button i sells kProductIds[i], so Pack0 sells pack0.
			Add<NoStoreKitPurchase>(MenuButton(kBuyButtonNames[i], menu.transform).gameObject, c => c.mProductId = id);
		}
		NoButton close = MenuButton("Close", menu.transform);
		close.mIsBackButton = true;
		CoinPopup popup = Add<CoinPopup>(go, c =>
		{
			c.mMenuObjects = new[] { menu };
			c.mCloseButton = close;
			c.mMessageText = MenuText("Message", go.transform, true);
			c.mDotText = MenuText("Dots", go.transform, true);
		});
		go.transform.position = View(-2f, 0.45f);
		return popup;
	}
}
