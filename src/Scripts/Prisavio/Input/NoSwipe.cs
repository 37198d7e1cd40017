/*
 * Singleton that tracks a press of any of the three mouse buttons in screen-normalized
 * coordinates, then classifies the drag since the press into one of eight directions or kNone.
 * Each frame, Update normalizes the position, updates the pressed state and then classifies the
 * drag, and that order matters. Callers reach it through sInstance or Create, and both build a
 * host object if none exists.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Input/NoSwipe")]
public class NoSwipe : MonoBehaviour 
{
    /// <summary>
    /// The drag distance in normalized screen units before any direction is reported. Once crossed,
    /// it stays crossed until release.
    /// </summary>
    const float kSwipeThreshold = 0.025f;
    /// <summary>
    /// A drag counts as purely along one axis when the other offset is under 25% of it. From (0.5,
    /// 0.5) to (0.7, 0.52), the offsets are 0.2 and 0.02, and 0.02 &lt; 0.05, so the result is
    /// kRight. At (0.6, 0.55), the offsets are 0.1 and 0.05; neither test passes, so the result is
    /// kRightUp.
    /// </summary>
    const float kSwipeDiagonalThreshold = 0.25f;

	static NoSwipe sGlobalInstance = null;
	
	public enum SwipeDir
	{
	    kUp, 
	    kDown,
	    kLeft,
	    kRight,
		kLeftUp,
		kLeftDown,
		kRightUp,
		kRightDown,
		kNone,
	}
	
    bool mIsSwipeThresholdBroken;
	bool mIsTouching;
	SwipeDir mSwipeDir;
	Vector2 mNormalizedMouse;
	Vector2 mFirstTouchNormalizedMouse;
	
    public static NoSwipe sInstance
    {
        get
        {
            if (sGlobalInstance == null)
            {
                GameObject go = new GameObject("NoSwipe");
                go.AddComponent<NoSwipe>();
            }
            return sGlobalInstance;
        }
    }
	
	public SwipeDir swipeDir
	{
		get
		{
			return mSwipeDir;
		}
	}
	
	public static void Create()
	{
        if (sGlobalInstance == null)
        {
            GameObject go = new GameObject("NoSwipe");
            go.AddComponent<NoSwipe>();
        }
	}
	
	void Awake()
	{
        if (sGlobalInstance != null)
        {
            Debug.LogWarning("NoSwipe: must be used as a singleton");
            // Only the duplicate component is removed, and its GameObject is left in place.
            Destroy(this);
            return;
        }

        sGlobalInstance = this;
	}

	void Start()
    {
		mNormalizedMouse = new Vector2();
		UpdateNormalizedMouse();
		mFirstTouchNormalizedMouse = new Vector2();
		mSwipeDir = SwipeDir.kNone;
    }

	void OnDestroy()
	{
		if (sGlobalInstance == this)
			sGlobalInstance = null;
	}

    void Update()
    {
		UpdateNormalizedMouse();
		UpdateIsTouching();
		UpdateSwipeDir();
    }
	
	void UpdateNormalizedMouse()
	{
		// The position is divided by the screen size and clamped, so a pointer off-screen reads as
		// the nearest edge.
		mNormalizedMouse.x = Input.mousePosition.x / Screen.width;
		mNormalizedMouse.y = Input.mousePosition.y / Screen.height;
		mNormalizedMouse.x = Mathf.Clamp( mNormalizedMouse.x, 0.0f, 1.0f );
		mNormalizedMouse.y = Mathf.Clamp( mNormalizedMouse.y, 0.0f, 1.0f );
	}
	
	void UpdateIsTouching()
	{
		if( mIsTouching )
		{
			// Touching ends only when all three buttons are up, and that also resets the threshold
			// and the direction.
			if( !Input.GetMouseButton( 0 ) && !Input.GetMouseButton( 1 ) && !Input.GetMouseButton( 2 ) )
			{
				mIsTouching = false;
                mIsSwipeThresholdBroken = false;
				mSwipeDir = SwipeDir.kNone;
			}
		}
		else
		{
			if( Input.GetMouseButton( 0 ) || Input.GetMouseButton( 1 ) || Input.GetMouseButton( 2 ) )
			{
				mIsTouching = true;
				// The press origin is copied from this frame's normalized position, which is why
				// UpdateNormalizedMouse runs first in Update.
				mFirstTouchNormalizedMouse.x = mNormalizedMouse.x;
				mFirstTouchNormalizedMouse.y = mNormalizedMouse.y;
			}
		}	
	}
	
	void UpdateSwipeDir()
	{
		if( !mIsTouching )
		{
			mSwipeDir = SwipeDir.kNone;
            return;
		}

        if( !mIsSwipeThresholdBroken )
        {
            // Below the threshold the direction stays kNone, the value set at start and at
            // release.
            if( Vector2.Distance( mNormalizedMouse, mFirstTouchNormalizedMouse ) < kSwipeThreshold )
            {
                return;
            }
            mIsSwipeThresholdBroken = true;
        }

		float xOffset = Mathf.Abs( mNormalizedMouse.x - mFirstTouchNormalizedMouse.x );
		float yOffset = Mathf.Abs( mNormalizedMouse.y - mFirstTouchNormalizedMouse.y );
		
		// Equal x counts as right and equal y as up, so every position falls into one quadrant.
		if( mNormalizedMouse.x >= mFirstTouchNormalizedMouse.x ) // Right
		{
			if( mNormalizedMouse.y >= mFirstTouchNormalizedMouse.y ) // UP
			{
				// The vertical test runs first, so a drag that is almost straight up or down wins
				// over the horizontal checks.
				if( xOffset < yOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kUp;
				}
				else if( yOffset < xOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kRight;
				}
				else
				{
					mSwipeDir = SwipeDir.kRightUp;			
				}
			}
			else // Down
			{
				if( xOffset < yOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kDown;
				}
				else if( yOffset < xOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kRight;
				}	
				else
				{
					mSwipeDir = SwipeDir.kRightDown;			
				}
			}
		}
		else // Left
		{
			if( mNormalizedMouse.y >= mFirstTouchNormalizedMouse.y ) // Up
			{
				if( xOffset < yOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kUp;
				}
				else if( yOffset < xOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kLeft;
				}	
				else
				{
					mSwipeDir = SwipeDir.kLeftUp;			
				}
				
			}
			else // Down
			{
				if( xOffset < yOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kDown;
				}
				else if( yOffset < xOffset * kSwipeDiagonalThreshold )
				{
					mSwipeDir = SwipeDir.kLeft;
				}	
				else
				{
					mSwipeDir = SwipeDir.kLeftDown;			
				}
			}
		}	
	}
}
