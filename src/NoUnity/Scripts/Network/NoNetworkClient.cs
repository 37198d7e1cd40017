/*
 * Subscribes to the NoNetwork on the same GameObject. When a client start is requested, it
 * connects to mAddress through Unity's legacy Network API, logs the result, and reports a
 * successful connection back through NoNetwork.
 */
using UnityEngine;

public class NoNetworkClient : MonoBehaviour
{
	public string mAddress = "192.168.10.4";
	HostData[] mHostDatas;
	
	void Awake()
	{
		NoNetwork network = GetComponent< NoNetwork >();
		network.HandleStartClient += OnStartClient;
	}
	
	void OnConnectedToServer() 
	{
        Debug.Log( "NoNetworkClient: Connected To Server" );    
		GetComponent< NoNetwork >().FireClientConnected();
	}

	void OnStartClient( string inGameType )
	{
		NetworkConnectionError err = Network.Connect( mAddress, 25000 );
		Debug.Log( err );

	}
}
