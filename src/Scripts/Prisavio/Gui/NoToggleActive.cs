/*
 * Shows, hides or flips the active state of its own GameObject.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Gui/NoToggleActive")]
public class NoToggleActive : MonoBehaviour 
{
	public bool mAreChildrenToggled;
	
	public void SetActiveOn()
	{
		gameObject.SetActive( true );
	}

	public void SetActiveOff()
	{
		gameObject.SetActive( false );
	}

	public void SetToggleActive()
	{
		// activeSelf is the object's own flag, so this flips correctly even when a parent is
		// inactive.
		if( gameObject.activeSelf )
		{
			gameObject.SetActive( false );
		}
		else
		{
			gameObject.SetActive( true );
		}
	}	
}
