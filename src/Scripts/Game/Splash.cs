/*
 * Waits mDelayTime seconds after the scene starts, then loads the Hub scene.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour 
{
	public float mDelayTime = 1f;
	
	private void Start () 
	{
		StartCoroutine(Load());
	}
	
	private IEnumerator Load()
	{
		yield return new WaitForSeconds(mDelayTime);
		Application.LoadLevel("Hub");
	}
}
