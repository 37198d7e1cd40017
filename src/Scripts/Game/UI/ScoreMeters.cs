/*
 * Keeps the in-game distance and score labels current from Game's events; distance stops updating
 * at game over.
 */
using UnityEngine;

public class ScoreMeters : MonoBehaviour 
{
	public tk2dTextMesh mDistanceText;
	public tk2dTextMesh mScoreTextMesh; 
		
	private bool mIsGameOver;
	
	private void Start () 
	{
		Game.sInstance.HandlePointsScored += OnPointsScored;
		Game.sInstance.HandleDisScored += OnDisScored;
		Game.sInstance.HandleGameOver += OnGameOver;
		
		mDistanceText.text = "0"; mDistanceText.Commit();  
		mScoreTextMesh.text = "0"; mScoreTextMesh.Commit();
	}
	
	private void OnGameOver()
	{
		mIsGameOver = true;
		
		// On map tracks, ending while alive with gas left shows 100% whatever percentage was last
		// drawn.
		if(Config.sTrackType == Config.TrackType.kMap && Game.sInstance.player.isAlive && Game.sInstance.player.gas > 0)
		{
			mDistanceText.text = "100%";
			mDistanceText.Commit();
		}
	}
	
	private void OnDisScored()
	{
		if(mIsGameOver)
		{ 
			return;
		}
		
		if(Config.sTrackType == Config.TrackType.kInfinite)
		{
			// Infinite tracks show whole distance, capped at 9999999.
			mDistanceText.text = Mathf.Clamp((int)Game.sInstance.distance, 0, 9999999).ToString();
		}
		else
		{
			// Map tracks show progress: distance 450 on a 1200-long map gives 37.5, truncated to
			// 37, then clamped to 0–100.
			int percent = (int)(100f * (Game.sInstance.distance / Game.sInstance.track.mapLength) );
			percent = Mathf.Clamp(percent, 0, 100);
			mDistanceText.text = percent.ToString() + "%";	
		}
		
		mDistanceText.Commit();
	}
	
	private void OnPointsScored()
	{
		mScoreTextMesh.text = Game.sInstance.score.ToString();
		mScoreTextMesh.Commit();
	}
}
