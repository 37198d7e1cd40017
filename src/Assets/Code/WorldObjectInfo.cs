using UnityEngine;
using System;

// This is a serializable representation of WorldObject.cs.
// It contains all of the data that set the behavior of an object
// at its position without storing the whole object itself.
[Serializable]
public class WorldObjectInfo
{
    // Item generation controls
    public Boolean mIsRandom = false;
    public Boolean mIsGas = false;
    public Boolean mIsMinimum = false;
    public Boolean mIsMinimumKey = false;
    public Boolean mIsMaximum = false;
    public Boolean mIsMaximumKey = false;
    public Int32 mGameObjectIndex = 0;  // index of the prefab object list.
    public Int32 mChildIndex = -1;      // transform index into parent.
    public Int32 mMinimumGroup = 0;
    public Int32 mMinimumCount = 0;
    public Int32 mMaximumGroup = 0;
    public Int32 mMaximumCount = 0;
    public String mName;
    public Transform mTransform = null;

    public WorldObject.Type mType;
    public Single mProbability = 1.0f;

    // Create with required fields
    public WorldObjectInfo(Transform inTrans, Int32 inChildIndex, WorldObject inWorldObject)
    {
        mTransform  = inTrans;
        mChildIndex = inChildIndex;
        mName       = inWorldObject.name;
        
        mType        = inWorldObject.mType;
        mIsRandom    = inWorldObject.mIsRandom;
        mProbability = inWorldObject.mProbability;
        mIsMinimum    = inWorldObject.mIsMinimum;
        mIsMinimumKey = inWorldObject.mIsMinimumKey;
        mMinimumGroup = inWorldObject.mMinimumGroup;
        mMinimumCount = inWorldObject.mMinimumCount;
        mIsMaximum    = inWorldObject.mIsMaximum;
        mIsMaximumKey = inWorldObject.mIsMaximumKey;
        mMaximumGroup = inWorldObject.mMaximumGroup;
        mMaximumCount = inWorldObject.mMaximumCount;

        if(mName == "Gas")
        {
            mIsGas = true;
        }
    }
}
