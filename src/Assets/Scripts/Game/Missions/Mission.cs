/*
 * Base class for missions. Subclasses subscribe to game events in SetEnabled and call SetCompleted
 * when their goal is met. Completion goes to the attached NoAchievement, which also answers
 * whether the mission is accomplished.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission : MonoBehaviour
{
		NoAchievement mAchievement;

		public delegate void OnCompleted();
		public string mDescription;
		public event OnCompleted HandleCompleted;
		protected bool mIsEnabled;

		void Awake()
		{
				mAchievement = GetComponent<NoAchievement>();
		}

		public virtual void SetEnabled()
		{
				mIsEnabled = true;
		}

		protected void SetCompleted()
		{
				// Map tracks never complete missions; only infinite runs report progress.
				if(Config.sTrackType == Config.TrackType.kMap)
						return;
				// Reports full progress, then logs a metrics event carrying the achievement id.
				mAchievement.Report(100);
				Dictionary<string, string> lEvent = new Dictionary<string, string>();
				lEvent.Add("Id", mAchievement.mID);
				NoMetrics.LogEventWithParameters("MissionCompleted", lEvent, false);
		}

		public bool isAccomplished
		{
				get { return mAchievement.isAchieved; }
		}
}
