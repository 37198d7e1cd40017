/*
 * Races on a map built from a chosen list of sections and checks what pickups and set pieces do as
 * the car reaches them. Race starts the host on a new prefs file, buys Rally and points Config at
 * the first map. It then registers a resource that builds that map from the given section names,
 * loads Game and runs frames until the race starts. Until runs frames up to a time limit and fails
 * if its condition is still false. Reach waits on the player's z, Steer taps the turn buttons
 * toward a lane, and Next walks the section chain from the start.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The track's sections, pickups and set pieces (G10, G11, G15, G18): a rally on the first track, its map replaced
// by chosen "Sections" (straights lie along +z from the origin, lanes at x -2..2), steered with the HUD's turn buttons.
public class WorldTests
{
	static Game Race(params string[] sections)
	{
		// A Guid in the name gives every race an empty prefs file.
		Host.Start(Path.Combine(Path.GetTempPath(), "redline-world-" + Guid.NewGuid() + ".json"));
		// Buy waits past the splash itself, so no StartAtHub is needed.
		RallyPurchase.Buy();
		Config.sTrackType = Config.TrackType.kMap;
		Config.sMapName = Levels.kMapNames[0];
		// Rating 0 selects row 0 of Player.sSpeeds.
		Config.sCarSpeedRating = 0;
		// The registered builder replaces the map loaded from "Maps/" plus the map name, so the
		// track holds only the given sections.
		Engine.RegisterResource("Maps/" + Config.sMapName, () => Levels.Add<TrackMap>(new GameObject(Config.sMapName), m => m.mSectionNames = sections).gameObject);
		Engine.LoadLevelNow("Game");
		Game game = Game.sInstance;
		bool go = false;
		game.HandleRaceStart += () => go = true;
		Until(() => go, 10f);
		return game;
	}

	static void Until(Func<bool> done, float seconds)
	{
		// Time advances by Host.kFrameTime per frame, so a limit of 10 s allows at most 10 /
		// kFrameTime frames; the assert after the loop fails the test on time-out.
		for (float t = 0f; t < seconds && !done(); t += Host.kFrameTime) Host.Frame();
		Assert.True(done());
	}

	static void Reach(Game game, float z) { Until(() => game.player.pos.z >= z, 20f); }

	static void Steer(Game game, float x)
	{
		// At most four taps, each with 0.1 s to move; the final assert checks the lane to one
		// decimal place.
		for (int i = 0; i < 4 && Mathf.Abs(game.player.pos.x - x) > 0.5f; i++)
		{
			Host.Tap(x > game.player.pos.x ? "TurnRight" : "TurnLeft");
			Host.Wait(0.1f);
		}
		Assert.Equal(x, game.player.pos.x, 1);
	}

	static Section Next(Game game, int count)
	{
		Section s = game.track.GetStartSection();
		// Count 0 is the start section, and each count steps once along GetNextSection.
		for (int i = 0; i < count; i++) s = game.track.GetNextSection(s);
		return s;
	}

	[Fact]
	public void G10_PickupsRaiseGasAndGearCoinsAreBankedAndTurnsScoreDriftPoints()
	{
		Game game = Race("Start", "Straight", "Straight", "CornerLeft", "Checkpoint", "Finish");
		Player player = game.player;
		// The third section, the second Straight; Next(game, 3) below is CornerLeft.
		Section straight = Next(game, 2);
		straight.SetGas(true);
		straight.SetBoost(true);
		straight.SetCoin(true);
		Next(game, 3).SetDrift(true);
		float gas = 0f;
		int carried = 0;
		// The gas level is read as the gas trigger hits, and the carried coins as the bank trigger
		// hits.
		player.HandleTriggerHit += t => { if (t == TriggerInfo.Type.kGas) gas = player.gas; else if (t == TriggerInfo.Type.kBank) carried = player.coins; };
		Reach(game, 33f);
		// The boost pickup has raised the gear to 2, and the car moves at the speed in row 0, gear
		// 2, of sSpeeds.
		Assert.Equal(2, player.gear);
		Assert.Equal(Player.sSpeeds[Config.sCarSpeedRating, 2], player.GetComponent<NoLinePointMover>().mVel);
		Assert.True(player.gas > gas && gas > 0f);
		Assert.Equal(1, player.coins);
		Assert.Equal(0, game.score);
		bool over = false;
		game.HandleGameOver += () => over = true;
		Until(() => over, 10f);
		Assert.True(game.score >= 300);
		Assert.True(carried >= 1);
		// Coins carried to the bank move to the game total, and the car's own count returns to 0.
		Assert.Equal(carried, game.coins);
		Assert.Equal(0, player.coins);
	}

	// A drift pickup in a turn that follows a drift turn goes on with the one drift count.
	[Fact]
	public void DriftPointsComeOncePerDriftDistanceThroughTurnAfterTurn()
	{
		Game game = Race("Start", "Straight", "CornerLeft", "CornerLeft", "Straight", "Finish");
		Player player = game.player;
		// The two corners follow each other, each with a drift pickup.
		Next(game, 2).SetDrift(true);
		Next(game, 3).SetDrift(true);
		bool drifting = false;
		int points = 0;
		float distance = 0f;
		player.HandleDriftStateChanged += s => drifting = s != Player.DriftState.kNone;
		player.HandleDriftPoint += g => points++;
		Vector3 last = player.pos;
		Until(() =>
		{
			// Distance counts only on frames where a drift state is set.
			if (drifting) distance += Vector3.Distance(player.pos, last);
			last = player.pos;
			return points > 0 && !drifting;
		}, 20f);
		Assert.True(distance > 15f);
		// One point per 2.5 of drift distance, give or take one: 20 of drift gives 8, so 7 to 9
		// pass.
		Assert.InRange(points, (int)(distance / 2.5f) - 1, (int)(distance / 2.5f) + 1);
	}

	// A wall is found by its collider on a map, which has no finish section kept aside, and with no game center the
	// finish still ends the run. Then a section without a camera line switches off and on, and a minimum group is
	// filled even when its key's chance is zero.
	[Fact]
	public void MapSectionsAreFoundByColliderAndSwitchWhateverTheirSetup()
	{
		Game game = Race("Start", "Oil", "Straight", "Finish");
		Section oil = Next(game, 1), straight = Next(game, 2);
		// Looking up the section's first collider returns that section.
		Assert.Same(straight, game.track.GetSectionFromCollider(straight.mColiders[0]));
		// Without the game center object the finish still triggers game over, with the player
		// alive.
		UnityEngine.Object.Destroy(NoGameCenter.sInstance.gameObject);
		bool over = false;
		game.HandleGameOver += () => over = true;
		Until(() => over, 10f);
		Assert.True(game.player.isAlive);

		bool active = true;
		straight.HandleActivate += a => active = a;
		// With no camera line set, switching the section off and on must still toggle its lines.
		straight.mCameraLine = null;
		straight.SetIsActive(false);
		Assert.True(!active && !straight.mLines[0].gameObject.activeSelf);
		straight.SetIsActive(true);
		Assert.True(active && straight.mLines[0].gameObject.activeSelf);

		WorldObjectInfo barrel = oil.mWorldObjectInfos.First(i => i.mType == WorldObject.Type.kDynamic);
		// A minimum group of one with zero chance must still place the barrel when the section is
		// switched on.
		barrel.mIsMinimum = barrel.mIsMinimumKey = true;
		barrel.mMinimumCount = 1;
		barrel.mProbability = 0f;
		oil.SetIsActive(false);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(OilBarrel)));
		// The fill runs on a background thread joined for 5 s, so a fill that never ends fails the
		// test instead of blocking the run.
		Thread fill = new Thread(() => oil.SetIsActive(true)) { IsBackground = true };
		fill.Start();
		Assert.True(fill.Join(5000));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(OilBarrel)));
	}

	[Fact]
	public void SpinBlocksTurningForADistanceAndACrashSpillsTheCarriedCoins()
	{
		Game game = Race("Start", "Straight", "Oil", "StraightRocks", "Finish");
		Player player = game.player;
		// A coin pickup on the first straight gives the car coins to spill.
		Next(game, 1).SetCoin(true);
		Reach(game, 29f);
		Host.Tap("TurnLeft");
		// The turn tap during the oil spin leaves the car in the middle lane.
		Assert.Equal(0f, player.pos.x, 2);
		Reach(game, 39f);
		Steer(game, -1f);
		Steer(game, 0f);
		Until(() => !player.isAlive, 5f);
		Assert.True(player.coins > 0);
		// Each carried coin becomes one "DeathCoin(Clone)" rigidbody.
		Assert.Equal(player.coins, UnityEngine.Object.FindObjectsOfType(typeof(Rigidbody)).Count(r => r.name == "DeathCoin(Clone)"));
	}

	[Fact]
	public void G11_PondJumpStopsGasBurnTurnsLockOutAndALaunchFliesIntoTheDeathFloor()
	{
		Game game = Race("Start", "Pond", "Traffic", "Whoops", "Finish");
		Player player = game.player;
		Reach(game, 7f);
		float gas = player.gas;
		Reach(game, 13f);
		// No gas is burnt during the pond jump between z 7 and 13, but some is by z 16.
		Assert.Equal(gas, player.gas);
		Reach(game, 16f);
		Assert.True(player.gas < gas);
		Reach(game, 24f);
		Host.Tap("TurnLeft");
		// The turn tap at z 24 is locked out.
		Assert.Equal(0f, player.pos.x, 2);
		Reach(game, 32f);
		Steer(game, -1f);
		bool free = false, over = false;
		player.HandleFree += () => free = true;
		game.HandleGameOver += () => over = true;
		Until(() => free, 5f);
		Vector3 pos = player.pos;
		// Free fires once the car leaves the track, and game over follows.
		Until(() => over, 5f);
		Assert.False(player.isAlive);
		// After going free, the player's position stays where it was, while the car itself lands
		// below y -0.4 and further along z.
		Assert.Equal(pos, player.pos);
		Assert.True(player.carPos.y < -0.4f && player.carPos.z > pos.z);
	}

	[Fact]
	public void G15_EachSetPieceActsWhenTheCarReachesIt()
	{
		Game game = Race("Start", "Oil", "Traffic", "Godzilla", "Boat", "Ship", "CowStampede", "Finish");
		Player player = game.player;
		Traffic traffic = (Traffic)UnityEngine.Object.FindObjectOfType(typeof(Traffic));
		// Each traffic car's "CarAround" animation speed lies in 0.5..1, and one renderer is on
		// for each side.
		foreach (Animation car in traffic.mLeftCarAnimations.Concat(traffic.mRightCarAnimations)) Assert.InRange(car["CarAround"].speed, 0.5f, 1f);
		Assert.Equal(1, traffic.mLeftRenderers.Count(r => r.enabled));
		Assert.Equal(1, traffic.mRightRenderers.Count(r => r.enabled));

		OilBarrel oil = (OilBarrel)UnityEngine.Object.FindObjectOfType(typeof(OilBarrel));
		Reach(game, 9f);
		// Reaching the oil makes the barrel dynamic and hides its shadow.
		Assert.False(oil.transform.Find("Barrel").rigidbody.isKinematic);
		Assert.False(oil.mShadow.enabled);

		Godzilla godzilla = (Godzilla)UnityEngine.Object.FindObjectOfType(typeof(Godzilla));
		Reach(game, 32f);
		Assert.False(godzilla.mColliders[0].enabled);
		// Steers to the first lane, centre then outward, that lies more than 0.5 from every piece
		// of rubble.
		Steer(game, new[] { 0f, -1f, 1f, -2f, 2f }.First(x => godzilla.mRubble.All(r => Mathf.Abs(r.position.x - x) > 0.5f)));
		Reach(game, 37f);
		// The Godzilla collider is off at z 32 and back on by 37.
		Assert.True(godzilla.mColliders[0].enabled);

		Boat boat = (Boat)UnityEngine.Object.FindObjectOfType(typeof(Boat));
		Reach(game, 51f);
		Steer(game, boat.mBoatTransform.position.x);
		Reach(game, 64f);
		// While on the boat, the car and boat positions match to 3 decimals.
		Assert.Equal(0f, Vector3.Distance(boat.mBoatTransform.position, player.carPos), 3);
		Steer(game, boat.mDockEnd.position.x);
		Reach(game, 80f);
		// At the dock the end death colliders switch off, and a frame later the car no longer sits
		// on the boat.
		Assert.False(boat.mEndDeath[0].collider.enabled);
		Host.Frame();
		Assert.NotEqual(player.carPos, boat.mBoatTransform.position);

		Reach(game, 81f);
		Transform ship = ((Ship)UnityEngine.Object.FindObjectOfType(typeof(Ship))).transform;
		float open = ship.Find("WorldObjects/Ship/Ship(Clone)/Ship").position.x;
		// A RoadClosed block is active exactly when it lies more than 0.5 from the open lane's x.
		foreach (Transform block in ship.Find("WorldObjects")) if (block.name == "RoadClosed") Assert.Equal(Mathf.Abs(block.position.x - open) > 0.5f, block.gameObject.activeSelf);
		Steer(game, open);
		Reach(game, 107f);
		Assert.True(player.isAlive);

		Transform herd = ((CowStampede)UnityEngine.Object.FindObjectOfType(typeof(CowStampede))).transform;
		// The cows' x positions are recorded before the stampede.
		float[] cows = herd.Cast<Transform>().Where(c => c.name == "Cow").Select(c => c.position.x).ToArray();
		Reach(game, 109f);
		Host.Wait(0.5f);
		// After half a second each cow has moved toward +x.
		Assert.All(herd.Cast<Transform>().Where(c => c.name == "Cow").Zip(cows), c => Assert.True(c.First.position.x > c.Second));
	}

	[Fact]
	public void G18_CowModePlacesTheCowPickups()
	{
		// sGameMode is static, so finally sets it back for later tests.
		Levels.sGameMode = Game.Mode.kCow;
		try
		{
			Game game = Race("Start", "Straight", "Finish");
			Section straight = Next(game, 1);
			straight.SetGas(true);
			// In cow mode the gas pickup gets a Cow child.
			Assert.NotNull(straight.transform.Find("Gas(Clone)/Cow"));
			Reach(game, 8f);
			// Only gas is switched on, and at z 8 the car is still in gear 1.
			Assert.Equal(1, game.player.gear);
		}
		finally
		{
			Levels.sGameMode = Game.Mode.kNormal;
		}
	}
}
