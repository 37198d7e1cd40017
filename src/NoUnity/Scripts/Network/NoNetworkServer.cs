/*
 * Starts a legacy Unity network server when the sibling NoNetwork raises HandleStartServer, and
 * reports success back through FireServerStarted. mIsServerInitialized is set by the
 * OnServerInitialized callback; after that, further start requests return early.
 */
using UnityEngine;

public class NoNetworkServer : MonoBehaviour
{   
	bool mIsServerInitialized = false;
	
	void Awake()
	{
		NoNetwork network = GetComponent< NoNetwork >();
		
		network.HandleStartServer += OnStartServer;
	}
		
	void OnPlayerConnected( NetworkPlayer inPlayer )
	{
		Debug.Log( "NoNetworkServer: Player Connected" );
	}
	
	void OnStartServer( string inGameType, string inGameName, 
	                   int inConnections, int inPortNumber )
	{
		if ( mIsServerInitialized )
		{
			return;
		}
		
		// Uses NAT when the machine has no public address; on any error nothing is reported.
		if ( Network.InitializeServer( 	inConnections, inPortNumber, 
									!Network.HavePublicAddress() ) == NetworkConnectionError.NoError )
		{
			GetComponent< NoNetwork >().FireServerStarted();
		}
	}
	
    void OnServerInitialized() 
	{
        Debug.Log( "NoNetworkServer: Server Initialized" );    
		mIsServerInitialized = true;
    }
}
