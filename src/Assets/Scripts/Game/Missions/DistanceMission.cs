/*
 * Marks the mission complete at game over if distance strictly exceeds mDis.
 */
using UnityEngine;

public class DistanceMission : Mission 
{
		public int mDis;
	
		void OnGameOver()
		{
				if(!mIsEnabled)
						return;
				if(Game.sInstance.distance > mDis)
						SetCompleted();
		}
	
		public override void SetEnabled ()
		{
				base.SetEnabled ();
				Game.sInstance.HandleGameOver += OnGameOver;
		}
}
