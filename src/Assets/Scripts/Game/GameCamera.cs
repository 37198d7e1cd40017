/*
 * Drives a camera rig that follows the player along the current section's camera line. Awake
 * expects the rig hierarchy root, follower, horizontal, vertical, camera, each the first child of
 * the one before. Player events set the line, the side offset, the gear-based zoom and offset
 * speed, and whether it tracks the player root or the car. Update then eases position, zoom and
 * side offset toward their goals each frame.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour 
{
		public enum Dir
		{
				kRight,
				kLeft,
				kCenter
		}		
		public float mCameraSizeLag = 1;
		public float mLag = 10;
		public float mVerticalOffset = 4.5f;
		public float mHorizontalOffset = 10;
		public float mOffsetLag = 1;
		bool mIsFollowingPlayerRoot = true;
		Camera mCamera;
		Dir mCameraOffsetDir = Dir.kRight;
		float mCameraSizeGoal;
		int mGear;
		NoLine mLine;
		/// <summary>
		/// Both tables are indexed by gear, so gears 0 through 9 are valid and any other gear
		/// throws in OnGearChanged.
		/// </summary>
		static readonly float[] sOffsetLag = {.8f, .9f, 1, 1.1f, 1.2f, 1.3f, 1.4f, 1.5f, 1.6f, 1.7f};
		static readonly float[] sCameraSize = {4.5f, 5, 5.5f, 6, 6, 6, 6, 6, 6, 6};
		Transform mTransform;
		Transform mFollower;
		Transform mHorizontal;
		Transform mVertical;

		void Awake()
		{
				mTransform = transform;
				mFollower = mTransform.GetChild(0);
				mHorizontal = mFollower.GetChild(0);
				mVertical = mHorizontal.GetChild(0);
				// Gives the camera a fixed vertical lift once at start; later movement happens on
				// the other rig levels.
				mVertical.Translate(0, 0, mVerticalOffset);
				mCamera = mVertical.GetChild(0).GetComponent<Camera>();
				mCamera.orthographicSize = sCameraSize[0];
				mCameraSizeGoal = sCameraSize[0];
				mOffsetLag = sOffsetLag[0];
				Game.sInstance.player.HandleSectionChanged += OnSectionChanged;
				Game.sInstance.player.HandleGearChange += OnGearChanged;
				Game.sInstance.player.HandleFollow += OnFollow;
				Game.sInstance.player.HandleFree += OnFree;
		}

		void OnFree()
		{
				mIsFollowingPlayerRoot = false;
		}

		void OnFollow()
		{
				mIsFollowingPlayerRoot = true;
		}
	
		void OnGearChanged(int inInt)
		{
				mGear = inInt;
				mOffsetLag = sOffsetLag[mGear];
				mCameraSizeGoal = sCameraSize[mGear];
		}

		void OnDrawGizmos()
		{
				if(mLine == null)
						return;
				
				Gizmos.color = Color.blue;
				if(mIsFollowingPlayerRoot)
						Gizmos.DrawWireSphere(NoLine.GetClosestPoint(mLine, Game.sInstance.player.pos), .25f);
				else Gizmos.DrawWireSphere(NoLine.GetClosestPoint(mLine, Game.sInstance.player.carPos), .25f);
				Gizmos.color = Color.white;
		}
		
		void OnSectionChanged(Section inSection)
		{
				mLine = inSection.mCameraLine;
				mCameraOffsetDir = inSection.mCameraDir;
		}
	
		void Update()
		{
				// Until the first section change supplies a line, the camera does not move.
				if(mLine == null)
						return;
				
				Vector3 lPosGoal;
				if(mIsFollowingPlayerRoot)
						lPosGoal = NoLine.GetClosestPoint(mLine, Game.sInstance.player.pos);
				else lPosGoal = NoLine.GetClosestPoint(mLine, Game.sInstance.player.carPos);
				Vector3 lPos = mTransform.position;
				
				// Covers a fraction mLag × deltaTime of the remaining gap each frame; with mLag 10
				// at 60 fps that is about one sixth of the gap, so it slows as it nears the goal.
				mTransform.position += (lPosGoal - lPos) * mLag * Time.deltaTime;
				
				if(mCamera.orthographicSize != mCameraSizeGoal)
						mCamera.orthographicSize += (mCameraSizeGoal - mCamera.orthographicSize) * mCameraSizeLag * Time.deltaTime;
				
				// Eases the horizontal child's local x toward +mHorizontalOffset,
				// -mHorizontalOffset or 0 at a rate set by the current gear's offset lag.
				switch(mCameraOffsetDir)
				{
				case Dir.kRight:
						mHorizontal.Translate((mHorizontalOffset - mHorizontal.localPosition.x) * mOffsetLag * Time.deltaTime, 0, 0, Space.Self);
						break;
				case Dir.kLeft:
						mHorizontal.Translate((-mHorizontalOffset - mHorizontal.localPosition.x) * mOffsetLag * Time.deltaTime, 0, 0, Space.Self);
						break;
				case Dir.kCenter:
						mHorizontal.Translate((-mHorizontal.localPosition.x) * mOffsetLag * Time.deltaTime, 0, 0, Space.Self);
						break;
				}
		}
}
