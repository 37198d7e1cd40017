/*
 * Keeps a recycled set of cloud objects drifting past a point placed three quarters of the way to
 * the camera's far clip plane. Start builds that anchor as a child of this object, works out a
 * spawn radius from the screen size, creates the whole pool and shows a few clouds at once. Each
 * Update shifts every active cloud against the anchor's movement since the last frame and hides
 * any cloud that moves too far. It also turns on another hidden cloud each time the anchor has
 * covered mNewCloudDis.
 */
using UnityEngine;

public class Clouds : MonoBehaviour
{
		public float mNewCloudDis = 5;
		public Camera mCamera;
		public int mCloudCount = 5;	
		public int mInitialVisableClouds = 3;
		public GameObject[] mCloudPrefabs;

		private Cloud[] mClouds;
		private float mRadius;
		private float mDeactivationRadius;
		private float mDisTraveledFromLastCloud = 0;
		private Transform mTransform;
		private Vector3 mLastPos;

		void Start()
		{
				// The anchor is a child of this object, so it moves whenever this object moves;
				// Update measures that movement through mLastPos.
				mTransform = new GameObject("Clouds").transform;
				mTransform.parent = transform;
				mTransform.position = mCamera.transform.position;
				mTransform.rotation = mCamera.transform.rotation;
				mTransform.Translate(0, 0, mCamera.farClipPlane * 0.75f, Space.Self);
				mLastPos = mTransform.position;

				Vector3 wlCenterWorld = mCamera.ScreenToWorldPoint(new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 0));
				Vector3 wlLefBottomWorld = mCamera.ScreenToWorldPoint(Vector3.zero);
				// The distance from the screen centre to the bottom-left corner, found through the
				// camera, is doubled to give the spawn radius and doubled again to give the hide
				// limit.
				mRadius = Vector3.Distance(wlCenterWorld, wlLefBottomWorld);
				mRadius = mRadius * 2.0f;
				mDeactivationRadius = mRadius * 2.0f;

				// Pool size is mCloudCount per prefab; with 5 per prefab and 3 prefabs there are
				// 15 slots, and prefab 1, copy 2 sits at index 1*5+2 = 7 and is given 0.7 as its
				// last argument.
				mClouds = new Cloud[mCloudCount * mCloudPrefabs.Length];

				for(int i = 0; i < mCloudPrefabs.Length; i ++)
				{
						for(int j = 0; j < mCloudCount; j ++)
						{
								mClouds[i * mCloudCount + j] = new Cloud(mCloudPrefabs[i], mTransform, (i * mCloudCount + j) * 0.1f);
						}
				}

				for(int i = 0; i < mInitialVisableClouds; i ++)
				{
						Cloud lCloud = GetRandomCloud();
						if(lCloud != null)
								lCloud.SetOn(mRadius * 0.9f, true);
				}
		}

		/// <summary>
		/// Picks up to mClouds.Length random slots, with repeats, and returns the first hidden
		/// cloud it finds; it can return null even when a hidden cloud exists.
		/// </summary>
		Cloud GetRandomCloud()
		{
				for(int i = 0; i < mClouds.Length; i ++)
				{
						int lRand = Random.Range(0, mClouds.Length);
						if(!mClouds[lRand].mGameObject.activeSelf)
								return mClouds[lRand];
				}
				return null;
		}

		void Update()
		{				
				// The difference from last frame's anchor position to this one, so active clouds
				// move the opposite way to the anchor.
				Vector3 lVel = mLastPos - mTransform.position;
				foreach(Cloud lCloud in mClouds)
				{
						if(lCloud.mGameObject.activeSelf)
						{
								lCloud.mTransform.Translate(lVel, Space.World);
								Vector3 lPosLocal = lCloud.mTransform.localPosition;
								if(Mathf.Abs(lPosLocal.x) > mDeactivationRadius || Mathf.Abs(lPosLocal.y) > mDeactivationRadius)
										lCloud.mGameObject.SetActive(false);
						}
				}

				mDisTraveledFromLastCloud += Vector3.Distance(mTransform.position, mLastPos);
				// Only one cloud is turned on per frame, however far past mNewCloudDis the anchor
				// travelled, and the counter restarts at zero.
				if(mDisTraveledFromLastCloud >= mNewCloudDis)
				{
						mDisTraveledFromLastCloud = 0;
						
						Cloud lCloud = GetRandomCloud();
						if(lCloud != null)
								lCloud.SetOn(mRadius, false);
				}

				mLastPos = mTransform.position;
		}
}
