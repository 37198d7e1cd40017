/*
 * Collects every Renderer on this object and its descendants once, in Awake, and then enables or
 * disables them all together. mIsOn records the current group state, and the on and off setters
 * skip work when that state already matches.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Prisavio/Gui/NoToggleRenderer")]
public class NoToggleRenderer : MonoBehaviour
{
    public bool mIsOn = true;
    public bool mAreChildrenToggled;
    /// <summary>
    /// This list is filled only in Awake, so renderers added to the hierarchy later are not
    /// switched.
    /// </summary>
    List<Renderer> mRenderers;

    void Awake()
    {
        mRenderers = new List<Renderer>();
        GetRenderers(transform);
    }

    /// <summary>
    /// Walks the hierarchy depth first, adding this transform's renderer before those of its
    /// children.
    /// </summary>
    void GetRenderers(Transform inTransform)
    {
        if (inTransform.renderer != null)
        {
            mRenderers.Add(inTransform.renderer);
        }

        for (int i = 0; i < inTransform.childCount; i++)
        {
            GetRenderers(inTransform.GetChild(i));
        }
    }

    void Start()
    {
        // The flag is inverted before the setter is called because each setter returns early when
        // the state already matches. For example, with mIsOn true it becomes false, so
        // SetRenderersOn passes its guard and enables every renderer.
        if (mIsOn)
        {
            mIsOn = false;
            SetRenderersOn();
        }
        else
        {
            mIsOn = true;
            SetRenderersOff();
        }
    }

    public void SetRenderersOn()
    {
        if (mIsOn)
        {
            return;
        }
        mIsOn = true;
        for( int i = 0; i < mRenderers.Count; i++ )
        {
            mRenderers[i].enabled = true;
        }
    }

    public void SetRenderersOff()
    {
        if (!mIsOn)
        {
            return;
        }

        mIsOn = false;
        for( int i = 0; i < mRenderers.Count; i++ )
        {
            mRenderers[i].enabled = false;
        }
    }

    public void SetToggleRenderers()
    {
 		// Unlike the setters, this has no guard, so it always writes the flipped state to every
 		// renderer.
 		mIsOn = mIsOn ? false : true;   	
        for( int i = 0; i < mRenderers.Count; i++ )
        {
            mRenderers[i].enabled = mIsOn;
        }
    }
}
