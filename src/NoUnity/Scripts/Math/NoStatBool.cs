/*
 * Keeps one boolean stat on a component, stored as 0 or 1 under mKey in PlayerPrefs or through
 * NoEncryption. Awake loads it, and Start reports it to HandleStatChanged listeners. The value is
 * written back and PlayerPrefs.Save is called when the object is destroyed, the app quits or
 * pauses, or SetStat is called with inIsSave. Find looks a stat up by key across all loaded
 * instances.
 */
using UnityEngine;

[AddComponentMenu("Prisavio/Math/NoStatBool")] 

public class NoStatBool : MonoBehaviour
{
	public string mKey = "NoStatBool";	
	public bool mIsEncrypted = false;
	public bool mInitialBool = false;
	
	private bool mBool = false;
	
	public delegate void OnStatChanged( bool inBool );
	public event OnStatChanged HandleStatChanged;
	public event OnStatChanged HandleSaveStat;
	
	public static NoStatBool Find( string inKey )
	{
		// Returns the first instance whose key matches, in whatever order FindObjectsOfType gives,
		// or null if none matches.
		NoStatBool[] stats = FindObjectsOfType( typeof( NoStatBool ) ) as NoStatBool[];
		
		for ( int i = 0; i < stats.Length; i++ )
		{
			if ( stats[ i ].mKey == inKey )
			{
				return stats[ i ];
			}
		}
		
		return null;
	}
	
	public bool value
	{
		get
		{
			return mBool;
		}
		set
		{
			SetStat( value );
		}
	}
	
	void Awake()
	{
		// PlayerPrefs has no bool type, so any stored value other than 1 reads back as false (e.g.
		// 2 gives false).
		int dInitial = mInitialBool ? 1 : 0;
		
		if ( mIsEncrypted )
		{
			mBool = NoEncryption.GetInt( mKey, dInitial ) == 1;
		}
		else
		{
			mBool = PlayerPrefs.GetInt( mKey, dInitial ) == 1;
		}
	}
	
	void Start()
	{
		// Start runs after every Awake, so a listener that subscribed in its own Awake gets the
		// loaded value once.
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mBool );
		}
	}
	
	void OnDestroy()
	{
		int dBool = mBool ? 1 : 0;
		
		if ( mIsEncrypted )
		{
			NoEncryption.SetInt( mKey, dBool );
		}
		else
		{
			PlayerPrefs.SetInt( mKey, dBool );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mBool );
		}
		
		PlayerPrefs.Save();
	}
	
	void OnApplicationQuit()
	{
		int dBool = mBool ? 1 : 0;
		
		if ( mIsEncrypted )
		{
			NoEncryption.SetInt( mKey, dBool );
		}
		else
		{
			PlayerPrefs.SetInt( mKey, dBool );
		}
				
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mBool );
		}
		
		PlayerPrefs.Save();
	}
	
	void OnApplicationPause( bool inIsPaused )
	{
		// Only the pause transition saves; resuming returns without writing.
		if ( inIsPaused == false )
		{
			return;
		}
		
		int dBool = mBool ? 1 : 0;
		
		if ( mIsEncrypted )
		{
			NoEncryption.SetInt( mKey, dBool );
		}
		else
		{
			PlayerPrefs.SetInt( mKey, dBool );
		}
		
		if ( HandleSaveStat != null )
		{
			HandleSaveStat( mBool );
		}
		
		PlayerPrefs.Save();
	}
	
	public void Init()
	{
		// Re-reads the stored value, dropping unsaved changes, and does not raise
		// HandleStatChanged.
		Awake();
	}
	
	public void Reset()
	{
		// Notifies listeners but does not persist; the default is written at the next save point.
		SetStat( mInitialBool );
	}
	
	public void SetStat( bool inBool )
	{	
		mBool = inBool;
		
		if ( HandleStatChanged != null )
		{
			HandleStatChanged( mBool );
		}
	}
	
	public void SetStat( bool inBool, bool inIsSave )
	{
		SetStat( inBool );
		
		if ( inIsSave )
		{
			// Here HandleSaveStat fires before the key is written, the reverse of the lifecycle
			// saves.
			if ( HandleSaveStat != null )
			{
				HandleSaveStat( mBool );
			}
			
			if ( mIsEncrypted )
			{
				NoEncryption.SetInt( mKey, mBool ? 1 : 0 );
			}
			else
			{
				PlayerPrefs.SetInt( mKey, mBool ? 1 : 0 );
			}
			
			PlayerPrefs.Save();
		}
	}
}
