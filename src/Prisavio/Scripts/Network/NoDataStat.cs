/*
 * Links one NoLoadData download to one stat. Awake subscribes to the first NoLoadData whose mName
 * equals mNoLoadDataName. When XML arrives, the text under mTag is parsed into the linked stat and
 * saved, or used as an initial override for int stats. The handler is removed on destroy.
 */
using UnityEngine;
using System.Xml;

[AddComponentMenu("Prisavio/Network/NoDataStat")]

public class NoDataStat : MonoBehaviour
{
	public bool mIsInitialOverride = false;
	public string mTag;
	public string mNoLoadDataName = "";
	public NoStatBool mBoolStat;
	public NoStatInt mIntStat;
	public NoStatFloat mFloatStat;
	public NoStatString mStringStat;
	
	private NoLoadData mLoader;
	
	void Awake()
	{
		// Subscribing in Awake comes before any loader's Start begins its download. If no name
		// matches, mLoader stays null and nothing ever fires.
		NoLoadData[] loaders = FindObjectsOfType( typeof( NoLoadData ) ) as NoLoadData[];

		
		for ( int i = 0; i < loaders.Length; i++ )
		{
			if ( loaders[ i ].mName == mNoLoadDataName )
			{
				loaders[ i ].HandleDataLoaded += OnDataLoaded;
				mLoader = loaders[ i ];
				return;
			}
		}
		
	}
	
	void OnDestroy()
	{
		if ( mLoader != null )
		{
			mLoader.HandleDataLoaded -= OnDataLoaded;
		}
	}
	
	void OnDataLoaded( XmlDocument inXML )
	{
		// Only the first assigned stat is used, checked in the order int, float, string, bool. A
		// missing tag leaves the stat untouched.
		if ( mIntStat != null )
		{
			if ( NoXML.IsTagInXML( mTag, inXML ) )
			{
				if ( mIsInitialOverride )
				{
					mIntStat.OverrideInitial( int.Parse( NoXML.GetXmlNodeString( mTag, inXML ) ) );
				}
				else
				{
					mIntStat.SetStat( int.Parse( NoXML.GetXmlNodeString( mTag, inXML ) ), true );
				}
			}
		}
		else if ( mFloatStat != null )
		{
			if ( NoXML.IsTagInXML( mTag, inXML ) )
			{
				// The invariant culture makes "1.5" parse the same whatever the device locale.
				mFloatStat.SetStat( float.Parse( NoXML.GetXmlNodeString( mTag, inXML ), System.Globalization.CultureInfo.InvariantCulture ), true );
			}
		}
		else if ( mStringStat != null )
		{
			if ( NoXML.IsTagInXML( mTag, inXML ) )
			{
				mStringStat.SetStat( NoXML.GetXmlNodeString( mTag, inXML ), true );
			}
		}
		else if ( mBoolStat != null )
		{
			if ( NoXML.IsTagInXML( mTag, inXML ) )
			{
				mBoolStat.SetStat( bool.Parse( NoXML.GetXmlNodeString( mTag, inXML ) ), true );
			}
		}
	}
}
