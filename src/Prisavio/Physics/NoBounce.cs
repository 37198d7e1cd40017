/*
 * Makes this object's position feel springy: Start builds a kinematic anchor body that moves with
 * this transform, and a separate light body tied to it by a spring-driven joint, so the light body
 * lags behind motion and settles back. The offset properties report how far that body has drifted
 * from this transform. Each axis is measured either in this transform's local frame or along world
 * axes, depending on its flag. They read bodies created in Start, so they are valid only after
 * Start has run.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Physics/NoBounce")]
public class NoBounce : MonoBehaviour
{
    /// <summary>
    /// Each flag picks local-frame measurement for its axis. Local values include scale, so on an
    /// object scaled 2 a one-unit world drift reads as 0.5.
    /// </summary>
    public bool mIsXRelative = true;
    public bool mIsYRelative;
    public bool mIsZRelative = true;
    /// <summary>
    /// Spring and damper are copied into the joint drive only in Start, so changing them later has
    /// no effect.
    /// </summary>
    public float mSpring = 0.5f;
    public float mDamper = 0.01f;
    public bool mIsDebugDraw;

    Rigidbody mBaseBody;
    Rigidbody mBounceBody;
    Transform mTransform;

    public float xOffset
    {
        get
        {
            if (mIsXRelative)
            {
                // With the object yawed 90° about Y, a drift of one unit along world X reads here
                // as x 0 (it appears in z), while the non-relative branch gives x 1.
                return transform.worldToLocalMatrix.MultiplyPoint(mBounceBody.position).x;
            }

            return mBounceBody.position.x - mTransform.position.x;
        }
    }

    public float yOffset
    {
        get
        {
            if (mIsYRelative)
            {
                return transform.worldToLocalMatrix.MultiplyPoint(mBounceBody.position).y;
            }

            return mBounceBody.position.y - mTransform.position.y;
        }
    }

    public float zOffset
    {
        get
        {
            if (mIsZRelative)
            {
                return transform.worldToLocalMatrix.MultiplyPoint(mBounceBody.position).z;
            }

            return mBounceBody.position.z - mTransform.position.z;
        }
    }

    public Vector3 offset
    {
        get
        {
            return new Vector3(xOffset, yOffset, zOffset);
        }
    }

    void Start()
    {
        mTransform = transform;

        // Create Base
        GameObject _go = new GameObject("NoBounceBase");
        _go.transform.position = transform.position;
        _go.transform.rotation = transform.rotation;
        // Parenting makes the anchor follow this object, and being kinematic it is not pulled back
        // by the joint.
        _go.transform.parent = transform;
        mBaseBody = _go.AddComponent<Rigidbody>();
        mBaseBody.useGravity = false;
        mBaseBody.isKinematic = true;

        // Create Bounce Body
        _go = new GameObject("NoBounceBody");
        _go.transform.position = transform.position;
        _go.transform.rotation = transform.rotation;
        mBounceBody = _go.AddComponent<Rigidbody>();
        // The tiny mass lets the weak spring act strongly: a one-unit stretch at spring 0.5 gives
        // 0.5 force, about 50 units/s² of acceleration.
        mBounceBody.mass = 0.01f;
        mBounceBody.useGravity = false;
        mBounceBody.interpolation = RigidbodyInterpolation.Interpolate;

        // Create Joint
        ConfigurableJoint _joint = _go.AddComponent<ConfigurableJoint>();
        _joint.connectedBody = mBaseBody;
        _joint.xMotion = ConfigurableJointMotion.Free;
        _joint.yMotion = ConfigurableJointMotion.Free;
        _joint.zMotion = ConfigurableJointMotion.Free;
        _joint.angularXMotion = ConfigurableJointMotion.Locked;
        _joint.angularYMotion = ConfigurableJointMotion.Locked;
        _joint.angularZMotion = ConfigurableJointMotion.Locked;
        // A zero target makes the drive pull the body back onto the anchor.
        _joint.targetPosition = new Vector3(0f, 0f, 0f);
        JointDrive _drive = new JointDrive();
        _drive.mode = JointDriveMode.Position;
        _drive.positionSpring = mSpring;
        _drive.positionDamper = mDamper;
        _drive.maximumForce = 1000.0f;
        _joint.xDrive = _drive;
        _joint.yDrive = _drive;
        _joint.zDrive = _drive;
    }


    void OnDrawGizmos()
    {
        if (!mIsDebugDraw)
        {
            return;
        }
        // Gizmos can be drawn in the editor before Start has created the body.
        if (mBounceBody == null)
        {
            return;
        }

        Gizmos.DrawWireSphere(mBounceBody.position, 0.1f);
    }
}
