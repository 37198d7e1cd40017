/*
 * Counts spin stops made while the player lives, and at game over completes the mission if that
 * count reached mSpinCount.
 */
using UnityEngine;

public class SpinMission : Mission {
	
	public int mSpinCount;
	
	private int mRunningCount;
	private bool mIsPlayerAlive = true;

	public SpinMission() {
	
	}
	
	void OnGameOver() {
		if(!mIsEnabled) {
			return;
		}
		
		if(mRunningCount >= mSpinCount) {
			SetCompleted();
		}
	}
	
	void OnDeath(Vector3 inVel) {
		mIsPlayerAlive = false;
	}
	
	void OnSpinStop() {
		// Spin stops after death are not counted.
		if(mIsPlayerAlive) {
			mRunningCount++;
		}
	}

	public override void SetEnabled() {
		base.SetEnabled();
		
		// Counting starts only once SetEnabled subscribes these handlers.
		Game.sInstance.player.HandleSpinStop += OnSpinStop;
		Game.sInstance.player.HandleDeath += OnDeath;
		Game.sInstance.HandleGameOver += OnGameOver;
	}
}
