/*
 * Serves as the pause overlay in the game scene: when mIsInGame is set it shows itself and mutes
 * and pauses audio during a pause. On game ready it relabels its text Paused and hides itself.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{

	public bool mIsInGame;
	
	tk2dTextMesh mLabelText;
	
	private void Start ()
	{
		if( mIsInGame)
		{
			Game.sInstance.HandleGameReady 	+= OnGameReady;
			Game.sInstance.HandlePause 		+= OnGamePause;
			mLabelText = transform.FindChild("TextMesh").GetComponent<tk2dTextMesh>();
		}
	}
	
	private void OnGamePause( bool inBool)
	{
		if( inBool)
		{
			AudioListener.pause = true;
			AudioListener.volume = 0.0f;
			
			gameObject.SetActive(true);
		}
		else
		{
			AudioListener.pause = false;
			AudioListener.volume = 1.0f;
			
			gameObject.SetActive(false);
		}
		
	}
	
	private void OnGameReady()
	{
		mLabelText.text = "Paused";
		mLabelText.Commit();
		gameObject.SetActive(false);
	}


}
