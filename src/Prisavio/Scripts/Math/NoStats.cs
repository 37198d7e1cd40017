/*
 * Persistent singleton that instantiates every GameObject in Resources/mDirectory as a child and
 * sorts their stat components into one list per type. Other code then finds stats by key through
 * sInstance. Each stat's Awake runs during Instantiate, so values are already loaded when added.
 * Because the stats are parented under a DontDestroyOnLoad object, they survive scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoStats : MonoBehaviour
{
	public static NoStats sInstance;
	
	public string mDirectory = "Stats";

	List< NoStatBool > mBoolStats;
	List< NoStatFloat > mFloatStats;
	List< NoStatInt > mIntStats;
	List< NoStatString > mStringStats;

	void Awake()
	{
		// A later copy removes itself. The return is needed because DestroyImmediate does not end
		// this method.
		if ( sInstance != null )
		{
			DestroyImmediate( gameObject );
			return;
		}
		
		sInstance = this;
		
		DontDestroyOnLoad( gameObject );
			
		mBoolStats 		= new List< NoStatBool >();
		mFloatStats 	= new List< NoStatFloat >();
		mIntStats 		= new List< NoStatInt >();
		mStringStats 	= new List< NoStatString >();
		
		GameObject obj;
		
		// LoadAll returns every asset type in the folder; anything that is not a GameObject is
		// skipped below.
		Object[] objs = Resources.LoadAll( mDirectory );
		
		for ( int i = 0; i < objs.Length; i++ )
		{
			if ( !( objs[ i ] is GameObject ) )
			{
				continue;
			}
			obj = Instantiate( objs[ i ] ) as GameObject;
			obj.transform.parent = transform;
			
			// A prefab that carries several stat types is added to each matching list.
			if ( obj.GetComponent< NoStatBool >() != null )
			{
				mBoolStats.Add( obj.GetComponent< NoStatBool >() );
			}
			
			if ( obj.GetComponent< NoStatFloat >() != null )
			{
				mFloatStats.Add( obj.GetComponent< NoStatFloat >() );
			}
			
			if ( obj.GetComponent< NoStatInt >() != null )
			{
				mIntStats.Add( obj.GetComponent< NoStatInt >() );
			}
			
			if ( obj.GetComponent< NoStatString >() != null )
			{
				mStringStats.Add( obj.GetComponent< NoStatString >() );
			}			
		}
	}
	
	public NoStatBool GetBoolStat( string inKey )
	{
		// Linear search where the first match wins, so a duplicate key in a later prefab is never
		// returned. A miss is logged and returns null.
		for ( int i = 0; i < mBoolStats.Count; i++ )
		{
			if ( mBoolStats[ i ].mKey == inKey )
			{
				return mBoolStats[ i ];
			}
		}

		Debug.Log( "NoStats: GetBoolStat: " + inKey + " Not Found" );
		return null;
	}
	
	public NoStatFloat GetFloatStat( string inKey )
	{
		for ( int i = 0; i < mFloatStats.Count; i++ )
		{
			if ( mFloatStats[ i ].mKey == inKey )
			{
				return mFloatStats[ i ];
			}
		}
		
		Debug.Log( "NoStats: GetFloatStat: " + inKey + " Not Found" );
		return null;

	}
	
	public NoStatInt GetIntStat( string inKey )
	{
		for ( int i = 0; i < mIntStats.Count; i++ )
		{
			if ( mIntStats[ i ].mKey == inKey )
			{
				return mIntStats[ i ];
			}
		}
		
		Debug.Log( "NoStats: GetIntStat: " + inKey + " Not Found" );
		return null;
	}
	
	public NoStatString GetStringStat( string inKey )
	{
		for ( int i = 0; i < mStringStats.Count; i++ )
		{
			if ( mStringStats[ i ].mKey == inKey )
			{
				return mStringStats[ i ];
			}
		}
		
		Debug.Log( "NoStats: GetStringStat: " + inKey + " Not Found" );
		return null;
	}
}
