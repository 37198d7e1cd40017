/*
 * Toggles pause from the button on the same object by setting Time.timeScale to 0 or 1 and
 * reporting the change through Game.FirePause. The button starts disabled until Game is ready, is
 * disabled while the brake is overheated, and stays disabled after game over.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour 
{
	private bool mIsGameOver;
	private bool mIsPaused;
	
	private NoButton mButton;
	
	private void Awake()
	{
		mButton = gameObject.GetComponent<NoButton>();
		mButton.HandleButtonTriggered += new NoButton.OnButtonUp(OnButton);
	}
	
	private void Start () 
	{
		Game.sInstance.HandleGameReady += OnGameReady;
		Game.sInstance.HandleGameOver += OnGameOver;	
		
		Game.sInstance.player.HandleBrakeOverheat += OnBrakeOverheated; 
		Game.sInstance.player.HandleBrakeCooled += OnBrakeCooled;
		
		mButton.SetMode(NoButton.DisplayMode.kDisabled);
	}
	
	private void OnBrakeOverheated()
	{
		mButton.SetMode(NoButton.DisplayMode.kDisabled);
	}
	
	private void OnBrakeCooled()
	{
		if(mIsGameOver)
		{
			return;
		}
	
		mButton.SetMode(NoButton.DisplayMode.kOn); 
	}
	
	private void OnGameOver()
	{
		mIsGameOver = true;
		mButton.SetMode(NoButton.DisplayMode.kDisabled);
	}
	
	private void OnGameReady()
	{
		mButton.SetMode(NoButton.DisplayMode.kOn); 
	}

	private void OnButton()
	{
		// mIsPaused tracks the time scale this method last set, so each press flips both together.
		if(mIsPaused)
		{
			Time.timeScale = 1f;
			mIsPaused = false;
			Game.sInstance.FirePause(false);
		}
		else
		{
			Time.timeScale = 0f;
			mIsPaused = true;
			Game.sInstance.FirePause(true);
		}
	}
}
