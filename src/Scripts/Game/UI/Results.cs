/*
 * Runs the end-of-game results panel on infinite tracks only; on other track types the object
 * turns itself off. At start it hides its children and wires the button and mission handlers. On
 * game over it waits a second, shows an interstitial if NoChartboost exists and waits half a
 * second more. It then reveals the children and fills in distance, score, both records, coins and
 * the current mission. Menu and Play stop the music and load the Loader scene, after setting
 * NoLoader.sLevelName.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Results : MonoBehaviour
{
	public Color mNewMissionColor;
	public Color mMissionColor;	
	
	public NoButton mMenuButton;
	public NoButton mPlayButton;
	public NoButton mDistanceLeaderboardButton;
	public NoButton mScoreLeaderboardButton;
	public NoButton mMissionUpButton;
	public NoButton mMissionDownButton;
	
	public Renderer mNewMissionWindow;
	public tk2dTextMesh mDistanceText;
	public tk2dTextMesh mHighDistanceText;
	public tk2dTextMesh mScoreText;
	public tk2dTextMesh mHighScoreText;
	public tk2dTextMesh mCoinsText;
	
	public tk2dTextMesh mMissionText;
	public tk2dTextMesh mMissionLabel;
	public tk2dSprite mMissionUpSprite;
	public tk2dSprite mMissionDownSprite;	
	
	private Transform mTransform;
	private MissionManager mMissionManager;
	
	private void Start()
	{
		// The GC children under Distance and Score are hidden on every track type.
		transform.FindChild("Distance/GC").gameObject.SetActive(false);
		transform.FindChild("Score/GC").gameObject.SetActive(false);
		
	
		
		if(Config.sTrackType == Config.TrackType.kInfinite)
		{
			// mTransform is set only on this branch, and SetIsActive relies on it.
			mTransform = transform;
			mMissionManager = FindObjectOfType(typeof(MissionManager)) as MissionManager;
			mMenuButton.HandleButtonTriggered += OnMenuButton;
			mPlayButton.HandleButtonTriggered += OnPlayButton;
			mDistanceLeaderboardButton.HandleButtonTriggered += OnDisLeaderboard;
			mScoreLeaderboardButton.HandleButtonTriggered += OnScoreLeaderboard;
			mMissionUpButton.HandleButtonTriggered += OnMissionUp;
			mMissionDownButton.HandleButtonTriggered += OnMissionDown;
			mMissionManager.HandleMissionSet += OnMissionSet;
			
			Game.sInstance.HandleGameOver += OnGameOver;
			
			
			
	
			SetIsActive(false);
		}
		else
		{
			gameObject.SetActive(false);
		}
		
		
	}	
	
	/// <summary>
	/// Colours the mission text and both arrow sprites by status. An achieved mission uses
	/// mMissionColor and hides the new-mission window; otherwise mNewMissionColor is used and the
	/// window is shown. Runs from MissionManager's event and at the end of ShowResults.
	/// </summary>
	private void OnMissionSet(string inString, bool inIsAchieved)
	{
		mMissionText.text = inString;
		
		if(inIsAchieved)
		{
			mMissionLabel.text = "mission finished";
			mMissionText.color = mMissionColor;
			mMissionUpSprite.color = mMissionColor;
			mMissionDownSprite.color = mMissionColor;
			
			mNewMissionWindow.enabled = false;
		}
		else
		{
			mMissionLabel.text = "new mission";
			mMissionText.color = mNewMissionColor;
			mMissionUpSprite.color = mNewMissionColor;
			mMissionDownSprite.color = mNewMissionColor;
			
			mNewMissionWindow.enabled = true;
		}
		
		mMissionText.Commit();
		mMissionLabel.Commit();
	}
	
	private void OnMissionDown()
	{
		// The arrows only ask MissionManager to step; the display changes only when MissionManager
		// raises HandleMissionSet.
		mMissionManager.MissionDown();
	}
	
	private void OnMissionUp()
	{
		mMissionManager.MissionUp();
	}	
	
	/// <summary>
	/// Both leaderboard buttons only play the click sound and log.
	/// </summary>
	private void OnScoreLeaderboard()
	{
		if(Config.sIsSound)
			NoSoundManager.sInstance.Play("Button"); 
		
		Debug.Log("Results: Score Leaderboard");
	}
	
	private void OnDisLeaderboard()
	{
		if(Config.sIsSound)
			NoSoundManager.sInstance.Play("Button"); 
		
		Debug.Log("Results: Dis Leaderboard");
	}
	
	private void OnPlayButton()
	{
		if(Config.sIsSound)
			NoSoundManager.sInstance.Play("Button"); 
		
		Debug.Log("Results: Play");
		// sLevelName is set before the Loader scene loads; the Menu button takes the same path
		// with Redline.
		NoLoader.sLevelName = "Game";
		NoMusic.sInstance.Stop();
		Application.LoadLevel("Loader");
	}
	
	private void OnMenuButton()
	{
		if(Config.sIsSound)
			NoSoundManager.sInstance.Play("Button"); 
		
		Debug.Log("Results: Menu");
		NoLoader.sLevelName = "Redline";
		
		NoMusic.sInstance.Stop();
		Application.LoadLevel("Loader");
	}

	private void OnGameOver()
	{
		StartCoroutine(ShowResults());
	}
	
	private IEnumerator ShowResults()
	{
		yield return new WaitForSeconds(1f);
		
		if(NoChartboost.sInstance != null)
		{
			NoChartboost.sInstance.ShowInterstitial();
		}		
		
		yield return new WaitForSeconds(.5f);
		
		SetIsActive(true);
		
		// Distance is truncated to a whole number before comma formatting, so 12345.8 is formatted
		// from 12345.
		mDistanceText.text = NoUtil.GetComaSeperatedValue(((int)Game.sInstance.distance).ToString());
		mDistanceText.Commit();
		mHighDistanceText.text = NoUtil.GetComaSeperatedValue(Game.sHighDistance.ToString());
		mHighDistanceText.Commit();
		mScoreText.text =  NoUtil.GetComaSeperatedValue(Game.sInstance.score.ToString());
		mScoreText.Commit();
		mHighScoreText.text = NoUtil.GetComaSeperatedValue(Game.sHighScore.ToString());
		mHighScoreText.Commit();
		mCoinsText.text = Game.sInstance.coins.ToString();
		mCoinsText.Commit();
		
		OnMissionSet(mMissionManager.missionText, mMissionManager.isMissionAccomplished);	
	}
	
	private void SetIsActive(bool inIsOn)
	{
		for (int i = 0; i < mTransform.childCount; i++) 
		{
			mTransform.GetChild(i).gameObject.SetActive(inIsOn);
		}	
	}
}
