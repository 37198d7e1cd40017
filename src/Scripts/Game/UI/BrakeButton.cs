/*
 * Mirrors the player's brake state on a button. Temperature events update a percentage label and
 * tint the disabled sprite, and overheat and cool events disable or re-enable the button. Pausing
 * disables it, and game over switches it off and ignores further presses.
 */
using UnityEngine;

public class BrakeButton : MonoBehaviour 
{
	public tk2dTextMesh mTempText;
	public tk2dSlicedSprite mEnabledSprite;
	public tk2dSlicedSprite mDisabledSprite;
	
	public NoButton mBrakeButton;
	
	
	private bool mIsGameOver;
	private Color[] mOverheatColors;
	
	private void Start () 
	{
		
		Game.sInstance.player.HandleBrakeOverheat += OnBrakeOverheated;
		Game.sInstance.player.HandleBrakeCooled += OnBrakeCooled;
		Game.sInstance.player.HandleBrakeTemp += OnBrakeTemp;
		mBrakeButton.HandleButtonTriggered += OnButton; 
		
		// Both sprite colours are captured once, before any tinting, so every temperature tint
		// starts from the originals; index 0 holds the enabled colour and index 1 the disabled
		// one, and both are handed to NoUtil.GetColor.
		mOverheatColors = new Color[2];
		mOverheatColors[1] = mDisabledSprite.color;
		mOverheatColors[0] = mEnabledSprite.color;
		
		Game.sInstance.HandleGameOver += OnGameOver;
		Game.sInstance.HandlePause += OnPauseButton;
	}
	
	private void OnPauseButton(bool inBool)
	{
		if(inBool)
			mBrakeButton.SetMode(NoButton.DisplayMode.kDisabled); 
		else
			mBrakeButton.SetMode(NoButton.DisplayMode.kOn); 
	}
	
	private void OnGameOver()
	{
		mIsGameOver = true;
		mBrakeButton.SetMode(NoButton.DisplayMode.kOff);
	}
	
	private void OnButton()
	{
		if(mIsGameOver)
		{ 
			return;
		}
		
		Game.sInstance.FireBrake();
	}
	
	private void OnBrakeTemp(float inFloat)
	{
		// The value is scaled by 100 and truncated, so 0.375 shows as 37.
		mTempText.text = ( (int) ( 100f * inFloat) ).ToString();
		mTempText.Commit();
		
		mDisabledSprite.color =	NoUtil.GetColor(mOverheatColors, inFloat);	
	}
	
	private void OnBrakeCooled()
	{
		if(mIsGameOver)
		{ 
			return;
		}
		
		mBrakeButton.SetMode(NoButton.DisplayMode.kOn); 
	}

	private void OnBrakeOverheated()
	{
		mBrakeButton.SetMode(NoButton.DisplayMode.kDisabled);
	}
}
