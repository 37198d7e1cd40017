/*
 * Places a Godzilla model and three rubble pieces at locators each time the section is enabled. It
 * turns on a set of box colliders when any listed trigger is entered. Godzilla and the first
 * rubble piece share a randomly chosen locator, while the other two rubble pieces take two other
 * locators fixed per case.
 */
using UnityEngine;

public class Godzilla : MonoBehaviour {
	public BoxCollider[] mColliders;
	public NoCollisionEvent[] mNoCollisionEvents;
	public Transform[] mLocators;
	public Transform[] mRubble;
	public Transform mGodzilla;
	public float mSpeed = 1f;
	int[] mRotations = {0, 90, 180, 270};

	// Use this for initialization
	void Awake () {
		Transform t = transform.FindChild("Godzilla");
		t.animation["Godzilla"].speed = mSpeed;
		foreach(NoCollisionEvent e in mNoCollisionEvents) {
			e.HandleTriggerEnter += OnTrigEnter;
		}
	}

	void OnEnable() {
		// The int overload excludes 4, so transformSwitch is 1, 2 or 3. Locators 0 to 4 are
		// referenced below.
		int transformSwitch = Random.Range(1, 4);

		mGodzilla.position = mLocators[transformSwitch].position;
		mGodzilla.rotation = mLocators[transformSwitch].rotation;
		// Turns Godzilla half a turn about its own y axis relative to the locator.
		mGodzilla.Rotate(0f, 180f, 0f, Space.Self);

		mRubble[0].position = mLocators[transformSwitch].position;
		mRubble[0].rotation = mLocators[transformSwitch].rotation;

		switch(transformSwitch) {
			case 1:
				mRubble[1].position = mLocators[3].position;
				mRubble[1].rotation = mLocators[3].rotation;

				mRubble[2].position = mLocators[4].position;
				mRubble[2].rotation = mLocators[4].rotation;
				break;
			case 2:
				mRubble[1].position = mLocators[0].position;
				mRubble[1].rotation = mLocators[0].rotation;

				mRubble[2].position = mLocators[4].position;
				mRubble[2].rotation = mLocators[4].rotation;
				break;
			case 3:
				mRubble[1].position = mLocators[0].position;
				mRubble[1].rotation = mLocators[0].rotation;

				mRubble[2].position = mLocators[1].position;
				mRubble[2].rotation = mLocators[1].rotation;
				break;
		}

		foreach(Transform t in mRubble) {
			// Each rubble piece gets an extra random turn of 0, 90, 180 or 270 degrees about its
			// local y axis.
			t.Rotate(0f, mRotations[Random.Range(0, mRotations.Length)], 0f, Space.Self);
		}
	}

	void OnTrigEnter(GameObject inGameObject, Collider inCollider) {
		foreach(BoxCollider c in mColliders) {
			c.enabled = true;
		}
	}
}
