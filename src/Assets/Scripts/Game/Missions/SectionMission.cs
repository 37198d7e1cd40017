/*
 * Counts exits from sections named mName and completes at game over once the count reaches mCount.
 */
using UnityEngine;

public class SectionMission : Mission 
{
		public string mName;
		public int mCount;
		int mRunningCount;
	
		void OnGameOver()
		{
				if(!mIsEnabled)
						return;
				if(mRunningCount >= mCount)
						SetCompleted();
		}

		void OnSectionExit(string inName)
		{
				// Counting stops once the count passes mCount, so it tops out at mCount + 1.
				if(!mIsEnabled || mRunningCount > mCount || inName != mName)
						return;
				mRunningCount ++;
		}

		public override void SetEnabled ()
		{
				base.SetEnabled ();
				Game.sInstance.player.HandleSectionExit += OnSectionExit;
				Game.sInstance.HandleGameOver += OnGameOver;
		}
}
