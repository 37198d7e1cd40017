// Stand-in for 2D Toolkit's tk2dStaticSpriteBatcher and tk2dBatchedSprite: not the toolkit's code, only the members the scripts call.
using UnityEngine;

public class tk2dBatchedSprite
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public Matrix4x4 relativeMatrix = Matrix4x4.identity;
}

public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	public enum Flags { None = 0, GenerateCollider = 1 }

	public tk2dBatchedSprite[] batchedSprites;
	public Flags flags = Flags.GenerateCollider;
	// Sprites in the batch as of the last Build.
	public int builtSpriteCount { get; private set; }

	public void SetFlag(Flags flag, bool on)
	{
		if (on) flags |= flag; else flags &= ~flag;
	}

	public void Build()
	{
		if (batchedSprites == null) batchedSprites = new tk2dBatchedSprite[0];
		int count = 0;
		foreach (tk2dBatchedSprite sprite in batchedSprites) if (sprite != null) count++;
		builtSpriteCount = count;
	}
}
