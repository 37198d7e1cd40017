/*
 * Forwards a button press to Game as a left or right turn, disables the button while paused and
 * turns it off at game over.
 */
using UnityEngine;

public class TurnButton : MonoBehaviour 
{
	public bool mIsRight;
	public NoButton mButton;
	
	
	private void Start () 
	{
		mButton.HandleButtonTriggered += OnButton; 
		Game.sInstance.HandleGameOver += OnGameOver;
		Game.sInstance.HandlePause += OnPause;
	}
	
	private void OnPause(bool inBool)
	{
		if(inBool)
			mButton.SetMode(NoButton.DisplayMode.kDisabled); 
		else
			mButton.SetMode(NoButton.DisplayMode.kOn); 
	}
	
	private void OnGameOver()
	{
		mButton.SetMode(NoButton.DisplayMode.kOff);
	}
	
	private void OnButton()
	{                             
		// mIsRight picks the direction for this instance, so left and right buttons share this
		// script.
		if(mIsRight)
			Game.sInstance.FireTurnRight(); 
		else
			Game.sInstance.FireTurnLeft(); 
	}
}
