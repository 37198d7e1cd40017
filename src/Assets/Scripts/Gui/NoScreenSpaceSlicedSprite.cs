using UnityEngine;

/// <summary>
/// Ein Helfer um ein TK2D-Sliced-Sprite (Skalierbares Sprite) passend zum Bildschirm darzustellen.
/// </summary>
[RequireComponent (typeof (tk2dSlicedSprite))]
[AddComponentMenu("Prisavio/Gui/NoScreenSpaceSlicedSprite")]
public class NoScreenSpaceSlicedSprite : MonoBehaviour
{
	/// <summary>
	/// Die Grösse des Objektes in der skalierung 0 bis 1. Bei 0.5f X = halbe Bildschirmgrösse. Bei 1 = volle Bildschirmgrösse.
	/// </summary>
	public Vector2	mSize;
	
	/// <summary>
	/// Soll X-Achse auto-adaptiv sich zum Bildschirm skaliert werden.
	/// </summary>
	public bool mIsXScreen	= true;
	
	/// <summary>
	/// Soll Y-Achse auto-adaptiv sich zum Bildschirm skaliert werden.
	/// </summary>
	public bool mIsYScreen	= true;
	
	/// <summary>
	/// Start Methode
	/// </summary>
	private void Start ()
	{	
		//Suchen der Kamera.
		NoScreenSpaceCamera camera 	= ( NoScreenSpaceCamera )FindObjectOfType(typeof(NoScreenSpaceCamera));
		SizeSprite(camera);
	}
	
	/// <summary>
	/// Skalierung des SlicedSprites.
	/// </summary>
	private void SizeSprite(NoScreenSpaceCamera inCamera)
	{
		if(inCamera == null)
		{
			return;	
		}
		
		tk2dSlicedSprite sprite					= GetComponent<tk2dSlicedSprite>();
		
		//Die volle Zielhöhe
		float height							= sprite.Collection.halfTargetHeight * 2;
		int x									= (int)sprite.dimensions.x;
		int y									= (int)sprite.dimensions.y;
	
		//Das ist dann die neue Skalierung (gesammelt aus Orthographic Camera size, Bildschirmdimension und anfänglicher Skalierung)
		if(mIsXScreen)
		{
			x									= (int)((inCamera.camera.orthographicSize * 2) * inCamera.camera.aspect * mSize.x * height);
		}
		
		if(mIsYScreen)
		{
			y									= (int)((inCamera.camera.orthographicSize * 2) * mSize.y * height);
		}
		
		sprite.dimensions						= new Vector2(x, y);
	}
}
