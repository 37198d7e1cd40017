/*
 * Counts gas-off triggers hit while the player is inside a section named "Pond" and completes at
 * game over once that count reaches mJumpCount. Entering and leaving the section come from
 * separate player events that set and clear the in-pond flag.
 */
using UnityEngine;

public class PondMission : Mission 
{
		public int mJumpCount = 1;
		bool mIsInPond;
		int mRunningCount;
	
		void OnTriggerHit(TriggerInfo.Type inTriggerInfoType)
		{
				if(!mIsEnabled || !mIsInPond || inTriggerInfoType != TriggerInfo.Type.kGasOff)
						return;
				mRunningCount ++;
		}
	
		void OnSectionExit(string inString)
		{
				if(!mIsEnabled || inString != "Pond")
						return;
				mIsInPond = false;
		}
	
		void OnSectionEnter(Section inSection)
		{
				if(!mIsEnabled)
						return;
				if(inSection.name != "Pond")
						return;
				mIsInPond = true;
		}
	
		void OnGameOver()
		{
				if(!mIsEnabled)
						return;
				if(mRunningCount >= mJumpCount)
						SetCompleted();
		}
	
		public override void SetEnabled ()
		{
				base.SetEnabled ();
				Game.sInstance.HandleGameOver += OnGameOver;
				Game.sInstance.player.HandleSectionChanged += OnSectionEnter;
				Game.sInstance.player.HandleSectionExit += OnSectionExit;
				Game.sInstance.player.HandleTriggerHit += OnTriggerHit;
		}
}
