/*
 * Runs a stampede of five cows when the player enters a trigger. Each cow gets a speed near the
 * player's speed and a goal distance. A coroutine then moves every cow along its local x axis each
 * frame until all have reached their goals. Enabling the section moves each cow back by the
 * distance it travelled.
 */
using UnityEngine;
using System.Collections;

public class CowStampede : MonoBehaviour {
	Cow[] mCows;
	float mMaxDistance = 35f;
	float mOffset = 5f;

	// Use this for initialization
	void Awake () {
		mCows = new Cow[5];
		Transform child;

		int index = 0;
		for(int i = 0; i < transform.childCount; i++) {
			child = transform.GetChild(i);
			if(child.name == "Cow") {
				mCows[index] = new Cow(child.gameObject);
				index++;
			}
		}

		NoCollisionEvent e = transform.FindChild("Trigger").GetComponent<NoCollisionEvent>();
		e.HandleTriggerEnter += OnTrigEnter;
	}

	private class Cow {
		bool mIsAtEnd;
		float mDistance;
		float mGoalDistance;
		float mSpeed;
		Transform mTransform;

		public Cow(GameObject inGameObject) {
			mTransform = inGameObject.transform;
		}

		public bool isAtEnd {
			get { return mIsAtEnd; }
		}

		public void Reset() {
			mIsAtEnd = false;
			// Moving back by the recorded distance, including any overshoot past the goal, returns
			// the cow exactly to its start.
			mTransform.Translate(-mDistance, 0f, 0f, Space.Self);
			mDistance = 0f;
		}

		public void Stampede(float inGoalDistance, float inSpeed) {
			mGoalDistance = inGoalDistance;
			mSpeed = inSpeed;
		}

		public void StampedeUpdate() {
			if(!mIsAtEnd) {
				float dt = mSpeed * Time.deltaTime;
				mTransform.Translate(dt, 0f, 0f, Space.Self);
				mDistance += dt;

				if(mDistance >= mGoalDistance) {
					mIsAtEnd = true;
				}
			}
		}
	}

	void OnTrigEnter(GameObject inGameObject, Collider inCollider) {
		float maxSpeed = Game.sInstance.player.speed;
		float minSpeed = maxSpeed;

		// With a player speed of 20, the speeds fall between 18 and 22. One random cow is then
		// forced to exactly 22.
		minSpeed *= .9f;
		maxSpeed *= 1.1f;

		float[] speeds = new float[5];
		float[] distances = new float[5];

		for(int i = 0; i < speeds.Length; i++) {
			speeds[i] = Random.Range(minSpeed, maxSpeed);
		}

		speeds[Random.Range(0, speeds.Length)] = maxSpeed;

		for(int i = 0; i < distances.Length; i++) {
			// This gives goal distances of 35, 30, 25, 20 and 15. The indexes from
			// NoUtil.GetRandomIndexes decide which cow gets which distance.
			distances[i] = mMaxDistance - mOffset * i;
		}

		int[] indexes = NoUtil.GetRandomIndexes(5);

		for(int i = 0; i < mCows.Length; i++) {
			mCows[i].Stampede(distances[indexes[i]], speeds[i]);
		}

		StartCoroutine(UpdateStampede());
	}

	void OnEnable() {
		for(int i = 0; i < mCows.Length; i++) {
			mCows[i].Reset();
		}
	}

	IEnumerator UpdateStampede() {
		bool isStampede = true;
		bool allAtEnd = true;

		// Ends on the first frame in which every cow reports isAtEnd after its update.
		while(isStampede) {
			allAtEnd = true;
			foreach(Cow c in mCows) {
				c.StampedeUpdate();

				if(!c.isAtEnd) {
					allAtEnd = false;
				}
			}

			if(allAtEnd) {
				isStampede = false;
			}

			yield return null;
		}
	}
}
