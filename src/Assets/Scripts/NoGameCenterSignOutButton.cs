/*
 * Signs out of NoGameCenter when the attached NoButton triggers, and does nothing while
 * NoGameCenter.sInstance is null.
 */
using UnityEngine;

[RequireComponent(typeof(NoButton))]
public class NoGameCenterSignOutButton : MonoBehaviour 
{
	void Awake()
	{
		NoButton button = GetComponent<NoButton>();
		button.HandleButtonTriggered += OnButtonTriggered;
	}
	
	private void OnButtonTriggered()
	{
		if (NoGameCenter.sInstance == null)
		{
			return;
		}
		
		NoGameCenter.sInstance.SignOut();
	}
}
