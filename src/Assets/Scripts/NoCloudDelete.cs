/*
 * Resets saved progress when the attached NoButton is triggered. It deletes all PlayerPrefs keys,
 * then calls Reset on every active NoStatInt, NoStatBool, NoStatFloat and NoStatString in the
 * loaded scenes.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Cloud/NoCloudDelete")]
[RequireComponent(typeof(NoButton))]
public class NoCloudDelete : MonoBehaviour 
{
	public string[] mKeys;
	
	void Start () 
	{
		NoButton button = GetComponent<NoButton>();
		button.HandleButtonTriggered += OnButton;
		Debug.LogWarning("NoCloudDelete: is active!");   
	}
	
	void OnButton()
	{
		for (int i = 0; i < mKeys.Length; i++)
		{
		}
		
		// Clears every PlayerPrefs key, including keys that other components use, such as the
		// NoChartboost request counter.
		PlayerPrefs.DeleteAll();
				
		NoStatInt[] nsi = FindObjectsOfType(typeof(NoStatInt)) as NoStatInt[];
		if (nsi != null)
		{
			for (int i = 0; i < nsi.Length; i++)
			{
				nsi[i].Reset();
			}
		}
		
		NoStatBool[] nsb = FindObjectsOfType(typeof(NoStatBool)) as NoStatBool[];
		if (nsb != null)
		{
			for (int i = 0; i < nsb.Length; i++)
			{
				nsb[i].Reset();
			}
		}
		
		NoStatFloat[] nsf = FindObjectsOfType(typeof(NoStatFloat)) as NoStatFloat[];
		if (nsf != null)
		{
			for (int i = 0; i < nsf.Length; i++)
			{
				nsf[i].Reset();
			}
		}
		
		NoStatString[] nss = FindObjectsOfType(typeof(NoStatString)) as NoStatString[];
		if (nss != null)
		{
			for (int i = 0; i < nss.Length; i++)
			{
				nss[i].Reset();
			}
		}
	}
}
