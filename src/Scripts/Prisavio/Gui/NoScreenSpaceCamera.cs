/*
 * Wraps an orthographic camera as one shared instance that exposes its visible world rectangle and
 * converts between screen, viewport and world positions. Awake caches the camera and transform,
 * then derives the rectangle from orthographicSize and aspect through SetBounds and then
 * SetDimensions; the editor helpers rerun that chain with an aspect taken from mDebugResolution.
 * Each frame Update turns mouse or touch input into world positions and raises the position, down
 * and up events, keeping per-finger lists so touches can be matched from frame to frame.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Prisavio/Gui/NoScreenSpaceCamera")]
public class NoScreenSpaceCamera : MonoBehaviour
{
	public enum InputMode
	{
		kTouch,
		kMouse,
	}
	
	/// <summary>
	/// Handler signature for the input events: a world position plus the mouse button index or the
	/// touch finger id.
	/// </summary>
	public delegate void OnVector3Int( Vector3 inVector3, int inInt );
	
	public enum DebugResolution
	{
		k480x320,
		k960x640,
		k1136x640,
		k1334x750,
		k1920x1080,
		k1024x768,
		k2048x1586,
		k320x480,
		k640x960,
		k640x1136,
		k750x1334,
		k1080x1920,
		k768x1024,
		k1586x2048,
	}
	
	public event OnVector3Int HandleInputPosition;
	public event OnVector3Int HandleInputDown;
	public event OnVector3Int HandleInputUp;
    
	/// <summary>
	/// Set by the most recent Awake; a second instance logs a warning and replaces the first.
	/// </summary>
	public static NoScreenSpaceCamera sInstance;
	public DebugResolution mDebugResolution;
	
    private Camera mCamera;
    private float mAspectRatio;
    private float mWidth;
    private float mHeight;
	/// <summary>
	/// Scratch list of this frame's finger ids, refilled in Update before released touches are
	/// searched for.
	/// </summary>
	private List<int> mFingerIds;
	/// <summary>
	/// Finger ids seen in earlier frames, kept index-aligned with mLastTouchPositions, which holds
	/// each finger's latest screen position so an up event can report where the finger left.
	/// </summary>
	private List<int> mLastTouchIds;
	private List<Vector3> mLastTouchPositions;
	private InputMode mInputMode;
	
	private Transform mTransform;
    private Vector3 mLowerLeft;
    private Vector3 mUpperRight;
	private Vector2 mTempVector;
	
	public float aspectRatio 
	{
		get
		{
			return mAspectRatio;
		}
	}
	
	public float width
	{
		get
		{
			return mWidth;
		}
	}

	public float height
	{
		get
		{
			return mHeight;
		}
	}

	public Vector3 pos
	{
		get
		{
			return mTransform.position;
		}
	}	
	
    public Vector3 lowerLeft
    {
        get
        { 
			return mTransform.position + mLowerLeft;
        }
    }

    public Vector3 upperRight
    {
        get
        {
			return mTransform.position + mUpperRight;
        }
    }	
	
    void Awake()
    {
        if (sInstance != null)
        {
            Debug.LogWarning("ScreenSpaceCamera: Two instances!");
        }

        sInstance = this;
        mCamera = camera;
		mTransform = transform;
        mAspectRatio = camera.aspect;
		
		mLastTouchIds = new List<int>();
		mLastTouchPositions = new List<Vector3>(); 
		mFingerIds = new List<int>(); 
		
		// SetBounds must run first because SetDimensions subtracts the corners it writes.
		SetBounds();
		SetDimensions();
		mInputMode = InputMode.kTouch;
    }
	
	/// <summary>
	/// Maps the debug resolution to width divided by height; every enum value has its own case, so
	/// the default of 1.0 is reached only by a value cast from outside the enum.
	/// </summary>
	private float GetAspectRatio()
	{
		switch( mDebugResolution )
		{
		case DebugResolution.k480x320:
		{
			return 3.0f / 2.0f;
		}
		case DebugResolution.k960x640:
		{
			return 3.0f / 2.0f;
		}
		case DebugResolution.k1024x768:
		{
			return 4.0f / 3.0f;
		}
		case DebugResolution.k2048x1586:
		{
			return 2048.0f / 1586.0f;
		}
		case DebugResolution.k320x480:
		{
			return 2.0f / 3.0f;
		}
		case DebugResolution.k640x960:
		{
			return 2.0f / 3.0f;
		}
		case DebugResolution.k768x1024:
		{
			return 3.0f / 4.0f;
		}
		case DebugResolution.k1586x2048:
		{
			return 1586.0f / 2048.0f;
		}
		case DebugResolution.k1136x640:
		{
			return 1136.0f / 640.0f;
		}
		case DebugResolution.k640x1136:
		{
			return 640.0f / 1136.0f;
		}
		case DebugResolution.k1334x750:
		{
			return 1.78f;
		}
		case DebugResolution.k1920x1080:
		{
			return 16.0f / 9.0f;
		}
		case DebugResolution.k750x1334:
		{
			return 750.0f / 1334.0f;
		}
		case DebugResolution.k1080x1920:
		{
			return 9.0f / 16.0f;
		}
		default:
			return 1.0f;
		}
	}

	public Vector3 GetScreenPos( Vector3 inPos )
	{
		inPos = mCamera.WorldToScreenPoint( inPos );
		return inPos;
	}
	
	public Vector3 GetWorldPos( Vector3 inPos )
	{
		float z = inPos.z;
		// Treats x and y as viewport fractions, 0 to 1 across the view, and restores the caller's
		// z afterwards so the result keeps the requested depth.
		inPos = mCamera.ViewportToWorldPoint( inPos );
		inPos.z = z;
		return inPos;
	}
	
	public Vector3 GetWorldPosEditor( Vector3 inPos )
	{
		// Bounds come from the debug aspect rather than the camera's, e.g. orthographicSize 5 and
		// k960x640 give lowerLeft (-7.5, -5), width 15 and height 10, so inPos (0.5, 0.5) lands on
		// the transform's own x and y.
		SetDebugAspectRatio();
		SetBounds();
		SetDimensions();
		return new Vector3(mLowerLeft.x + inPos.x * mWidth + transform.position.x, mLowerLeft.y + inPos.y * mHeight + transform.position.y, inPos.z );
	}

	public Vector3 GetWorldPosFromScreenPos( Vector3 inPos )
	{
		return mCamera.ScreenToWorldPoint( inPos );
	}	

	public float GetWidthEditor()
	{
		SetDebugAspectRatio();
		return mWidth;
	}

	public float GetHeightEditor()
	{
		SetDebugAspectRatio();
		return mHeight;
	}	
	
    void OnDrawGizmos()
    {
        Vector3 ll, ur, lr, ul;
        // Draws the view rectangle from the debug aspect ratio; the two left corners are built
        // first and the right ones mirror them across pos.x, since x becomes 2 * pos.x - x.
        float s = camera.orthographicSize;
		float aspectRatio = GetAspectRatio();
        Vector3 pos = transform.position;

        Gizmos.color = Color.gray;

        ll = new Vector3(-s * aspectRatio + pos.x, -s + pos.y, pos.z);
        ur = new Vector3(-s * aspectRatio + pos.x, s + pos.y, pos.z);
		ul = ll;
		ul.x = pos.x * 2.0f - ul.x;
		lr = ur;
		lr.x = pos.x * 2.0f - lr.x;

        Gizmos.DrawLine(ll, ur);
        Gizmos.DrawLine(ur, lr);
        Gizmos.DrawLine(lr, ul);
        Gizmos.DrawLine(ul, ll);
        Gizmos.color = Color.white;
    }

    private void SetBounds()
    {
        mLowerLeft = new Vector3(-camera.orthographicSize * mAspectRatio, -camera.orthographicSize, 0);
        mUpperRight = new Vector3(camera.orthographicSize * mAspectRatio, camera.orthographicSize, 0);
    }

    private void SetDimensions()
    {
        mWidth = mUpperRight.x - mLowerLeft.x;
        mHeight = mUpperRight.y - mLowerLeft.y;
    }


	public void SetDebugAspectRatio()
	{
		mAspectRatio = GetAspectRatio();
		SetBounds();
		SetDimensions();
	}

	void Update () 
	{
		switch( mInputMode )
		{
		// Mouse input uses id 0 for position events and the button index, 0 or 1, for down and up.
		case InputMode.kMouse:
		{
			if( HandleInputPosition != null )
			{
				HandleInputPosition.Invoke( GetWorldPosFromScreenPos( Input.mousePosition ), 0 );
			}
			
			if( HandleInputDown != null && Input.GetMouseButtonDown( 0 ) )
			{
				HandleInputDown.Invoke( GetWorldPosFromScreenPos( Input.mousePosition ), 0 );
			}		
			
			if( HandleInputDown != null && Input.GetMouseButtonDown( 1 ) )
			{
				HandleInputDown.Invoke( GetWorldPosFromScreenPos( Input.mousePosition ), 1 );
			}		
			
			if( HandleInputUp != null && Input.GetMouseButtonUp( 0 ) )
			{
				HandleInputUp.Invoke( GetWorldPosFromScreenPos( Input.mousePosition ), 0 );
			}		
			
			if( HandleInputUp != null && Input.GetMouseButtonUp( 1 ) )
			{
				HandleInputUp.Invoke( GetWorldPosFromScreenPos( Input.mousePosition ), 1 );
			}		
			break;
		}
		case InputMode.kTouch:
		{
			bool isTouchFound = false;
			Touch touch;
			for( int i = 0; i < Input.touchCount; i++ )
			{
				touch = Input.GetTouch( i );
				isTouchFound = false;
				for( int j = 0; j < mLastTouchIds.Count; j++ )
				{
					if( mLastTouchIds[j] == touch.fingerId )
					{
						isTouchFound = true;
						break;
					}
				}
				
				// A finger id not yet remembered is a new touch, so down is raised and the finger
				// starts being tracked.
				if( !isTouchFound )
				{
					if( HandleInputDown != null )
					{
						HandleInputDown.Invoke( GetWorldPosFromScreenPos( touch.position ), touch.fingerId );
					}
					mLastTouchIds.Add( touch.fingerId );
					mLastTouchPositions.Add( touch.position );
				}
			}
			
			for( int i = 0; i < Input.touchCount; i++ )
			{
				touch = Input.GetTouch( i );
				if( HandleInputPosition != null )
				{
					HandleInputPosition.Invoke( GetWorldPosFromScreenPos( touch.position ), touch.fingerId );
				}
				
				// Keeps the stored screen position current so a release can be reported at the
				// finger's last known spot.
				for( int j = 0; j < mLastTouchIds.Count; j++ )
				{
					if( mLastTouchIds[j] == touch.fingerId )
					{
						mLastTouchPositions[j] = touch.position;
						break;
					}
				}
			}
			
			mFingerIds.Clear();
			for( int i = 0; i < Input.touchCount; i++ )
			{
				mFingerIds.Add( Input.GetTouch( i ).fingerId );
			}
			// Walks backwards so RemoveAt does not shift an unvisited entry into the current
			// index; any remembered id missing from this frame is reported as released at its last
			// stored position and dropped from both lists.
			for( int i = mLastTouchIds.Count - 1; i >= 0; i-- )
			{
				isTouchFound = false;
				for( int j = 0; j < mFingerIds.Count; j++ )
				{
					if( mFingerIds[j] == mLastTouchIds[i] )
					{
						isTouchFound = true; 
						break;
					}
				}	

				if( !isTouchFound )
				{
					if( HandleInputUp != null )
					{
						HandleInputUp.Invoke( GetWorldPosFromScreenPos( mLastTouchPositions[i] ), mLastTouchIds[i] );
					}
					mLastTouchIds.RemoveAt( i );
					mLastTouchPositions.RemoveAt( i );
				}
			}
			break;
		}
		default:
			break;
		}
	}
}
