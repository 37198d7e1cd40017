/*
 * Downloads an XML file from mURL + mXML and hands the parsed document to HandleDataLoaded
 * subscribers. sIsFirstStart and sData are static, so only the first instance that starts with
 * mIsDataLoadedOnFisrtStart fetches in a session, and all instances share the raw text. With
 * mIsDataLoadedOnlyOnce, a PlayerPrefs flag skips fetching in later sessions once a document has
 * been delivered.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

[AddComponentMenu("Prisavio/Network/NoLoadData")]

public class NoLoadData : MonoBehaviour
{
	public delegate void OnDataLoaded( XmlDocument inXML );
	public event OnDataLoaded HandleDataLoaded;	
	
	const string kURL = "http://games.studio.example/";
	const string kRunOnlyOnceKey = "NoLoadData:IsDataLoadedOnlyOnce:HasRun";
	
	public bool mIsDebug = false;
	public bool mIsDataLoadedOnFisrtStart = true;
	public bool mIsDataLoadedOnlyOnce = true;

	static bool sIsFirstStart = true;
	
	public string mURL = kURL;
	public string mXML = ".xml";
	public string mName = "";
	
	static string sData = "";
	
	public string data
	{
		get
		{
			return sData;
		}
	}
	
	void Start()
	{
		if ( mIsDataLoadedOnlyOnce )
		{
			// The flag key is shared rather than per mName, so one delivery stops every loader
			// that has mIsDataLoadedOnlyOnce set.
			if ( PlayerPrefs.GetInt( kRunOnlyOnceKey, 0 ) == 1 )
			{
				return;
			}
		}
		
		if ( Application.internetReachability == NetworkReachability.NotReachable )
		{
			return;
		}
		
		if ( sIsFirstStart && mIsDataLoadedOnFisrtStart )
		{
			sIsFirstStart = false;
			StartCoroutine( GetData( mURL + mXML ) );
		}
	}
	
	IEnumerator GetData( string inURL ) 
	{	
		WWW request = new WWW( inURL );
		yield return request; 

		if ( request.error != null )
		{
			Debug.LogWarning( "NoLoadData: Something went wrong with the url request" );
		}
		else
		{
			sData = request.text;
			
			if ( mIsDebug )
			{
				Debug.Log( inURL );
				Debug.Log( request.text );
			}
			
			XmlDocument xml = NoXML.GetXml( sData );
			
			// The once-only flag is set only when parsing succeeds and someone is subscribed;
			// otherwise the fetch repeats next session. Subscribers get a fresh parse of sData.
			if ( xml != null && HandleDataLoaded != null )
			{
				HandleDataLoaded( NoXML.GetXml( sData ) );
				
				if ( mIsDataLoadedOnlyOnce )
				{
					PlayerPrefs.SetInt( kRunOnlyOnceKey, 1 ) ;
				}
			}
		
			if ( xml == null )
			{
				Debug.LogWarning( "NoLoadData: failed to load a propper xml" );
			}
		}
		// Runs on both the error and success paths.
		request.Dispose();
	}
	
	public string GetRawData()
	{
		return sData;
	}
}
