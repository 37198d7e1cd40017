/*
 * Makes a collectible that turns itself off when a collider tagged Player enters its trigger, and
 * can spin a chosen transform while enabled. Awake hooks the trigger event and records the
 * pickup's descendants, so that enabling or disabling the pickup also switches those descendants
 * on or off.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pickup : MonoBehaviour {
	public float mRotationVel = 0;
	public Collider mCollider;
	public Transform mRotationTransform;
	
	private List<GameObject> mChildren;
	
	#region Private Methods
	
	void Awake() {
		NoCollisionEvent collisionEvent = mCollider.GetComponent<NoCollisionEvent>();
		if(collisionEvent == null) {
			// The trigger is received through a NoCollisionEvent on the assigned collider, so one
			// is added when the collider lacks it.
			collisionEvent = mCollider.gameObject.AddComponent<NoCollisionEvent>();
		}
		
		collisionEvent.HandleTriggerEnter += OnTrigEnter;
		
		mChildren = new List<GameObject>();
		// Passing true leaves the pickup's own object out of the list, so only descendants at
		// every depth are recorded.
		AddChild(transform, true);
	}
	
	void AddChild(Transform inTransform, bool inIsParent) {
		if(!inIsParent) {
			mChildren.Add(inTransform.gameObject);
		}
		
		for(int i = 0; i < inTransform.childCount; i++) {
			AddChild(inTransform.GetChild(i), false);
		}
	}
	
	void OnDisable() {
		for(int i = 0; i < mChildren.Count; i++) {
			if(mChildren[i] != null) {
				mChildren[i].SetActive(false);
			}
		}
	}
	
	void OnEnable() {
		for(int i = 0; i < mChildren.Count; i++) {
			if(mChildren[i] != null) {
				mChildren[i].SetActive(true);
			}
		}
		
		if(mRotationVel != 0 && mRotationTransform != null) {
			StartCoroutine(UpdateRotation());
		}
	}
	
	void OnTrigEnter(GameObject inGameObject, Collider inCollider) {
		if(inCollider.tag != "Player") {
			return;
		}
		
		gameObject.SetActive(false);
	}
	
	System.Collections.IEnumerator UpdateRotation() {
		// Rotates about local Y by mRotationVel per second and stops once the component is no
		// longer enabled.
		while(enabled) {
			mRotationTransform.Rotate(0, mRotationVel * Time.deltaTime, 0, Space.Self);
			yield return null;
		}
	}
	#endregion
}
