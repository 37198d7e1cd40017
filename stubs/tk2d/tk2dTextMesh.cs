// Stand-in for 2D Toolkit's tk2dTextMesh: not the toolkit's code, only the members the scripts call.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	string mText = string.Empty;
	Color mColor = Color.white;

	// What the mesh shows: text and color as of the last Commit.
	public string committedText { get; private set; } = string.Empty;
	public Color committedColor { get; private set; } = Color.white;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
	public Color color { get { return mColor; } set { mColor = value; } }

	public void Commit()
	{
		committedText = mText;
		committedColor = mColor;
	}
}
