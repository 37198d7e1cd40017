/*
 * Moves a boat across a water section. When enabled, it places the boat, its launch dock and its
 * end dock at randomly chosen locators, and puts the spare launch and death triggers at the
 * locators left over. Entering the boat trigger starts a coroutine that copies the player's car
 * pose onto the boat each frame. Any other trigger sets the state back to idle, which ends that
 * coroutine and switches colliders on or off.
 */
using UnityEngine;
using System.Collections;

public class Boat : MonoBehaviour {
	public Transform mBoatTransform;
	public Transform mDockBegin;
	public Transform mDockEnd;
	public SphereCollider mBoatTrigger;
	public BoxCollider mEndTrigger;
	public BoxCollider mDockBeginCol;
	public BoxCollider mDockEndCol;
	public Transform[] mEndDeath;
	public Transform[] mBeginLaunch;
	public Transform[] mBoatLocTransforms;
	public Transform[] mLaunchLocTransforms;
	public Transform[] mDeathLocTransforms;
	public Transform[] mEndLocTransforms;
	/// <summary>
	/// Only kFollowing keeps Follow looping; every handler except OnBoatTrigEnter sets it back to
	/// kIdle.
	/// </summary>
	State mState;

	enum State {
		kIdle = 0,
		kFollowing
	}

	// Use this for initialization
	void Awake() {
		// Handlers are subscribed once here, while OnEnable only repositions objects, so
		// re-enabling the section adds no second subscription.
		NoCollisionEvent e = transform.FindChild("Boat/Trigger").GetComponent<NoCollisionEvent>();
		e.HandleTriggerEnter += OnBoatTrigEnter;

		e = transform.FindChild("DockEnd").GetComponent<NoCollisionEvent>();
		e.HandleTriggerEnter += OnEndTriggerEnter;

		for(int i = 0; i < mEndDeath.Length; i++) {
			mEndDeath[i].GetComponent<NoCollisionEvent>().HandleTriggerEnter += OnDeathTrigger;
 		}

		for(int i = 0; i < mBeginLaunch.Length; i++) {
			mBeginLaunch[i].GetComponent<NoCollisionEvent>().HandleTriggerEnter += OnLaunchTrigger;
		}

		mState = State.kIdle;
	}

	/// <summary>
	/// A spare launch trigger makes the begin dock solid and turns off the boat trigger, so
	/// following can no longer start.
	/// </summary>
	void OnLaunchTrigger(GameObject inGameObject, Collider inCollider) {
		mDockBeginCol.enabled = true;
		mBoatTrigger.enabled = false;
		mState = State.kIdle;
	}

	void OnDeathTrigger(GameObject inGameObject, Collider inCollider) {
		mDockEndCol.enabled = true;
		mEndTrigger.enabled = false;
		mState = State.kIdle;
	}

	void OnEnable() {
		// The int overload excludes its upper bound, so both indexes are 0 to 4. The boat and its
		// launch dock share boatIndex.
		int boatIndex = Random.Range(0, 5);
		int dockEndIndex = Random.Range(0,5);

		mBoatTransform.position = mBoatLocTransforms[boatIndex].position;
		mBoatTransform.rotation = mBoatLocTransforms[boatIndex].rotation;

		mDockBegin.position = mLaunchLocTransforms[boatIndex].position;
		mDockBegin.rotation = mLaunchLocTransforms[boatIndex].rotation;

		mDockEnd.position = mEndLocTransforms[dockEndIndex].position;
		mDockEnd.rotation = mEndLocTransforms[dockEndIndex].rotation;

		// Copies every launch locator except the chosen one, in order. With boatIndex 2 and five
		// locators, locators 0, 1, 3 and 4 go to mBeginLaunch[0] through [3].
		int j = 0;
		for(int i = 0; i < mLaunchLocTransforms.Length; i++) {
			if(i != boatIndex) {
				mBeginLaunch[j].position = mLaunchLocTransforms[i].position;
				mBeginLaunch[j].rotation = mLaunchLocTransforms[i].rotation;
				j++;
			}
		}

		j = 0;
		for(int i = 0; i < mDeathLocTransforms.Length; i++) {
			if(i != dockEndIndex) {
				mEndDeath[j].position = mDeathLocTransforms[i].position;
				mEndDeath[j].rotation = mDeathLocTransforms[i].rotation;
				j++;
			}
		}
		// Restores the colliders to their starting state so a re-enabled section plays from the
		// beginning.
		mDockEndCol.enabled = false;
		mDockBeginCol.enabled = false;

		mBoatTrigger.enabled = true;
		mEndTrigger.enabled = true;

		for(int i = 0; i < mEndDeath.Length; i++) {
			mEndDeath[i].collider.enabled = true;
 		}

		for(int i = 0; i < mBeginLaunch.Length; i++) {
			mBeginLaunch[i].collider.enabled = true;
		}
	}

	void OnEndTriggerEnter(GameObject inGameObject, Collider inCollider) {
		mState = State.kIdle;
		mBoatTrigger.enabled = false;
		for(int i = 0; i < mEndDeath.Length; i++) {
			mEndDeath[i].collider.enabled = false;
 		}
	}

	void OnBoatTrigEnter(GameObject inGameObject, Collider inCollider) {
		mState = State.kFollowing;
		StartCoroutine(Follow());
		for(int i = 0; i < mBeginLaunch.Length; i++) {
			mBeginLaunch[i].collider.enabled = false;
		}
	}

	IEnumerator Follow() {
		while(mState == State.kFollowing) {
			mBoatTransform.position = Game.sInstance.player.carPos;
			mBoatTransform.rotation = Game.sInstance.player.carRot;
			// Resumes next frame, so the boat tracks the car each frame until mState leaves
			// kFollowing.
			yield return null;
		}
	}
}
