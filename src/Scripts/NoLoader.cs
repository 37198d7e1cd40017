using UnityEngine;
using System.Collections;

// The component of the "Loader" level: shows it for a frame, then loads sLevelName
public class NoLoader : MonoBehaviour
{
	public static string sLevelName;

	void Start()
	{
		StartCoroutine(Load());
	}

	IEnumerator Load()
	{
		yield return null;
		Application.LoadLevel(sLevelName);
	}
}
