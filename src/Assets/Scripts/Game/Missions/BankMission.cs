/*
 * Marks the mission complete at game over if the run banked at least mCoins coins.
 */
using UnityEngine;

public class BankMission : Mission 
{
		public int mCoins;
	
		void OnGameOver()
		{
				if(!mIsEnabled)
						return;
				if(Game.sInstance.coins >= mCoins)
						SetCompleted();
		}
	
		public override void SetEnabled ()
		{
				base.SetEnabled ();
				Game.sInstance.HandleGameOver += OnGameOver;
		}
}
