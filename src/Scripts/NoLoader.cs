using UnityEngine;
using System.Collections;

// The component of the "Loader" level: lets it show for a frame, then loads sLevelName
public class NoLoader : MonoBehaviour
{
	public static string sLevelName;

	void Start()
	{
		StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		yield return new WaitForEndOfFrame();
		Application.LoadLevel(sLevelName);
	}
}
