/*
 * Creates one cloud from a prefab under a parent, pushed inOffset along the parent's local z, and
 * leaves it inactive until SetOn. SetOn turns it on and scatters it in the parent's local x-y
 * plane, either inside a square of half-size inRadius or on that square's edge.
 */
using UnityEngine;

internal class Cloud
{
		public Transform mTransform;
		public GameObject mGameObject;
		private float mOffset;

		public Cloud(GameObject inPrefab, Transform inParent, float inOffset)
		{
				mGameObject = GameObject.Instantiate(inPrefab) as GameObject;
				mTransform = mGameObject.transform;
				mTransform.position = inParent.position;
				mTransform.rotation = inParent.rotation;
				mTransform.parent = inParent;
				mTransform.Translate(0, 0, inOffset, Space.Self);								
				mGameObject.SetActive(false);
				mOffset = inOffset;
		}

		public void SetOn(float inRadius, bool inIsOnScreen)
		{
				float lMul = 1;
				float lMul2 = 1;
				
				mGameObject.SetActive(true);
				// Resets to the parent origin plus the depth offset first, so each call places the
				// cloud afresh rather than adding to its last spot.
				mTransform.localPosition = Vector3.zero;
				mTransform.Translate(0, 0, mOffset, Space.Self);
				if(Random.Range(0, 1f) < 0.5f)
						lMul = -1;
				if(inIsOnScreen)
				{
						mTransform.Translate(inRadius * Random.Range(0, 1f) * lMul, inRadius * Random.Range(0, 1f) * lMul2, 0, Space.Self);	
				}
				else 
				{
						// Off screen it picks one of two cases: half the time it sits on the y =
						// inRadius edge with x random in [-inRadius, inRadius], otherwise on the
						// left or right edge as chosen by lMul.
						if(Random.Range(0, 1f) < 0.5f)
								mTransform.Translate(inRadius * Random.Range(-1f, 1f), inRadius * lMul2, 0, Space.Self);	
						else mTransform.Translate(inRadius * lMul, inRadius * Random.Range(-1f, 1f), 0, Space.Self);	
				}		
		}
}
