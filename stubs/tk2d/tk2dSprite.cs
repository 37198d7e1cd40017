// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dSpriteCollectionData): not the toolkit's code, only the members the scripts call.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public float halfTargetHeight = 320;
}

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public tk2dSpriteCollectionData Collection;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	// Size in pixels of the stretched sprite.
	public Vector2 dimensions = new Vector2(50, 50);
}
