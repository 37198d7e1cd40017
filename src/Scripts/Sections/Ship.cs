/*
 * Sets up one section with five lanes: the start routine gathers the lane markers, road blocks,
 * boost object and ship colliders, then subscribes to the Section component's events. On
 * activation a random lane is left open and the ship moves to it. The boost placement reads the
 * lane from the last activation.
 */
using UnityEngine;
using System.Collections;

public class Ship : MonoBehaviour {
	int mLane;
	BoxCollider[] mCol;
	Transform[] mBoostTransforms;
	Transform mShipTransform;
	GameObject[] mRoadBlocks;
	GameObject mBoost;

	// Use this for initialization
	void Start () {
		Transform worldObjects = transform.FindChild("WorldObjects");

		int boostLocIndex = 0;
		int roadIndex = 0;

		// Five slots, one per lane index 0 to 4, filled in child order.
		mBoostTransforms = new Transform[5];
		mRoadBlocks = new GameObject[5];

		Transform child;
		for(int i = 0; i < worldObjects.childCount; i++) {
			child = worldObjects.GetChild(i);
			if(child.name == "BoostLoc") {
				mBoostTransforms[boostLocIndex] = child;
				boostLocIndex++;
			} else if(child.name == "RoadClosed") {
				mRoadBlocks[roadIndex] = child.gameObject;
				roadIndex++;
			}
		}

		mBoost = transform.FindChild("Boost(Clone)").gameObject;
		mShipTransform = transform.FindChild("WorldObjects/Ship/Ship(Clone)/Ship");

		BoxCollider bc;
		int index = 0;
		mCol = new BoxCollider[4];
		for(int i = 0; i < mShipTransform.childCount; i++) {
			bc = mShipTransform.GetChild(i).GetComponent<BoxCollider>();
			if(bc != null) {
				mCol[index] = bc;
				index++;
				// Colliders start disabled until OnColActivated turns them on.
				bc.enabled = false;
				bc = null;
			}
		}

		Section s = GetComponent<Section>();
		s.HandleActivate += OnSectionActivated;
		s.HandleBoostActivate += OnBoostActivated;
		s.HandleColActivate += OnColActivated;
	}

	void OnBoostActivated() {
		mBoost.transform.position = mBoostTransforms[mLane].position;
		mBoost.transform.rotation = mBoostTransforms[mLane].rotation;
	}

	void OnColActivated(bool inIsActive) {
		for(int i = 0; i < mCol.Length; i++) {
			mCol[i].enabled = inIsActive;
		}
	}

	void OnSectionActivated(bool inIsActive) {
		if(inIsActive) {
			// The integer overload excludes the maximum, so the lane is 0 to 4.
			mLane = Random.Range(0, 5);

			for(int i = 0; i < mRoadBlocks.Length; i++) {
				if(i == mLane) {
					mRoadBlocks[i].SetActive(false);
				} else {
					mRoadBlocks[i].SetActive(true);
				}
			}

			mShipTransform.localPosition = Vector3.zero;

			// The ship is reset to zero first, so the offset doesn't accumulate: lane 0 gives x =
			// -2, lane 4 gives x = +2.
			mShipTransform.Translate(-2f + mLane, 0f, 0f, Space.Self);
		}
	}

	/// <summary>
	/// Waits two seconds, then turns on the section, boost and collisions in that order.
	/// </summary>
	IEnumerator DebugStart() {
		yield return new WaitForSeconds(2f);
		Section s = GetComponent<Section>();
		s.SetIsActive(true);
		s.SetBoost(true);
		s.SetColState(true);
	}
}
