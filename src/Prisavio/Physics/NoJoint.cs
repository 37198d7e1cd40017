/*
 * Drives one object's rotation relative to another. Awake gives both objects Rigidbodies if they
 * lack them. It then creates a joint object at the child's pose, welded to the parent by a
 * FixedJoint, whose ConfigurableJoint locks the child's translation. A stiff slerp drive turns the
 * child toward the target set through jointRotation or SetTargetRotaion. The getters report the
 * child's name, world rotation and world position.
 */
using UnityEngine;

public class NoJoint : MonoBehaviour
{
    public string jointName
    {
        get
        {
            if (mChild == null)
            {
                Debug.LogError("NoJoint: mChild not set");
                // A missing child logs an error and yields the literal name "error" instead of
                // throwing.
                return "error";
            }

            return mChild.name;
        }
    }

    public Quaternion jointRotation
    {
        get
        {
            // Before Awake builds the joint this returns identity. Afterwards it returns the
            // child's current world rotation, not the stored target, so the read value can lag a
            // freshly set target.
            if (mJoint == null)
            {
                return Quaternion.identity;
            }

            return mChild.transform.rotation;
        }

        set
        {
            // Targets set before Awake are dropped, since no joint exists yet.
            if (mJoint != null)
            {
                mJoint.targetRotation = value;
            }
        }
    }

    public Vector3 jointPos
    {
        get
        {
            if (mChild == null)
            {
                return Vector3.zero;
            }

            return mChild.transform.position;
        }
    }

    [SerializeField] GameObject mParent;
    [SerializeField] GameObject mChild;

    ConfigurableJoint mJoint;


    void Awake()
    {
        if (mParent.rigidbody == null)
        {
            mParent.AddComponent<Rigidbody>();
        }
        if (mChild.rigidbody == null)
        {
            mChild.AddComponent<Rigidbody>();
        }

        // Names concatenate without separators, for example parent "Arm" and child "Hand" give
        // "ArmHandJoint".
        GameObject _go = new GameObject(mParent.name + mChild.name + "Joint");
        _go.transform.parent = transform;
        _go.transform.position = mChild.transform.position;
        _go.transform.rotation = mChild.transform.rotation;

        // Create Joint
        FixedJoint _fixJoint = _go.AddComponent<FixedJoint>();
        _fixJoint.connectedBody = mParent.rigidbody;

        mJoint = _go.AddComponent<ConfigurableJoint>();
        mJoint.connectedBody = mChild.rigidbody;
        mJoint.xMotion = ConfigurableJointMotion.Locked;
        mJoint.yMotion = ConfigurableJointMotion.Locked;
        mJoint.zMotion = ConfigurableJointMotion.Locked;
        mJoint.rotationDriveMode = RotationDriveMode.Slerp;
        JointDrive _slerpDrive = new JointDrive();
        _slerpDrive.mode = JointDriveMode.Position;
        // The very high spring and damper, with a matching force cap, make the child track the
        // target tightly with little overshoot.
        _slerpDrive.positionDamper = 10000.0f;
        _slerpDrive.positionSpring = 100000.0f;
        _slerpDrive.maximumForce = 100000.0f;
        mJoint.slerpDrive = _slerpDrive;
    }

    public void SetTargetRotaion(Quaternion inRot)
    {
        mJoint.targetRotation = inRot;
    }
}
