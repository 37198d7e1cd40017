/*
 * Singleton event hub that lets network components signal each other without direct references.
 * Callers use the Fire methods, which pass their arguments to whatever handlers are subscribed and
 * do nothing if none are. The first instance survives scene loads, and any later copy destroys its
 * own GameObject in Awake.
 */
using UnityEngine;

public class NoNetwork : MonoBehaviour
{
	public delegate void OnAction();
	public delegate void OnStartServer( string inGameType, 
										string inGameName, 
										int inConnections, 
										int inPortNumber );
	
	public delegate void OnString( string inString );
	
	public static NoNetwork sInstance;
	public event OnAction HandleServerStarted;
	public event OnAction HandleClientConnected;
	
	public event OnStartServer HandleStartServer;
	public event OnString HandleStartClient;
	
	void Awake()
	{
		// A duplicate is removed immediately, so sInstance keeps pointing at the first instance.
		if ( sInstance != null )
		{
			DestroyImmediate( gameObject );
			return;
		}
		
		sInstance = this;
		
		DontDestroyOnLoad( gameObject );
	}

	public void FireClientConnected()
	{
		if ( HandleClientConnected != null )
		{
			HandleClientConnected();
		}
	}

	public void FireServerStarted()
	{
		if ( HandleServerStarted != null )
		{
			HandleServerStarted();
		}
	}

	public void FireStartClient( string inGameType )
	{
		if ( HandleStartClient != null )
		{
			HandleStartClient( inGameType );
		}	
	}	
	
	public void FireStartServer( string inGameType, string inGameName, 
	                            int inPlayerCount, int inPortNumber )
	{

		if ( HandleStartServer != null )
		{
			HandleStartServer( inGameType, inGameName, inPlayerCount, inPortNumber );
		}	
	}
}
