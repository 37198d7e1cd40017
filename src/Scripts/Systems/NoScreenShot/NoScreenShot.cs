/*
 * In the editor only, binds a key that saves numbered screenshots at twice the screen resolution;
 * it rebinds after every level load, and the object survives scene changes.
 */
using UnityEngine;

public class NoScreenShot : MonoBehaviour {

	public KeyCode mKey = KeyCode.S;
    public string mDir = string.Empty;
    public string mName = "screenshot";

	int mCount = 0;

	void Awake(){

		DontDestroyOnLoad(gameObject);

		if(Application.isEditor){
			NoKey.AddEvent(mKey, NoKey.Type.kDown, OnKey);
		}

	}

	void OnKey(){

		// The counter goes up before the name is built, so the first file ends in 1.
		mCount++;
		Application.CaptureScreenshot(mName + mCount + ".png", 2);

		Debug.Log("NoScreenShot: Captured");

	}

	void OnLevelWasLoaded(){
		
		if(Application.isEditor){
			NoKey.AddEvent(mKey, NoKey.Type.kDown, OnKey);
		}
		
	}
	
}
