/*
 * Builds a hierarchy of helper transforms, one per NoJoint component on this object, placed at
 * each joint's position and rotation. Each physics step copies the helpers' rotations into the
 * joints' jointRotation, so rotating a helper drives its joint. mJoints and mRig are parallel
 * arrays matched by index. RigCheck clears both once the helper root is gone, and drawing and
 * FixedUpdate then fall back to the not-created state.
 */
using System;
using UnityEngine;

public class NoJointRig : MonoBehaviour
{
    [Range(0.1f, 1f)]
    public float mControlRadius = 1f;

    [HideInInspector]
    [SerializeField]
    GameObject mRigGameObject;
    [HideInInspector]
    [SerializeField]
    NoJoint[] mJoints;
    [HideInInspector]
    [SerializeField]
    Transform[] mRig;

    [ContextMenu("CreateRig")]
    void CreateRig()
    {
        if (mRigGameObject != null)
        {
            // DestroyImmediate is used because this runs from the editor context menu; RigCheck
            // then drops the arrays that pointed into the old rig.
            DestroyImmediate(mRigGameObject);
            RigCheck();
        }
        
        mJoints = GetComponents<NoJoint>();
        mRig = new Transform[mJoints.Length];

        GameObject _go = new GameObject(name + "Rig");
        Transform _parent = _go.transform;
        mRigGameObject = _go;

        for (int i = 0; i < mJoints.Length; i++)
        {
            _go = new GameObject(mJoints[i].jointName);
            _go.transform.position = mJoints[i].jointPos;
            _go.transform.rotation = mJoints[i].jointRotation;
            _go.transform.parent = _parent;
            mRig[i] = _go.transform;
        }
    }

    void OnDrawGizmos()
    {
        RigCheck();

        Color _col = Color.magenta;
        _col.a = 0.25f;
        Gizmos.color = _col;
        if (mJoints == null) // not created yet
        {
            NoJoint[] _joints = GetComponents<NoJoint>();
            for (int i = 0; i < _joints.Length; i++)
            {
                Gizmos.DrawSphere(_joints[i].jointPos, mControlRadius);
            }
        }
        else // already created
        {
            for (int i = 0; i < mJoints.Length; i++)
            {
                // Draws at the helpers, not the joints, so the spheres follow the helpers as they
                // are moved.
                Gizmos.DrawSphere(mRig[i].position, mControlRadius);
            }
        }

    }
    void FixedUpdate()
    {
        if (mJoints == null || mRig == null)
        {
            return;
        }

        for (int i = 0; i < mJoints.Length; i++)
        {
            mJoints[i].jointRotation = mRig[i].rotation;
        }
    }

    void RigCheck()
    {
        if (mRigGameObject == null)
        {
            // Unity's == reports destroyed objects as null, so this replaces a dangling reference
            // to a deleted rig with a real null.
            mRigGameObject = null;
            if (mRig != null)
            {
                mRig = null;
            }
            if (mJoints != null)
            {
                mJoints = null;
            }
        }
    }
}
