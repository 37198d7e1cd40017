/*
 * Logs a NoMetrics event named by mLog each time the attached NoButton triggers, and adds an On or
 * Off suffix for toggle buttons.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Metrics/NoButtonMetrics")]
[RequireComponent(typeof(NoButton))]
public class NoButtonMetrics : MonoBehaviour 
{
	public string mLog;
	
	public bool mIsButtonPostFix = true;
	
	void Awake() 
	{
		NoButton button = GetComponent<NoButton>();
		button.HandleButtonTriggeredRef += OnButton;
		if (mIsButtonPostFix)
		{
			// This runs once in Awake, so with mLog "Play" the events are "PlayButton", or
			// "PlayButtonOn" and "PlayButtonOff" for a toggle.
			mLog += "Button";
		}
	}
	
	void OnButton(NoButton inButton)
	{
		if (inButton.mIsToggle)
		{
			if (inButton.isToggleOn)
			{
				NoMetrics.LogEvent(mLog + "On", false);
			}
			else
			{
				NoMetrics.LogEvent(mLog + "Off", false);
			}
		}
		else
		{
			NoMetrics.LogEvent(mLog, false);
		}
	}
}
