/*
 * Drives the whole game through Host from a fresh save file into races on the "Game" level. The
 * tests assert on HUD text, PlayerPrefs, speed and time scale, and the scores and achievements
 * sent to the play services. Race taps through the menus, Go waits for a new Game and records its
 * countdown into the shared sCountdown, and Over waits for game over and the results.
 * Player.sGasBurnRate is static and set per race to control how soon the gas runs out; Dispose
 * puts it back to 0.25.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The level "Game" through the host: a fresh player goes Splash, Hub, Redline (or Rally and a track), Play, Loader, Game.
public class GameTests : IDisposable
{
	/// <summary>
	/// Cleared by Go before it subscribes, so it holds only the newest Game's countdown numbers.
	/// </summary>
	static readonly List<int> sCountdown = new List<int>();

	/// <summary>
	/// xUnit disposes each test's instance, so resetting the static burn rate keeps a fast burn
	/// from carrying into the next test.
	/// </summary>
	public void Dispose() { Player.sGasBurnRate = 0.25f; }

	static Game Race(string track = null, float gasBurnRate = 0.25f)
	{
		Player.sGasBurnRate = gasBurnRate;
		// A unique save path per call makes every race start as a new player with no records.
		Host.Start(Path.Combine(Path.GetTempPath(), "redline-game-" + Guid.NewGuid() + ".json"));
		// A rally race buys the rally first so its menu path is open.
		if (track != null) RallyPurchase.Buy();
		Host.Wait(1.2f);
		Host.Tap(track == null ? "Redline" : "Rally");
		Host.Wait(0.5f);
		if (track != null) Host.Tap(track);
		Host.Tap("Play");
		Host.Tap("TutorialContinue");
		return Go(null);
	}

	// Frames until a new Game's countdown says Go.
	static Game Go(Game old)
	{
		// Comparing against old by reference makes a replay wait for a new Game instead of
		// accepting the one that just ended.
		Until(() => Engine.sLoadedLevelName == "Game" && !ReferenceEquals(Game.sInstance, old), 5f);
		Game game = Game.sInstance;
		bool go = false;
		sCountdown.Clear();
		// The handlers are attached as soon as the Game exists, before its countdown starts.
		game.HandleCountdown += n => sCountdown.Add(n);
		game.HandleRaceStart += () => go = true;
		Until(() => go, 20f);
		return game;
	}

	// Frames until the run ends and its results show.
	static void Over(Game game)
	{
		bool over = false;
		game.HandleGameOver += () => over = true;
		Until(() => over, 30f);
		// Lets the results screen finish appearing before the caller reads it.
		Host.Wait(2.5f);
	}

	static void Until(Func<bool> done, float seconds)
	{
		// Steps one Host frame at a time until the condition holds or the time budget runs out;
		// the final assertion turns a timeout into a failure.
		for (float t = 0f; t < seconds && !done(); t += Host.kFrameTime) Host.Frame();
		Assert.True(done());
	}

	static string Text(string path) { return GameObject.Find(path).GetComponent<tk2dTextMesh>().text; }

	static NoButton.DisplayMode Mode(string name) { return Host.FindButton(name).mMode; }

	[Fact]
	public void G6_RaceCountsDownThenDrivesAlongALaneBurningGas()
	{
		Game game = Race();
		// The countdown runs 3, 2, 1 and then 0, at which the race starts.
		Assert.Equal(new[] { 3, 2, 1, 0 }, sCountdown);
		Assert.Equal("Go!!!", Text("/Hud/Messenger/Message"));
		Assert.Equal("Start", game.track.GetStartSection().name);
		Host.Wait(3f);
		Player player = game.player;
		Assert.InRange(game.distance, 12f, 22f);
		Assert.InRange(player.gas, 90f, 99f);
		Assert.Equal(((int)game.distance).ToString(), Text("/Hud/ScoreMeters/DistanceMeter"));
		// The gas bar is half a unit wide per unit of gas, within 0.5.
		Assert.InRange(GameObject.Find("/Hud/GasMeter/Gas").GetComponent<tk2dSlicedSprite>().dimensions.x - player.gas * 0.5f, -0.5f, 0.5f);
		NoLine lane = player.GetComponent<NoLinePoint>().mLine;
		Assert.Contains(lane, UnityEngine.Object.FindObjectsOfType(typeof(Section)).Cast<Section>().SelectMany(s => s.mLines));
		// The car sits on the lane it follows, which belongs to one of the loaded sections.
		Assert.Equal(0f, Vector3.Distance(NoLine.GetClosestPoint(lane, player.pos), player.pos), 3);
	}

	[Fact]
	public void G7_TurnButtonsMoveToTheNeighbouringLane()
	{
		Game game = Race();
		// Taking the transform before the tap measures the new position in the car's old frame,
		// where a lane change is about one unit along x.
		Matrix4x4 before = game.player.transform.worldToLocalMatrix;
		Assert.True(Host.Tap("TurnLeft"));
		Assert.InRange(before.MultiplyPoint(game.player.pos).x, -1.1f, -0.9f);
		before = game.player.transform.worldToLocalMatrix;
		Assert.True(Host.Tap("TurnRight"));
		Assert.InRange(before.MultiplyPoint(game.player.pos).x, 0.9f, 1.1f);
	}

	[Fact]
	public void G8_BrakeSlowsTimeToAQuarterAndBackAndIsCounted()
	{
		Game game = Race();
		Host.Tap("Brake");
		// The brake drops the time scale to about a quarter, and it climbs back to 1 within about
		// 1.5 s.
		Assert.InRange(Time.timeScale, 0.25f, 0.3f);
		Assert.Equal("Time Brake!", Text("/Hud/Messenger/Message"));
		Host.Wait(0.5f);
		Assert.InRange(Time.timeScale, 0.5f, 0.99f);
		Host.Wait(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1, game.player.timeBrakeCount);
	}

	[Fact]
	public void BrakeOverheatBlocksBrakeAndPauseUntilItCools()
	{
		Game game = Race();
		Host.Tap("Brake");
		// A single brake overheats, which disables both Brake and Pause.
		Assert.True(game.player.isOverheated);
		Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("Brake"));
		Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("Pause"));
		Host.Tap("Brake");
		// Tapping while overheated does not count as another brake.
		Assert.Equal(1, game.player.timeBrakeCount);
		Until(() => !game.player.isOverheated, 3f);
		Assert.Equal(NoButton.DisplayMode.kOn, Mode("Brake"));
		Assert.Equal(NoButton.DisplayMode.kOn, Mode("Pause"));
		Host.Tap("Brake");
		Assert.Equal(2, game.player.timeBrakeCount);
	}

	[Fact]
	public void G9_PauseStopsTimeUnderAPausedOverlayUntilTappedAgain()
	{
		Game game = Race();
		Assert.Null(GameObject.Find("/Hud/Loader"));
		Host.Tap("Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Paused", Text("/Hud/Loader/TextMesh"));
		Assert.True(AudioListener.pause);
		float distance = game.distance;
		Host.Wait(1f);
		// With time stopped the distance does not change over a second of frames.
		Assert.Equal(distance, game.distance);
		Assert.Equal(NoButton.DisplayMode.kDisabled, Mode("TurnLeft"));
		Host.Tap("Pause");
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("/Hud/Loader"));
		Assert.False(AudioListener.pause);
		Assert.Equal(NoButton.DisplayMode.kOn, Mode("TurnLeft"));
	}

	[Fact]
	public void RunningOutOfGasCoastsToAStopAndEndsTheRun()
	{
		// A burn rate of 5 empties the tank within five seconds.
		Game game = Race(null, 5f);
		Until(() => game.player.gas <= 0f, 5f);
		float distance = game.distance;
		Over(game);
		// After the gas runs out the car coasts 3 to 8 metres before the run ends, and the player
		// is still alive.
		Assert.InRange(game.distance - distance, 3f, 8f);
		Assert.True(game.player.isAlive);
		Assert.Equal("Out of Fuel", Text("/Hud/Messenger/Message"));
	}

	[Fact]
	public void G12_GameOverSavesRecordsBanksCoinsAndShowsResults()
	{
		Game game = Race(null, 1.5f);
		game.AddCoins(2);
		Assert.Equal("2", Text("/Hud/CoinMeter/CoinText"));
		Over(game);
		int distance = (int)game.distance;
		// The first run is also the best, so the distance and the best distance read the same.
		Assert.Equal(NoUtil.GetComaSeperatedValue(distance.ToString()), Text("/Hud/Results/Distance"));
		Assert.Equal(Text("/Hud/Results/Distance"), Text("/Hud/Results/HighDistance"));
		Assert.Equal(NoUtil.GetComaSeperatedValue(game.score.ToString()), Text("/Hud/Results/HighScore"));
		Assert.Equal("2", Text("/Hud/Results/Coins"));
		Assert.Equal(2, InAppPurchase.sInstance.mCoinStat.value);
		Assert.Equal(distance, PlayerPrefs.GetInt("HighDistance"));
		Assert.Equal(game.score, PlayerPrefs.GetInt("HighScore"));
		Assert.Contains(new KeyValuePair<string, long>("distance", distance), PlayGameServices.sSubmittedScores);
		// No GC child is found under the results distance in this run.
		Assert.Null(GameObject.Find("/Hud/Results/Distance/GC"));
		Host.Tap("Play");
		Go(game);
	}

	[Fact]
	public void G13_MissionCompletesAtGameOverIsReportedAndCanBeChanged()
	{
		Game game = Race(null, 5f);
		Over(game);
		Assert.Equal("Drive 100m", Text("/Hud/Results/Mission"));
		Assert.Equal("new mission", Text("/Hud/Results/MissionLabel"));
		Host.Tap("MissionUp");
		// MissionUp and MissionDown step through the mission list and back.
		Assert.Equal("Bank 3 coins", Text("/Hud/Results/Mission"));
		Host.Tap("MissionDown");
		Assert.Equal("Drive 100m", Text("/Hud/Results/Mission"));
		// A slower burn lets the second run pass 100 m and finish the distance mission.
		Player.sGasBurnRate = 0.9f;
		Host.Tap("Play");
		game = Go(game);
		Over(game);
		Assert.True(game.distance > 100f);
		Assert.Equal("mission finished", Text("/Hud/Results/MissionLabel"));
		Assert.Contains("redline.mission.distance", PlayGameServices.sUnlockedAchievements);
		Host.Tap("Menu");
		Until(() => Engine.sLoadedLevelName == "Redline", 1f);
	}

	[Fact]
	public void G14_BestDistanceIsMarkedAndPassingItIsAnnounced()
	{
		Game game = Race(null, 5f);
		game.AddPoints(300);
		Over(game);
		int best = PlayerPrefs.GetInt("HighDistance");
		Player.sGasBurnRate = 0.25f;
		Host.Tap("Play");
		game = Go(game);
		DistanceLine marker = (DistanceLine)UnityEngine.Object.FindObjectOfType(typeof(DistanceLine));
		Assert.True(marker.transform.GetChild(0).GetComponent<Renderer>().enabled);
		Assert.NotNull(marker.GetComponent<NoLinePoint>().mLine);
		// Points come in steps: one lands on the best score, the next passes it.
		Assert.True(Game.sHighScore >= 300 && game.score == 0);
		// Adding exactly the gap up to the best score does not announce it; only the next 100
		// points, which pass it, do.
		game.AddPoints(Game.sHighScore - game.score);
		Assert.NotEqual("New High Score!", Text("/Hud/Messenger/Message"));
		game.AddPoints(100);
		Assert.Equal("New High Score!", Text("/Hud/Messenger/Message"));
		Until(() => game.distance > best, 10f);
		Assert.Equal("New High Dis!", Text("/Hud/Messenger/Message"));
		// When the distance passes the old best, the car is within 2.5 of the marker.
		Assert.InRange(Vector3.Distance(game.player.pos, marker.transform.position), 0f, 2.5f);
	}

	[Fact]
	public void G17_RallyFinishShowsTimeStarsAndBestThenDnfOnACrash()
	{
		Game game = Race("Track0");
		Host.Wait(2.5f);
		Assert.Equal("2", Text("/Hud/RallyTime/Sec1"));
		Over(game);
		Assert.True(game.player.isAlive);
		Assert.Equal(game.timeFinal, PlayerPrefs.GetFloat("Track0Time"));
		Assert.Equal(game.stars, PlayerPrefs.GetInt("Track0Stars"));
		Assert.Contains(PlayGameServices.sSubmittedScores, k => k.Key == "redline.track0");
		Assert.Equal(Text("/Hud/RallyResults/TimeFinal/Result"), Text("/Hud/RallyResults/TimeFinal/Best"));
		// The number of lit star objects matches the stars earned.
		Assert.Equal(game.stars, Enumerable.Range(0, 3).Count(i => GameObject.Find("/Hud/RallyResults/Stars/StarOn" + i) != null));
		Host.Tap("Menu");
		Until(() => Engine.sLoadedLevelName == "Rally", 1f);
		Host.Tap("Track0");
		Assert.NotEqual("No Time", Text("/RallyMain/TrackInfo/Time"));
		Host.Tap("Back");
		Host.Tap("Track1");
		Host.Tap("Play");
		game = Go(game);
		Over(game);
		Assert.False(game.player.isAlive);
		// The second track ends in a crash, which shows DNF and stores no time.
		Assert.Equal("DNF", Text("/Hud/RallyResults/TimeFinal/Result"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("Track1Time"));
	}

	[Fact]
	public void RallyTimeAddsBrakePenaltyLessScoreBonusKeepsTheBestAndEarnsStars()
	{
		Game game = Race("Track0");
		Over(game);
		float first = game.timeFinal;
		// The final time is the raw time minus the score bonus and 0.001.
		Assert.Equal(game.time - game.score * Config.kScoreTimeMultiplier - 0.001f, first, 2);
		Host.Tap("Play");
		game = Go(game);
		Host.Tap("Brake");
		Over(game);
		// A brake adds kBrakeTimeMultiplier to the final time.
		Assert.Equal(game.time + Config.kBrakeTimeMultiplier - game.score * Config.kScoreTimeMultiplier - 0.001f, game.timeFinal, 2);
		Assert.Equal(Math.Min(first, game.timeFinal), game.timeBest);
		// One star is earned for each threshold that the average speed, mapLength / timeFinal,
		// exceeds.
		Assert.Equal(Config.kStarSpeedAverage.Count(s => game.track.mapLength / game.timeFinal > s), game.stars);
		Assert.True(game.starsBest >= game.stars);
	}

	[Fact]
	public void G19_CameraFollowsTheCameraLineAndZoomsWithGear()
	{
		Game game = Race();
		Host.Wait(2f);
		Camera camera = game.gameCamera.GetComponentInChildren<Camera>();
		Assert.Equal(4.5f, camera.orthographicSize);
		Assert.InRange(Vector3.Distance(game.gameCamera.transform.position, game.player.pos), 0f, 2f);
		Until(() => game.player.gear > 0, 60f);
		Host.Wait(2f);
		// Once the car is in a higher gear, the camera zooms out from 4.5 to between 4.6 and 5.
		Assert.InRange(camera.orthographicSize, 4.6f, 5f);
		// The clouds ride with the camera: as the car drives they drift across, and new ones come in.
		Transform clouds = game.gameCamera.transform.Find("Clouds/Clouds");
		Func<Transform, string> look = c => c.gameObject.activeSelf ? c.localPosition.ToString() : "off";
		string[] seen = Enumerable.Range(0, clouds.childCount).Select(i => look(clouds.GetChild(i))).ToArray();
		bool drifted = false, came = false;
		// Samples every 0.5 s for 10 s. A cloud that stays on and moves counts as drifted, and one
		// that goes from off to on counts as having come in.
		for (float t = 0f; t < 10f; t += 0.5f)
		{
			Host.Wait(0.5f);
			for (int i = 0; i < seen.Length; i++)
			{
				string now = look(clouds.GetChild(i));
				drifted |= seen[i] != "off" && now != "off" && now != seen[i];
				came |= seen[i] == "off" && now != "off";
				seen[i] = now;
			}
		}
		Assert.True(drifted && came);
		Assert.NotNull(WorldRenderer.sInstance);
	}

	[Fact]
	public void G20_DebugResetReloadsTheGameAfterGameOver()
	{
		Game game = Race(null, 5f);
		// Reset does nothing during a race and only reloads the game after game over.
		Assert.False(Host.Tap("Reset"));
		Over(game);
		Assert.True(Host.Tap("Reset"));
		Go(game);
	}
}
