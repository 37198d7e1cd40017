/*
 * Shows short status messages in one text mesh, plays matching sounds, and clears each message
 * after three seconds. "Get Ready!" and coin-bank messages are wired at start. The player,
 * countdown and record events are subscribed only once Game signals ready, which also starts the
 * engine sound. A newer message replaces the current one and restarts the timer.
 */
using UnityEngine;
using System.Collections;

public class Messenger : MonoBehaviour 
{
	public tk2dTextMesh mMessageText;
	private bool mIsMessageDisplayed;
	
	private void Start () 
	{
		Game.sInstance.HandleGameReady += OnGameReady;
		Game.sInstance.HandleCoinsChanged += OnCoinsChanged;
		AddMessage("Get Ready!");
	}
	
	private void AddMessage(string inText)
	{
		// EraseMessage is started by name so it can be stopped by name here. If the old timer kept
		// running, it would blank the new message early.
		if(mIsMessageDisplayed)
			StopCoroutine("EraseMessage"); 
		
		mMessageText.text = inText;
		mMessageText.Commit();
		StartCoroutine("EraseMessage");
	}
	
	private IEnumerator EraseMessage()
	{
		// The flag stays set for the whole wait, which tells AddMessage that a timer is still
		// pending.
		mIsMessageDisplayed = true;
		yield return new WaitForSeconds(3f);
		mMessageText.text = string.Empty;
		mMessageText.Commit();
		
		mIsMessageDisplayed = false;
	}
	
	private void OnCoinsChanged()
	{
		AddMessage("Coins Banked!");
	}
	
	private void OnGameReady()
	{
		Game.sInstance.player.HandleTriggerHit += OnPlayerTriggerHit;
		Game.sInstance.player.HandleDriftCanceled += OnDriftCanceled;
		Game.sInstance.player.HandleBrakeOverheat += OnBrake;
		Game.sInstance.player.HandleOutOfGas += OnOutOfGas;
		Game.sInstance.HandleCountdown += OnCountdown;
		Game.sInstance.HandleHighScore += OnHighScore;
		Game.sInstance.HandleHighDistance += OnHighDis;
		
		
		if(Config.sIsSound)
			NoSoundManager.sInstance.Play("Engine"); 
	}
	
	private void OnHighDis()
	{
		AddMessage("New High Dis!");
	}
	
	private void OnHighScore()
	{
		AddMessage("New High Score!");
	}
	
	private void OnOutOfGas()
	{
		AddMessage("Out of Fuel");
	}
	
	private void OnBrake()
	{
		AddMessage("Time Brake!");
	
		if(Config.sIsSound)
			NoSoundManager.sInstance.Play("TimeBrake"); 
		
	}

	private void OnDriftCanceled()
	{
		AddMessage("Drift Canceled");
	}
	
	private void OnCountdown(int inInt)
	{
		// Values 3, 2 and 1 show the digit with the countdown sound. A value of 0 shows "Go!!!"
		// with its own sound and starts the music if enabled. Any other value does nothing.
		switch(inInt)
		{
			case 3:
				AddMessage("3");
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Countdown"); 
				break;
			case 2:
				AddMessage("2"); 
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Countdown"); 
				break;
			case 1:
				AddMessage("1");  
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Countdown"); 
				break;
			case 0:
				AddMessage("Go!!!");
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("CountdownGo");  
				
				if(Config.sIsMusic)
					NoMusic.sInstance.Play();
			
				break;
		}
	}
	
	private void OnPlayerTriggerHit(TriggerInfo.Type inTriggerInfoType)
	{
		switch(inTriggerInfoType)
		{
			case TriggerInfo.Type.kDeath:
				AddMessage("Ouch!");
				
				if(Config.sIsSound)
		    		NoSoundManager.sInstance.Play("Crash"); 
				break;
			case TriggerInfo.Type.kSpin:
				if(Config.sIsSound)
		    		NoSoundManager.sInstance.Play("Spin"); 
				break;
			case TriggerInfo.Type.kGas:
				AddMessage("Fuel!");
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Gas"); 
				break;
			case TriggerInfo.Type.kBoost:
				AddMessage("Fuel!");
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Gas"); 
				break;
			case TriggerInfo.Type.kCoin:
				AddMessage("+1 Coin Pickup");
			
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Coin");
				
				break;	
			// Launch, gas on and off, turn on and off, and bank triggers show no message and play
			// no sound.
			case TriggerInfo.Type.kLaunch:
				break;
			case TriggerInfo.Type.kGasOff:
				break;
			case TriggerInfo.Type.kGasOn:
				break;
			case TriggerInfo.Type.kTurnOff:
				break;
			case TriggerInfo.Type.kTurnOn:
				break;
			case TriggerInfo.Type.kBank:
				break;
			case TriggerInfo.Type.kDrift:
				AddMessage("Drift!");
				
				if(Config.sIsSound)
					NoSoundManager.sInstance.Play("Drift"); 
				break;
		}
	}
}
