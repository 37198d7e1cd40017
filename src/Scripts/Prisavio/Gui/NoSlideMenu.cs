/*
 * Turns the shared NoSwipe direction into left and right slide events for a menu, and raises on,
 * off and settings events. Awake makes sure a NoSwipe exists. Start passes this instance to the
 * settings handlers and then switches the menu off. SetMenuOn starts polling the swipe direction
 * every 0.1 s after a 0.5 s delay, and SetMenuOff stops it. After a slide event fires, further
 * swipes are ignored until mTransitionTime seconds have passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Prisavio/Gui/NoSlideMenu")]
public class NoSlideMenu : MonoBehaviour
{
    public delegate void OnSlideMenuSettings( NoSlideMenu inSlideMenu );
    public delegate void OnNoSideMenuAction();
    public event OnSlideMenuSettings HandleSettings;
    public event OnNoSideMenuAction HandleMenuOff;
    public event OnNoSideMenuAction HandleMenuOn;
    public event OnNoSideMenuAction HandleSlideLeft;
    public event OnNoSideMenuAction HandleSlideRight;

    public string mMenuName = String.Empty;
    public float mDepth;
    public Vector2 mScreenPos = new Vector2( 0.5f, 0.5f );
    public float mOffset = 1.0f;
    public float mTransitionTime = 1.0f;
    public int mItemCount;
    private bool mIsSliding;

    void Awake()
    {
        if (mMenuName == String.Empty)
        {
            Debug.LogWarning("NoSlideMenu: Menu name not set");
        }

        // Creating NoSwipe here means NoSwipe.sInstance already exists by the time UpdateSwipeDir
        // polls it.
        NoSwipe.Create();
    }
    
    void Start()
    {
        if (HandleSettings != null)
        {
            HandleSettings.Invoke(this);
        }
        // The menu always starts switched off, so no swipe is read until SetMenuOn is called.
        SetMenuOff();
    }

    public void SetMenuOn()
    {
        if (HandleMenuOn != null)
        {
            HandleMenuOn.Invoke();
        }
        InvokeRepeating("UpdateSwipeDir", 0.5f, 0.1f);
    }

    public void SetMenuOff()
    {
        if (HandleMenuOff != null)
        {
            HandleMenuOff.Invoke();
        }
        // CancelInvoke by method name stops every pending UpdateSwipeDir repeat, including any
        // left by several SetMenuOn calls.
        CancelInvoke("UpdateSwipeDir");
    }

    IEnumerator SwipeDelay()
    {
        yield return new WaitForSeconds(mTransitionTime);
        // Clears the lock set by a slide, which allows the next swipe to be accepted.
        mIsSliding = false;
    }
	
    void UpdateSwipeDir()
    {
        // Only pure left or right directions fire; diagonals and vertical swipes do nothing. A
        // swipe with no handlers attached does not set the lock.
        if (!mIsSliding && NoSwipe.sInstance.swipeDir == NoSwipe.SwipeDir.kLeft && HandleSlideLeft != null)
        {
            mIsSliding = true;
            HandleSlideLeft.Invoke();
            StartCoroutine(SwipeDelay());
        }
        else if (!mIsSliding && NoSwipe.sInstance.swipeDir == NoSwipe.SwipeDir.kRight && HandleSlideRight != null)
        {
            mIsSliding = true;
            HandleSlideRight.Invoke();
            StartCoroutine(SwipeDelay());
        }
    }
}
