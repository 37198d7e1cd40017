/*
 * Knocks a barrel away the first time its trigger is entered. The rigidbody becomes non-kinematic,
 * its collider is enabled and it takes on the player's velocity.
 */
using UnityEngine;

public class OilBarrel : MonoBehaviour {
	public Renderer mShadow;

	bool mIsHit = false;
	CapsuleCollider mBarrelCol;
	Rigidbody mBarrelRigidBody;
	Transform mBarrelTransform;

	// Use this for initialization
	void Awake () {
		NoCollisionEvent e = transform.FindChild("BarrelTrigger").GetComponent<NoCollisionEvent>();
		e.HandleTriggerEnter += OnHitBarrel;

		Transform barrel = transform.FindChild("Barrel");
		mBarrelRigidBody = barrel.GetComponent<Rigidbody>();
		mBarrelCol = barrel.GetComponent<CapsuleCollider>();
	}

	void OnHitBarrel(GameObject inGameObject, Collider inCollider) {
		if(mIsHit) {
			return;
		}

		mIsHit = true;

		mBarrelRigidBody.isKinematic = false;
		mBarrelCol.enabled = true;
		// VelocityChange applies the player's velocity directly, regardless of the barrel's mass.
		mBarrelRigidBody.AddForce(Game.sInstance.player.vel, ForceMode.VelocityChange);

		if(mShadow != null) {
			mShadow.enabled = false;
		}
	}
}
