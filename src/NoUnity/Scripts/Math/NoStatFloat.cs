/*
 * Float version of the stored stat. Awake loads mFloat from PlayerPrefs or NoEncryption, with
 * mInitialFloat as the default, and Start notifies listeners. Save writes the value, raises
 * HandleSaveStat and flushes PlayerPrefs; it runs on destroy, quit, pause, or SetStat with
 * inIsSave. The value property has no setter, so changes go through SetStat.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Math/NoStatFloat")] 

public class NoStatFloat : MonoBehaviour
{
	public string mKey = "NoStatFloat";
	public bool mIsEncrypted = false;
	public float mInitialFloat = 0f;
	
	private float mFloat = 0f;
	
	public delegate void OnStatChanged( float inFloat );
	public event OnStatChanged HandleStatChanged;
	public event OnStatChanged HandleSaveStat;
	
	public float value
	{
		get
		{
			return mFloat;
		}
	}
	
	void Awake()
	{
		if ( mIsEncrypted )
		{
			mFloat = NoEncryption.GetFloat( mKey, mInitialFloat );
		}
		else
		{
			mFloat = PlayerPrefs.GetFloat( mKey, mInitialFloat );
		}
	}
	
	void Start()
	{
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mFloat );
		}
	}
	
	void OnDestroy()
	{
		Save();
	}
	
	void OnApplicationQuit()
	{
		Save();
	}
	
	void OnApplicationPause( bool inIsPaused )
	{
		// Resuming does nothing; only pausing saves.
		if ( inIsPaused == false )
		{
			return;
		}
		
		Save();
	}
	
	public void Init()
	{
		// Reloads from storage and drops any unsaved value without notifying listeners.
		Awake();
	}
	
	public void Reset()
	{
		// Resets in memory only; it persists at the next Save.
		SetStat( mInitialFloat );
	}

	private void Save()
	{
		if ( mIsEncrypted )
		{
			NoEncryption.SetFloat( mKey, mFloat );
		}
		else
		{
			PlayerPrefs.SetFloat( mKey, mFloat );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mFloat );
		}
		
		PlayerPrefs.Save();
	}

	public void SetStat( float inFloat )
	{				
		mFloat = inFloat;
		
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mFloat );
		}
	}
	
	public void SetStat( float inFloat, bool inIsSave )
	{
		SetStat( inFloat );
		
		if ( inIsSave )
		{
			Save();
		}
	}
}
