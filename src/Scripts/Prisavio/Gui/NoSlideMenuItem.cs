/*
 * Positions one page of a sliding menu and animates it when the menu slides. Awake links the item
 * to the NoSlideMenu whose mMenuName matches; that menu's settings event sets the start position
 * and subscribes the item to show, hide and slide events, and each slide then runs Slide on a
 * repeating timer until the transition time has passed.
 */
using System;
using UnityEngine;

[AddComponentMenu("Prisavio/Gui/NoSlideMenuItem")]
[RequireComponent(typeof(NoScreenSpace))]
public class NoSlideMenuItem : MonoBehaviour
{
    public string mMenuName;
    public int mItemNumber;
    private bool mIsSliding;
    private float mTime;
    private float mTransitionTime;
    private float mOffset;
    private int mItemCount;
    private int mCurrentIndex;
    private NoScreenSpace mNoScreenSpace;
    private Vector3 mCurrentPos;
    private Vector3 mLastPos;
    private Vector3 mGoalPos;

    void Awake()
    {
        if (mMenuName == String.Empty)
        {
            Debug.LogWarning("NoSlideMenuItem: Menu name not set");
        }
        mNoScreenSpace = GetComponent<NoScreenSpace>();

        NoSlideMenu[] slideMenus = FindObjectsOfType(typeof(NoSlideMenu)) as NoSlideMenu[];
        for (int i = 0; i < slideMenus.Length; i++)
        {
            if (slideMenus[i].mMenuName == mMenuName)
            {
                slideMenus[i].HandleSettings += OnSlideMenuSettings;
                break;
            }
        }
    }
    
    void OnSlideMenuSettings(NoSlideMenu inSlideMenu)
    {
        if (inSlideMenu.mMenuName != mMenuName)
        {
            return;
        }

        mOffset = inSlideMenu.mOffset;
        // Items sit side by side, each mOffset further along x than the one before: with offset
        // 10, item 2 starts 20 to the right of the menu's screen position.
        mCurrentPos = new Vector3(inSlideMenu.mScreenPos.x + mItemNumber * mOffset, inSlideMenu.mScreenPos.y, inSlideMenu.mDepth);
        mGoalPos = mCurrentPos;
        mLastPos = mCurrentPos;
        mTransitionTime = inSlideMenu.mTransitionTime;
        mItemCount = inSlideMenu.mItemCount;
        mCurrentIndex = 0;
        mNoScreenSpace.SetPos(mCurrentPos);
		
        inSlideMenu.HandleMenuOn += OnSlideMenuOn;
        inSlideMenu.HandleMenuOff += OnSlideMenuOff;
        inSlideMenu.HandleSlideLeft += OnSlideMenuLeft;
        inSlideMenu.HandleSlideRight += OnSlideMenuRight;
    }

    void OnSlideMenuOff()
    {
        gameObject.SetActive(false);
    }
	
    void OnSlideMenuOn()
    {
        gameObject.SetActive(true);
    }
	
    void OnSlideMenuLeft()
    {
        // Sliding left shows the next item, so it stops at the last index and is ignored while a
        // slide is still running.
        if (mIsSliding || mCurrentIndex == mItemCount - 1)
        {
            return;
        }
        mIsSliding = true;
        mTime = 0.0f;
        mCurrentIndex++;
        mGoalPos.x = mCurrentPos.x - mOffset;
        InvokeRepeating("Slide", 0.1f, 0.033f);
    }
	
    void OnSlideMenuRight()
    {
        if (mIsSliding || mCurrentIndex == 0)
        {
            return;
        }
        
        mIsSliding = true;
        mTime = 0.0f;
        mCurrentIndex--;
        mGoalPos.x = mCurrentPos.x + mOffset;
        InvokeRepeating("Slide", 0.1f, 0.033f);
    }

    /// <summary>
    /// Called every 0.033 s after a 0.1 s delay; time advances by a fixed step, so a 0.33 s
    /// transition takes about ten calls before the item snaps to the goal, which becomes the new
    /// start, and the timer is cancelled.
    /// </summary>
    void Slide()
    {
        mTime += 0.033f;
        float l = Mathfx.Hermite(0.0f, 1.0f, mTime / mTransitionTime);
        l = Mathf.Clamp(l, 0.0f, 1.0f);
        mCurrentPos = mLastPos + (mGoalPos - mLastPos) * l;
        mNoScreenSpace.SetPos(mCurrentPos);
        if (mTime >= mTransitionTime)
        {
            mIsSliding = false;
            mCurrentPos = mGoalPos;
            mLastPos = mGoalPos;
            mNoScreenSpace.SetPos(mCurrentPos);
            CancelInvoke("Slide");
        }
    }
}
