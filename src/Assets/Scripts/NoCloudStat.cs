/*
 * Links a cloud key to whichever NoStatString, NoStatFloat, NoStatInt or NoStatBool sits on the
 * same object, looking each one up once in Awake. GetCloudStat runs once at Start. When a list of
 * changed cloud keys arrives, each entry that equals mCloudKey calls GetCloudStat again.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Prisavio/Cloud/NoCloudStat")]
public class NoCloudStat : MonoBehaviour 
{
	public enum UpdateConditions
	{
		kAlwaysUpdate = 0,
		kGreaterThan,
		kLessThan,
		kTrue,
		kFalse
	}
	
	private enum StatType
	{
		kString = 0,
		kInt,
		kFloat,
		kBool,
		kNone,
	}
	
	//To update the value
	public UpdateConditions mUpdateConditions;
	
	private NoStatString mStringStat;
	private NoStatFloat mFloatStat;
	private NoStatInt mIntStat;
	private NoStatBool mBoolStat;
	private StatType mType;
	
	private string mCloudKey;
	
	void Awake () 
	{
		mType = StatType.kNone;
		mCloudKey = string.Empty;
		
		mStringStat = GetComponent<NoStatString>();
		mFloatStat = GetComponent<NoStatFloat>();	
		mIntStat = GetComponent<NoStatInt>();	
		mBoolStat = GetComponent<NoStatBool>();
	}
	
	// Use this for initialization
	void Start()
	{
		GetCloudStat();
	}
	
	void GetCloudStat()
	{
	}
	
	void OnCloudChanged(System.Collections.ArrayList inChangedKeys)
	{
		string theKey = string.Empty;
		for (int i = 0; i < inChangedKeys.Count; i++)
		{
			// The as cast yields null for entries that are not strings, and a null entry never
			// matches the key.
			theKey = (inChangedKeys[i]) as string;
			if (theKey == mCloudKey)
			{
				GetCloudStat();	
			}
		}
	}
	
	void OnDestroy()
	{
	}
	
	void OnStringStatSave(string inString)
	{
	}
	
	void OnFloatStatSave(float inFloat)
	{
	}
	
	void OnIntStatSave(int inInt)
	{
	}
	
	void OnBoolStatSave(bool inBool)
	{
	}
}
