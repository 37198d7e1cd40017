/*
 * Runs one race: it builds the track, player, camera and death-coin objects, keeps the score,
 * distance, coins and race time, and passes game events to listeners through its public events.
 * When the track reports it is ready, a countdown coroutine fires 3, 2, 1 and 0, starts the race
 * timer on map tracks and raises HandleRaceStart. FireGameOver closes the run. On map tracks it
 * works out the final time and stars. On infinite tracks it checks the best distance and score. In
 * both cases it banks the coins, reports to Game Center and ends the timed metrics event that
 * Awake started.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Game : MonoBehaviour 
{	
		public enum Mode
		{
				kNormal,
				kCow
		}		
		/// <summary>
		/// Shared best values, refreshed through the stat-changed callbacks wired in Awake, so the
		/// high-score checks in AddPoints, AddDistance and FireGameOver compare against the stored
		/// best.
		/// </summary>
		public static int sHighScore = 0;
		public static int sHighDistance = 0;
		public Mode mMode = Mode.kNormal;
		public NoStatInt mHighScoreStat;
		public NoStatInt mHighDisStat;
		public NoStatFloat[] mTrackTimeStats;

		public delegate void OnGameBool(bool inBool);
		public delegate void OnGameEvent();
		public delegate void OnGameInt(int inInt);
		public event OnGameBool HandlePause;
		public event OnGameEvent HandleBrake;
		public event OnGameEvent HandleCoinsChanged;
		public event OnGameEvent HandleDisScored;
		public event OnGameEvent HandleGameOver;
		public event OnGameEvent HandleGameReady;
		public event OnGameEvent HandleHighDistance;
		public event OnGameEvent HandleHighScore;
		public event OnGameEvent HandlePointsScored;
		public event OnGameEvent HandleRaceStart;
		public event OnGameEvent HandleTurnLeft;
		public event OnGameEvent HandleTurnRight;
		public event OnGameInt HandleCountdown;

		bool mIsTimeRunning;
		InAppPurchase mCoinPurchase;
		float mDistance;
		float mTime;
		float mTimeScore;
		float mTimeBrake;
		float mTimeFinal;
		GameCamera mCamera;
		int mCoins;
		int mScore;
		int mStars;
		int mBrakeCount;
		NoStatFloat mTrackTimeStat;
		NoStatInt mMapStarStat;
		Player mPlayer;
		Track mTrack;
		
		public float distance
		{
				get { return mDistance; }
		}

		public float time
		{
				get { return mTime; }
		}

		public float timeScore
		{
				get { return mTimeScore; }
		}
		
		public float timeBrake
		{
				get { return mTimeBrake; }
		}

		public float timeFinal
		{
				get { return mTimeFinal; }
		}

		public float timeBest
		{
				get { return mTrackTimeStat.value; }
		}

		public int coins
		{	get { return mCoins; }	}

		public int score
		{
				get { return mScore; }
		}

		public int stars
		{
				get { return mStars; }
		}
		
		public int starsBest
		{
				get { return mMapStarStat.value; }
		}

		public Track track
		{	get { return mTrack; }	}
		
		public Player player
		{	get { return mPlayer; }	}
		
		public GameCamera gameCamera
		{	get { return mCamera; }	}
		
		public static Game sInstance = null;

		void Awake()
		{
				// Other code reaches the current game through this static; a later Awake replaces
				// it.
				sInstance = this;
				// Distance starts at -2, so a run has to cover 2 units before it counts as
				// positive.
				mDistance = -2;
				mScore = 0;

				GameObject lGameObject = new GameObject("Track");
				mTrack = lGameObject.AddComponent<Track>();
				lGameObject = new GameObject("Player");
				mPlayer = lGameObject.AddComponent<Player>();
				lGameObject = GameObject.Instantiate(Resources.Load("Camera/GameCamera")) as GameObject;
				mCamera = lGameObject.GetComponent<GameCamera>();
				lGameObject = new GameObject("DeathCoins");
				lGameObject.AddComponent<DeathCoins>();
				mCoinPurchase = FindObjectOfType(typeof(InAppPurchase)) as InAppPurchase;

				mTrack.HandleTrackReady += OnTrackReady;
				mHighScoreStat.HandleStatChanged += OnScoreStatChanged;
				mHighDisStat.HandleStatChanged += OnDistanceStatChanged;
				// The game listens to its own brake event, so each FireBrake also increases
				// mBrakeCount for the map time penalty.
				HandleBrake += OnBrake;

				switch(Config.sTrackType)
				{
				case Config.TrackType.kMap:
						// Map runs read their best-time and best-star stats from objects under
						// /StatsTracks named after Config.sMapName; these stats stay unset in
						// infinite mode.
						mTrackTimeStat = transform.Find("/StatsTracks/" + Config.sMapName + "/Time").GetComponent<NoStatFloat>();
						mMapStarStat = mTrackTimeStat.transform.parent.FindChild("Stars").GetComponent<NoStatInt>();
						// The timed metrics event opened here is closed under the same name in
						// FireGameOver.
						NoMetrics.LogEvent("GameRally", true);
						break;
				case Config.TrackType.kInfinite:
						NoMetrics.LogEvent("Game", true);
						break;
				}
		}

		/// <summary>
		/// Any amount is added, but the sound and HandleCoinsChanged only happen for positive
		/// amounts.
		/// </summary>
		public void AddCoins(int inCoins)
		{
				mCoins += inCoins;
				if(inCoins > 0)
				{
						if(Config.sIsSound)
								NoSoundManager.sInstance.Play("CoinsBanked");
						if(HandleCoinsChanged != null)
								HandleCoinsChanged();
				}
		}

		public void AddDistance(float inDis)
		{
				// Fires HandleHighDistance only on the step that crosses the best: with a best of
				// 100, going from 98 to 103 fires it, but going from 100 to 103 does not.
				if(mDistance < sHighDistance && mDistance + inDis > sHighDistance)
				{
						if(HandleHighDistance != null)
								HandleHighDistance();
				}
				mDistance += inDis;
				if(HandleDisScored != null)
						HandleDisScored();
		}

		public void AddPoints(int inPoints)
		{
				// Unlike distance, a score that equals the best still counts: from 50 to 51 with a
				// best of 50 fires HandleHighScore.
				if(mScore <= sHighScore && mScore + inPoints > sHighScore)
				{
						if(HandleHighScore != null)
								HandleHighScore();
				}
				mScore += inPoints;
				if(HandlePointsScored != null)
						HandlePointsScored();
				if(Config.sIsSound)
						NoSoundManager.sInstance.Play("Point");
		}

		/// <summary>
		/// The gaps between counts shrink: 1 s before 3, then 0.9, 0.8 and 0.7 s, about 3.4 s in
		/// total before 0 and race start.
		/// </summary>
		IEnumerator CountDown()
		{
				float lTime = 1;
				yield return new WaitForSeconds(lTime);
				if(HandleCountdown != null)
						HandleCountdown(3);
				yield return new WaitForSeconds(lTime * .9f);
				if(HandleCountdown != null)
						HandleCountdown(2);
				yield return new WaitForSeconds(lTime * .8f);
				if(HandleCountdown != null)
						HandleCountdown(1);
				yield return new WaitForSeconds(lTime * .7f);
				
				if(Config.sTrackType == Config.TrackType.kMap)
				{
						mIsTimeRunning = true;
						StartCoroutine(UpdateTime());
				}
				
				if(HandleCountdown != null)
						HandleCountdown(0);
				if(HandleRaceStart != null)
						HandleRaceStart();
		}

		public void FireBrake()
		{
				if(HandleBrake != null)
						HandleBrake();
		}

		public void FireTurnLeft()
		{
				if(HandleTurnLeft != null)
						HandleTurnLeft();
		}

		public void FireTurnRight()
		{
				if(HandleTurnRight != null)
						HandleTurnRight();
		}

		public void FirePause(bool inIsPaused)
		{
				if(HandlePause != null)
						HandlePause(inIsPaused);
		}

		public void FireGameOver()
		{
				bool lIsHighDistance = false;
				bool lIsHighScore = false;
				bool lIsHighMapTime = false;
				float lAverageSpeedMapRun = 0;

				switch(Config.sTrackType)
				{
				case Config.TrackType.kMap:
						mIsTimeRunning = false;
						// A map run gets a final time only if the player finished alive with gas
						// left; otherwise the stats, stars and Game Center reports are skipped.
						if(mPlayer.isAlive && mPlayer.gas > 0)
						{
								mTimeBrake = mBrakeCount * Config.kBrakeTimeMultiplier;
								mTimeScore = mScore * Config.kScoreTimeMultiplier + .001f;
								// Braking adds time and points take time off: with mTime 60,
								// mTimeBrake 4 and mTimeScore 5.001, mTimeFinal is 58.999.
								mTimeFinal = mTime + mTimeBrake - mTimeScore;
								// A stored time of 0 means no time has been saved yet, so any
								// finish becomes the best.
								if(mTimeFinal < mTrackTimeStat.value || mTrackTimeStat.value == 0)
								{
										lIsHighMapTime = true;
										mTrackTimeStat.SetStat(mTimeFinal, true);
								}
								
								lAverageSpeedMapRun = mTrack.mapLength / mTimeFinal;
														
								mStars = 0;
								// The thresholds are checked from index 2 down, so index 2 must be
								// the highest average speed, for three stars.
								if(lAverageSpeedMapRun > Config.kStarSpeedAverage[2])
										mStars = 3;
								else if(lAverageSpeedMapRun > Config.kStarSpeedAverage[1])
										mStars = 2;
								else if(lAverageSpeedMapRun > Config.kStarSpeedAverage[0])
										mStars = 1;
								
								if(stars > mMapStarStat.value)
										mMapStarStat.SetStat(stars, true);

								NoDebug.Log("RunStats: AvSpeed:" + lAverageSpeedMapRun + " MapLength:" + mTrack.mapLength + " Stars:" + stars);
								if(NoGameCenter.sInstance != null)
										NoGameCenter.sInstance.ReportScore(mTrackTimeStat.value, "redline." + Config.sMapName.ToLower());
			
								float lScore = 0;
								// The rally-champion score is the sum of the best times stored for
								// every track in mTrackTimeStats.
								for(int i = 0; i < mTrackTimeStats.Length; i ++)
								{
										lScore += mTrackTimeStats[i].value;
								}
								if(NoGameCenter.sInstance != null)
										NoGameCenter.sInstance.ReportScore(lScore, "redline.rallychamp");
						}
						break;
				case Config.TrackType.kInfinite:
						// These checks use the static bests before SetStat runs, because SetStat
						// can update the statics through the stat-changed callbacks.
						if(mDistance > sHighDistance)
						{
								mHighDisStat.SetStat((int)mDistance, true);
								lIsHighDistance = true;
						}
						if(mScore > sHighScore)
						{
								mHighScoreStat.SetStat(mScore, true);
								lIsHighScore = true;
						}
						if(NoGameCenter.sInstance != null)
								NoGameCenter.sInstance.ReportScore((int)mDistance, "distance");
						if(NoGameCenter.sInstance != null)
								NoGameCenter.sInstance.ReportScore(mScore, "score");

						break;
				}
				
				// Coins earned this run are added to the stored coin total only when an
				// InAppPurchase object was found in Awake.
				if(mCoinPurchase != null)
						mCoinPurchase.mCoinStat.SetStat(mCoinPurchase.mCoinStat.value + mCoins, true);
				
				if(Config.sIsMusic)
						NoMusic.sInstance.Stop();

				if(HandleGameOver != null)
						HandleGameOver();

				Dictionary<string, string> lEvent = new Dictionary<string, string>();
				string lString = string.Empty;
				lEvent.Add("Car", Config.sCarPrefabName);
				lEvent.Add("Score", NoMetrics.GetStringValueRange(mScore, 5000));
				lEvent.Add("CoinsEarned", NoMetrics.GetStringValueRange(mCoins, 5));
				if(mCoinPurchase != null)
						lEvent.Add("CoinsTotal", NoMetrics.GetStringValueRange(mCoinPurchase.mCoinStat.value, 100));
				lEvent.Add("Gear", mPlayer.gear.ToString());
				lEvent.Add("Brake", NoMetrics.GetStringValueRange(mPlayer.timeBrakeCount, 5));
				
				switch(Config.sTrackType)
				{
				case Config.TrackType.kMap:
						lString = lIsHighMapTime ? "true" : "false";
						lEvent.Add("BestTime", lString);
						lEvent.Add("Time", NoMetrics.GetStringValueRange((int)mTime, 3000));
						lEvent.Add("Stars", stars.ToString());
						lEvent.Add("AverageSpeed", ((int)lAverageSpeedMapRun).ToString());
						NoMetrics.EndTimedEvent("GameRally", lEvent);
						break;
				case Config.TrackType.kInfinite:
						lEvent.Add("Distance", NoMetrics.GetStringValueRange((int)mDistance, 250));
						lString = lIsHighDistance ? "true" : "false";
						lEvent.Add("HighDistance", lString);
						lString = lIsHighScore ? "true" : "false";
						lEvent.Add("HighScore", lString);
						// In infinite mode a run with no gas left is logged as out of gas, and any
						// other end as a crash.
						lString = (mPlayer.gas <= 0) ? "OutOfGas" : "Crash";
						lEvent.Add("Death", lString);
						NoMetrics.EndTimedEvent("Game", lEvent);
						break;
				}		
		}

		void OnBrake()
		{
				mBrakeCount ++;
		}

		void OnTrackReady()
		{
				if(HandleGameReady != null)
						HandleGameReady();

				StartCoroutine(CountDown());
		}

		void OnScoreStatChanged(int inInt)
		{
				sHighScore = inInt;
		}

		void OnDistanceStatChanged(int inInt)
		{
				sHighDistance = inInt;
		}

		/// <summary>
		/// Runs once per frame and stops on the frame after FireGameOver clears mIsTimeRunning;
		/// each frame adds Time.deltaTime scaled by Config.kBrakeTimeMultiplier.
		/// </summary>
		IEnumerator UpdateTime()
		{
				while(mIsTimeRunning)
				{
						mTime += Time.deltaTime * Config.kBrakeTimeMultiplier;
						yield return null;
				}
		}
}
