using UnityEngine;

/// <summary>
/// Ein einfaches TK2D-Textobjekt. Mit einer einfachen-Setter-Methode.
/// </summary>
[RequireComponent (typeof (tk2dTextMesh))]
[AddComponentMenu("Prisavio/Gui/NoDynamicTextMesh")]
public class NoDynamicTextMesh : MonoBehaviour
{
	/// <summary>
	/// Soll eine Zahl das KommaZeichen benutzen?
	/// </summary>
	public bool				mIsCommaSeperated;
	private tk2dTextMesh	mTextMesh;
	
	private void Awake () 
	{
		mTextMesh		= GetComponent<tk2dTextMesh>();
	}
	
	/// <summary>
	/// Setze den Text. Falls gewünscht, wird die Zahl mit Kommas getrennt.
	/// </summary>
	public void SetText(string inString)
	{
		if(mIsCommaSeperated)
		{	
			mTextMesh.text		= NoUtil.GetComaSeperatedValue(inString);
		}
		else
		{
			mTextMesh.text 		= inString;
		}
		
		mTextMesh.Commit();
	}
}
