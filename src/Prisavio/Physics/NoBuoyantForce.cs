/*
 * Collects buoyancy forces raised by NoBuoyantSphere components on this object or any descendant,
 * and applies each to this Rigidbody at its reported position, so off-centre spheres also add
 * torque.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class NoBuoyantForce : MonoBehaviour
{
    private Rigidbody mRigidbody;

	void Awake () {
        mRigidbody = rigidbody;

        FindNoBuoyantSpheres(transform);
	}

    void FindNoBuoyantSpheres(Transform inTrans)
    {
        NoBuoyantSphere _sphere = inTrans.GetComponent<NoBuoyantSphere>();
        if (_sphere != null)
        {
            _sphere.HandleBuoyancyForce += OnBuoyancyForce;
        }

        for (int i = 0; i < inTrans.childCount; i++)
        {
            FindNoBuoyantSpheres(inTrans.GetChild(i));
        }
    }
    void OnBuoyancyForce(Vector3 inForce, Vector3 inPos)
    {
        mRigidbody.AddForceAtPosition(inForce, inPos);
    }
}
