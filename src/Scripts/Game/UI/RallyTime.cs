/*
 * Shows the elapsed race time as separate digit meshes for minutes, seconds and three fractional
 * places. The digits refresh every tenth of a second until game over, when all children are
 * hidden. On infinite tracks the children are hidden at once, no timer runs and no game-over
 * handler is added.
 */
using UnityEngine;
using System.Collections;

public class RallyTime : MonoBehaviour 
{
	private tk2dTextMesh mMin0;
	private tk2dTextMesh mMin1;
	private tk2dTextMesh mSec0;
	private tk2dTextMesh mSec1;
	private tk2dTextMesh mTen;
	private tk2dTextMesh mHun;
	private tk2dTextMesh mThou;
	
	private bool mIsGameRunning = true;
	
	private void Start () 
	{
		if(Config.sTrackType == Config.TrackType.kInfinite)
		{ 
			SetIsActive(false);
			return;
		}
		
		Game.sInstance.HandleGameOver += OnGameOver;
		
		// Each child digit is found by name, so renaming one in the scene breaks its lookup.
		mMin0 = transform.FindChild("Min0").GetComponent<tk2dTextMesh>();
		mMin1 = transform.FindChild("Min1").GetComponent<tk2dTextMesh>();
		mSec0 = transform.FindChild("Sec0").GetComponent<tk2dTextMesh>();
		mSec1 = transform.FindChild("Sec1").GetComponent<tk2dTextMesh>();
		mTen = transform.FindChild("Ten").GetComponent<tk2dTextMesh>();
		mHun = transform.FindChild("Hun").GetComponent<tk2dTextMesh>();
		mThou = transform.FindChild("Thou").GetComponent<tk2dTextMesh>();
		
		StartCoroutine(UpdateTime());
	}
	
	private void OnGameOver()
	{
		mIsGameRunning = false;
		SetIsActive(false);
	}

	private void SetIsActive(bool inIsActive)
	{
		for(int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(inIsActive);
		}
	} 
	
	private IEnumerator UpdateTime()
	{
		while(mIsGameRunning)
		{
			// Game time is scaled by 0.01 before NoTime splits it into minutes, seconds and
			// fractional digits.
			NoTime t = NoTime.GetTime( Game.sInstance.time * .01f );
			
			// Builds two-digit minutes from the first character and the remainder of 10: 7 minutes
			// reads 0 and 7, and 42 reads 4 and 2. Seconds follow the same rule.
			if(t.mMinutes < 10)
			    mMin0.text = "0";
			else
				mMin0.text = t.mMinutes.ToString().Substring(0,1);
			
			mMin1.text = (t.mMinutes % 10).ToString();
			
			if(t.mSeconds < 10)
			    mSec0.text = "0";	
			else
				mSec0.text = t.mSeconds.ToString().Substring(0,1);
			
			mSec1.text = (t.mSeconds % 10).ToString();
			mTen.text = t.mTenths.ToString();
			mHun.text = t.mHundreths.ToString();
			mThou.text = t.mThousanths.ToString();
			
			mMin0.Commit();
			mMin1.Commit();
			mSec0.Commit();
			mSec1.Commit();
			mTen.Commit();
			mHun.Commit();
			mThou.Commit();
			
			yield return new WaitForSeconds(.1f);
		}
	}
}
