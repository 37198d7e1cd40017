/*
 * Shows one randomly chosen car renderer on each of a left and a right side. An int animation
 * event from any car animation reshuffles which renderer is visible on one side.
 */
using UnityEngine;

public class Traffic : MonoBehaviour {
	public Animation[] mLeftCarAnimations;
	public Animation[] mRightCarAnimations;
	public Renderer[] mLeftRenderers;
	public Renderer[] mRightRenderers;

	// Use this for initialization
	void Awake () {
		for(int i = 0; i < mLeftCarAnimations.Length; i++) {
			mLeftCarAnimations[i].GetComponent<NoAnimEventListener>().HandleAnimEventInt += OnAnimEvent;
		}

		for(int i = 0; i < mRightCarAnimations.Length; i++) {
			mRightCarAnimations[i].GetComponent<NoAnimEventListener>().HandleAnimEventInt += OnAnimEvent;
		}

		ShowCar(mLeftRenderers);
		ShowCar(mRightRenderers);
	}

	void OnEnable() {
		float minSpeed = .5f;
		float maxSpeed = 1f;
		float speed;

		for(int i = 0; i < mLeftCarAnimations.Length; i++) {
			speed = Random.Range(minSpeed, maxSpeed);
			// Each animation plays its CarAround clip at its own random speed between 0.5 and 1.
			mLeftCarAnimations[i]["CarAround"].speed = speed;
		}

		for(int i = 0; i < mRightCarAnimations.Length; i++) {
			speed = Random.Range(minSpeed, maxSpeed);
			mRightCarAnimations[i]["CarAround"].speed = speed;
		}
	}

	void OnAnimEvent(int inInt) {
		//left
		if(inInt == -1) {
			ShowCar(mLeftRenderers);
		} else {
			// Any value other than -1 reshuffles the right side.
			ShowCar(mRightRenderers);
		}
	}

	void ShowCar(Renderer[] inRenderers) {
		foreach(Renderer r in inRenderers) {
			r.enabled = false;
		}
		// All renderers are hidden first, so exactly one stays enabled.
		inRenderers[Random.Range(0, inRenderers.Length)].enabled = true;
	}
}
