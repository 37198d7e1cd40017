/*
 * Holds one string stat that is loaded from PlayerPrefs, or through NoEncryption when mIsEncrypted
 * is set, under mKey with mInitialString as the fallback. SetStat changes the value and raises
 * HandleStatChanged. The value is written back, HandleSaveStat raised and PlayerPrefs.Save called
 * on destroy, on quit, when the app pauses, and on a SetStat call that asks to save.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Math/NoStatString")] 

public class NoStatString : MonoBehaviour
{
	public bool mIsEncrypted = false;
	public string mKey = "NoStatString";
	public string mInitialString = "";
	
	private string mString = "";
	
	public delegate void OnStatChanged( string inString );
	public event OnStatChanged HandleStatChanged;
	public event OnStatChanged HandleSaveStat;
	
	/// <summary>
	/// Loads in Awake so the value is in place before any Start runs.
	/// </summary>
	void Awake()
	{
		if ( mIsEncrypted )
		{
			mString = NoEncryption.GetString( mKey, mInitialString );
		}
		else
		{
			mString = PlayerPrefs.GetString( mKey, mInitialString );
		}
	}
	
	/// <summary>
	/// The first change event is raised in Start rather than Awake, so listeners that subscribe in
	/// their own Awake still receive the loaded value.
	/// </summary>
	void Start()
	{
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mString );
		}
	}
	
	void OnDestroy()
	{
		if ( mIsEncrypted )
		{
			NoEncryption.SetString( mKey, mString );
		}
		else
		{
			PlayerPrefs.SetString( mKey, mString );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mString );
		}
		
		PlayerPrefs.Save();
	}
	
	void OnApplicationQuit()
	{
		if ( mIsEncrypted )
		{
			NoEncryption.SetString( mKey, mString );
		}
		else
		{
			PlayerPrefs.SetString( mKey, mString );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mString );
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Only the call made when pausing saves; the resuming call (false) returns without writing.
	/// </summary>
	void OnApplicationPause( bool inIsPaused )
	{
		if ( inIsPaused == false )
		{
			return;
		}
		
		if ( mIsEncrypted )
		{
			NoEncryption.SetString( mKey, mString );
		}
		else
		{
			PlayerPrefs.SetString( mKey, mString );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mString );
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Re-runs the load, replacing any unsaved value with the stored one, and raises no change
	/// event.
	/// </summary>
	public void Init()
	{
		Awake();
	}
	
	/// <summary>
	/// Restores mInitialString in memory and notifies listeners, but writes nothing until the next
	/// save.
	/// </summary>
	public void Reset()
	{
		SetStat( mInitialString );
	}
	
	public void SetStat( string inString )
	{		
		mString = inString;
		
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mString );
		}
	}
	
	/// <summary>
	/// When saving, HandleSaveStat fires before the value is written, whereas the lifecycle saves
	/// write first and raise it afterwards.
	/// </summary>
	public void SetStat( string inString, bool inIsSave )
	{
		SetStat( inString );
		
		if ( inIsSave )
		{
			if ( HandleSaveStat != null )
			{
				HandleSaveStat( mString );
			}
			
			if ( mIsEncrypted )
			{
				NoEncryption.SetString( mKey, mString );
			}
			else
			{
				PlayerPrefs.SetString( mKey, mString );
			}
			
			PlayerPrefs.Save();
		}
	}
}
