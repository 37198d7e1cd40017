/*
 * Shrinks a sliced-sprite bar to follow the player's gas, polling every tenth of a second, and
 * hides the whole meter at game over.
 */
using UnityEngine;
using System.Collections;

public class GasMeter : MonoBehaviour 
{
	public tk2dSlicedSprite mSprite;
	
	private bool mIsEmpty;
	private Renderer mGasRenderer;
	private Vector2 mStartDimensions;
	public float mMinWidth = 4f;
	
	private void Start () 
	{ 
		mGasRenderer = mSprite.renderer;
		Game.sInstance.HandleGameOver += OnGameOver;
		StartCoroutine( UpdateGas() );
		
	}
	
	private void OnGameOver()
	{
		gameObject.SetActive(false);
	}
	
	private IEnumerator UpdateGas()
	{
		// Waits one frame before the sprite's current dimensions are taken as the full-tank size.
		yield return null;
		
		mStartDimensions = mSprite.dimensions;
		Vector2 dimensions = mStartDimensions;
		
		while(true)
		{
			yield return new WaitForSeconds(.1f);
			float gas = Game.sInstance.player.gas;
			
			// Gas is read as a percentage: a start width of 200 with gas 25 gives 50. The clamp
			// keeps the width between mMinWidth and the full width.
			dimensions.x = mStartDimensions.x * ( gas * .01f);
			dimensions.x = Mathf.Clamp(dimensions.x, mMinWidth, mStartDimensions.x);
			mSprite.dimensions = dimensions;
			
			if(dimensions.x == mMinWidth && mGasRenderer.enabled)
			{
				mGasRenderer.enabled = false; 
			}
			
			if(!mGasRenderer.enabled && dimensions.x > mMinWidth)
			{
				mGasRenderer.enabled = true;
			}
		}
	}
}
