/*
 * Selects the current mission by the value of the NoStatInt on this object, which must be a valid
 * index into mMissions. Up and down steps wrap around the array, and each change raises
 * HandleMissionSet with the new mission's description and accomplished state.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour 
{
		public delegate void OnStringBool (string inString, bool inIsComplete);
		public Mission[] mMissions;
		public event OnStringBool HandleMissionSet;
		NoStatInt mMissionIndexStat;
	
		void Awake()
		{
				mMissionIndexStat = GetComponent<NoStatInt>();
				mMissionIndexStat.HandleStatChanged += OnIndexChanged;
		}
		
		void Start()
		{
				// Only the mission selected when Start runs is enabled here.
				mMissions[mMissionIndexStat.value].SetEnabled();
		}
		
		void OnIndexChanged(int inInt)
		{
				if(HandleMissionSet != null)
						HandleMissionSet(mMissions[inInt].mDescription, mMissions[inInt].isAccomplished);
		}

		public string missionText
		{
				get { return mMissions[mMissionIndexStat.value].mDescription; }
		}

		public bool isMissionAccomplished
		{
				get { return mMissions[mMissionIndexStat.value].isAccomplished; }
		}

		public void MissionUp()
		{
				int lIndex = mMissionIndexStat.value;
				lIndex ++;
				// With three missions, stepping up from index 2 wraps to 0.
				if(lIndex >= mMissions.Length)
						lIndex = 0;
				mMissionIndexStat.SetStat(lIndex);
		}

		public void MissionDown()
		{
				int lIndex = mMissionIndexStat.value;
				lIndex --;
				// With three missions, stepping down from index 0 wraps to 2.
				if(lIndex < 0)
						lIndex = mMissions.Length - 1;
				mMissionIndexStat.SetStat(lIndex);
		}
}
