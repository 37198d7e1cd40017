using UnityEngine;
using System.Collections;

/// <summary>
/// Falls auf einem Button (NoButton) getoucht wird, wird kurz ein Highlight angezeigt.
/// </summary>
[RequireComponent(typeof(NoButton))]
public class NoButtonHighlight : MonoBehaviour
{
	/// <summary>
	/// Das Hintergrundobjekt des Buttons, aus dem das Overlay kopiert wird.
	/// </summary>
	public GameObject	mButtonBackground;
	private GameObject	mGameObject;
	
	/// <summary>
	/// Mit welcher Farbe soll sich das Overlay verfärben.
	/// </summary>
	public Color	mColor		= Color.white;
	
	/// <summary>
	/// Versatz des Overlays auf der Z-Achse. Z.B. -0.1f für weiter nach vorne. 0f für direkt auf dem Button
	/// </summary>
	public float	mOffset		= -0.1f;
	
	/// <summary>
	/// Die Zeit, bei welcher das Overlay aktiv bleibt.
	/// </summary>
	public float	mTime		= 0.1f;
	
	/// <summary>
	/// Die Initialisierung dieses Skriptes.
	/// </summary>
	private void Awake () 
	{
		mGameObject 						= Instantiate(mButtonBackground) as GameObject;
		mGameObject.name					= "Highlight";
		mGameObject.transform.parent		= mButtonBackground.transform.parent;
		mGameObject.transform.position		= mButtonBackground.transform.position;
		mGameObject.transform.rotation		= mButtonBackground.transform.rotation;
		mGameObject.transform.Translate(0, 0, mOffset);
		
		if(mGameObject.GetComponent<tk2dSprite>() != null)
		{
			mGameObject.GetComponent<tk2dSprite>().color		= mColor;
		}
		else if(mGameObject.GetComponent<tk2dSlicedSprite>() != null)
		{
			mGameObject.GetComponent<tk2dSlicedSprite>().color	= mColor;	
		}
		
		this.GetComponent<NoButton>().HandleButtonTriggered		+= OnButtonTriggered;
		mGameObject.SetActive(false);
	}
	
	/// <summary>
	/// Falls der NoButton ausgelöst wird, wird das Overlay für die angegebene Zeit eingeblendet.
	/// </summary>
	private void OnButtonTriggered()
	{
		StartCoroutine(UpdateHighlight());
	}
	
	/// <summary>
	/// Update des Overlays. Overlay ausschalten nach angegebener Zeit.
	/// </summary>
	IEnumerator UpdateHighlight()
	{	
        mGameObject.SetActive(true);
        yield return new WaitForSeconds(mTime);
        mGameObject.SetActive(false);
	}
}
