/*
 * Marks the mission complete at game over if the score strictly exceeds mPoints.
 */
using UnityEngine;

public class DriftMission : Mission
{
		public int mPoints;

		void OnGameOver()
		{
				if(!mIsEnabled)
						return;
				if(Game.sInstance.score > mPoints)
						SetCompleted();
		}
	
		public override void SetEnabled ()
		{
				base.SetEnabled ();
				Game.sInstance.HandleGameOver += OnGameOver;
		}
}
