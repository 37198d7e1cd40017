using UnityEngine;

public class NoNetworkClient : MonoBehaviour
{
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
		NetworkConnectionError err = Network.Connect( "192.168.10.4", 25000 );
		Debug.Log( err );

	}
}
