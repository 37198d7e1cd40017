/*
 * Holds per-object settings: a Type plus hidden generation flags, group counts and a probability.
 * WorldObjectInfo copies these field by field. The class declares no methods, so ExecuteInEditMode
 * has nothing to run.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class WorldObject : MonoBehaviour
{
    public enum Type
    {
        kStatic,
        kDynamic,
        kPickup
    }

    [HideInInspector] public Boolean mIsSet = false;
    /// <summary>
    /// Only kStatic objects are drawn by WorldRenderer.RenderObject.
    /// </summary>
    public Type mType = Type.kStatic;

    // Item generation control fields
    [HideInInspector] public Boolean mIsRandom = false;
    [HideInInspector] public Boolean mIsMinimum = false;
    [HideInInspector] public Boolean mIsMinimumKey = false;
    [HideInInspector] public Boolean mIsMaximum = false;
    [HideInInspector] public Boolean mIsMaximumKey = false;
    [HideInInspector] public Boolean mIsGas = false;
    [HideInInspector] public Int32 mMinimumGroup = 0;
    [HideInInspector] public Int32 mMinimumCount = 0;
    [HideInInspector] public Int32 mMaximumGroup = 0;
    [HideInInspector] public Int32 mMaximumCount = 0;
    /// <summary>
    /// Defaults to 1 and is copied unchanged into WorldObjectInfo.
    /// </summary>
    [HideInInspector] public Single mProbability = 1.0f;
}
