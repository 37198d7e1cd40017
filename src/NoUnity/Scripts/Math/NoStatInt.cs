/*
 * Integer version of the stored stat, with two extras. A constant mode pins the value to
 * mInitialInt and makes SetStat ignore writes. OverrideInitial lets a loader such as NoDataStat
 * replace the default, but only on a run where nothing was stored yet. Awake records that
 * first-run state before loading the value. Saves happen on destroy, quit, pause, and SetStat with
 * inIsSave.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Math/NoStatInt")] 

public class NoStatInt : MonoBehaviour
{
	public delegate void OnStatChanged( int inInt );
	
	public bool mIsDebugLog = false;
	public bool mIsEncrypted = false;
	public bool mIsConstant = false;
	public string mKey = "NoStatInt";
	public int mInitialInt = 0;
	
	private bool mIsInitial;
	private int mInt = 0;
	
	public event OnStatChanged HandleStatChanged;
	public event OnStatChanged HandleSaveStat;
	
	public static NoStatInt Find( string inKey )
	{
		NoStatInt[] stats = FindObjectsOfType( typeof( NoStatInt ) ) as NoStatInt[];
		
		for ( int i = 0; i < stats.Length; i++ )
		{
			if ( inKey == stats[ i ].mKey )
			{
				return stats[ i ];
			}
		}
		
		return null;
	}
	
	public int value
	{
		get
		{
			return mInt;
		}
	}
	
	void Awake()
	{
		// Checks PlayerPrefs directly in both storage modes; true when PlayerPrefs has no entry
		// for mKey.
		mIsInitial = !PlayerPrefs.HasKey( mKey );
		
		if ( mIsConstant )
		{
			mInt = mInitialInt;
		}
		else if ( mIsEncrypted )
		{
			mInt = NoEncryption.GetInt( mKey, mInitialInt );
		}
		else
		{			
			mInt = PlayerPrefs.GetInt( mKey, mInitialInt );
		}
		
		if ( mIsDebugLog )
		{
			Debug.Log( mInt );
		}
	}
	
	void Start()
	{
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mInt );
		}
		
		if ( mIsDebugLog )
		{
			Debug.Log( "NoStatInt:" + mKey + ": " + mInt );
		}
	}
	
	public void OverrideInitial( int inInitial )
	{
		// Applies only if the key was absent at Awake and the value is still the default. Example:
		// mInitialInt 0, first run, OverrideInitial(50) sets 50 without saving. The flag is
		// cleared even when nothing is applied, so a later call has no effect.
		if ( mIsInitial && mInt == mInitialInt )
		{
			SetStat( inInitial, false );
		}
		
		mIsInitial = false;
	}
	
	void OnDestroy()
	{
		if ( mIsEncrypted )
		{
			// Writes even for constant stats, so the stored entry becomes mInitialInt.
			NoEncryption.SetInt( mKey, mInt );
		}
		else
		{
			PlayerPrefs.SetInt( mKey, mInt );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mInt );
		}

		PlayerPrefs.Save();
	}
	
	void OnApplicationQuit()
	{
		if ( mIsEncrypted )
		{
			NoEncryption.SetInt( mKey, mInt );
		}
		else
		{
			PlayerPrefs.SetInt( mKey, mInt );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mInt );
		}

		PlayerPrefs.Save();
	}
	
	void OnApplicationPause( bool inIsPaused )
	{
		if ( inIsPaused == false )
		{
			return;
		}
		
		if ( mIsEncrypted )
		{
			NoEncryption.SetInt( mKey, mInt );
		}
		else
		{
			PlayerPrefs.SetInt( mKey, mInt );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mInt );
		}

		PlayerPrefs.Save();
	}
	
	public void Init()
	{
		// Also recomputes mIsInitial, so OverrideInitial can apply again if the key is still
		// absent.
		Awake();
	}
	
	public void Reset()
	{
		SetStat( mInitialInt );
	}
	
	public void SetStat( int inInt )
	{
		// Constant stats ignore all writes, including Reset and OverrideInitial.
		if ( mIsConstant )
		{
			return;
		}
		
		if ( mIsDebugLog )
		{
			Debug.Log( "NoStatInt:SetStat:" + mKey + ":" + inInt );
		}
		mInt = inInt;
		
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mInt );
		}
	}
	
	public void SetStat( int inInt, bool inIsSave )
	{
		// Repeats the constant check so the save branch is also skipped.
		if ( mIsConstant )
		{
			return;
		}
		
		SetStat( inInt );
		
		if ( inIsSave )
		{
			if ( mIsEncrypted )
			{
				NoEncryption.SetInt( mKey, mInt );
			}
			else
			{
				PlayerPrefs.SetInt( mKey, mInt );
			}
			
			if ( HandleSaveStat != null )
			{
				HandleSaveStat( mInt );
			}
			
			PlayerPrefs.Save();
		}
	}
}
