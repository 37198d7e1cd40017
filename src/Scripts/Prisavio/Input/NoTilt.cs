/*
 * Exposes one acceleration vector per frame. On a device it copies Input.acceleration, and in the
 * editor it fakes one from the mouse position.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Input/NoTilt")]
public class NoTilt : MonoBehaviour 
{
	private Vector3 mAcceleration;
    private Vector2 mNormalizedMouse = Vector2.zero;

	public Vector3 acceleration
	{
		get
		{
			return mAcceleration;
		}
	}

    void Update()
    {
		if( Application.isEditor )
		{
			Vector3 newAcceleration = Vector3.zero;
			mNormalizedMouse.x = Input.mousePosition.x / Screen.width;
			mNormalizedMouse.y = Input.mousePosition.y / Screen.height;
			mNormalizedMouse.x = Mathf.Clamp( mNormalizedMouse.x, 0.0f, 1.0f );
			mNormalizedMouse.y = Mathf.Clamp( mNormalizedMouse.y, 0.0f, 1.0f );
			
			// Maps x from 0..1 to -1..1 with the screen centre at 0. For example, 0.25 gives -(1 -
			// 0.5) = -0.5 and 0.75 gives 0.5.
			if( mNormalizedMouse.x <= 0.5f )
			{
				newAcceleration.x = -( 1.0f - mNormalizedMouse.x / 0.5f );
			}
			else
			{
				newAcceleration.x = ( mNormalizedMouse.x - 0.5f ) / 0.5f;
			}
			if( mNormalizedMouse.y <= 0.5f )
			{
				newAcceleration.y = -( 1.0f - mNormalizedMouse.y / 0.5f );
			}
			else
			{
				newAcceleration.y = ( mNormalizedMouse.y - 0.5f ) / 0.5f;
			}
			
			// z is the negative of y: it reaches 1 at the bottom edge and -1 at the top.
			if( mNormalizedMouse.y <= 0.5f )
			{
				newAcceleration.z = 1.0f - mNormalizedMouse.y / 0.5f;
			}
			else
			{
				newAcceleration.z = -( mNormalizedMouse.y - 0.5f ) / 0.5f;
			}
			
			mAcceleration = newAcceleration;
		}
		else
		{
			mAcceleration = Input.acceleration;
		}
    }
}
