/*
 * Opens an app's App Store page by numeric id when a network is reachable, and applies mobile
 * defaults in Start.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Apple/NoApple")]
public class NoApple : MonoBehaviour {
	
	static public void OpenAppStore(int inID)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Application.OpenURL("itms-apps://itunes.apple.com/app/id" + inID);
		}
	}

	public bool mIsSleep;
	public int mTargetFrameRate = 60;

	void Start () 
	{
		NoUtil.InitMobileDefaults();
	}
}
