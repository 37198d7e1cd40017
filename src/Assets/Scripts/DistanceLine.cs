/*
 * Shows the child sprites of this object as a marker on the track line, only when the game uses
 * infinite tracks.
 */
using UnityEngine;

public class DistanceLine : MonoBehaviour 
{
		NoLinePoint mLinePoint;
		Transform mTransform;
		Renderer[] mSpriteRenderers;
	
		void Awake()
		{
				mLinePoint = GetComponent<NoLinePoint>();
				mTransform = transform;
				mSpriteRenderers = new Renderer[mTransform.childCount];
				for(int i = 0; i < mTransform.childCount; i ++)
				{
						mSpriteRenderers[i] = mTransform.GetChild(i).renderer;
				}
				// Keeps the marker hidden until a high-distance section is first activated.
				SetRenderers(false);
		}

		void Start()
		{
				if(Config.sTrackType == Config.TrackType.kInfinite)
						Game.sInstance.track.HandleHighDistanceSectionActivation += OnHighDisSectionActivated;
		}

		void SetRenderers(bool inIsOn)
		{
				for(int i = 0; i < mTransform.childCount; i ++)
				{
						mSpriteRenderers[i].enabled = inIsOn;
				}
		}

		/// <summary>
		/// Moves the NoLinePoint onto the new line at the given fraction of its length, shows the
		/// sprites and zeroes the local x tilt so the marker stands upright.
		/// </summary>
		void OnHighDisSectionActivated(NoLine inLine, float inPercent)
		{
				mLinePoint.mLine = inLine;
				mLinePoint.TranslatePercentOfLine(inPercent);
				SetRenderers(true);
				Vector3 lAngles = mTransform.localEulerAngles;
				lAngles.x = 0;
				mTransform.localEulerAngles = lAngles;
		}
}
