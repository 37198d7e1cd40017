// Stand-in for Unity's networking types (Network, WWW), written for this project: real TCP and HTTP on this machine.
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -2, ConnectionFailed = 15, AlreadyConnectedToServer = 16 }

	public struct NetworkPlayer
	{
		public string ipAddress;
		public int port;
	}

	/// <summary>
	/// Empty here, unlike Unity's HostData, which carries a host's name, address and player counts.
	/// </summary>
	public sealed class HostData {}

	// Server and client over TCP; messages go to every live component that declares them, on the next frames.
	public static class Network
	{
		static TcpListener sListener;
		static List<TcpClient> sPlayers = new List<TcpClient>();
		static TcpClient sClient;
		static bool sIsClientAnnounced;


		/// <summary>
		/// Always false here, whereas Unity checks whether the machine has a public address.
		/// </summary>
		public static bool HavePublicAddress() { return false; }

		/// <summary>
		/// Unlike Unity, this listens only on loopback and ignores useNat. It passes connections as
		/// the listen backlog rather than as a cap on players.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, listenPort);
			try { listener.Start(connections); }
			catch (SocketException e)
			{
				Debug.LogError("Network: " + e.Message);
				return NetworkConnectionError.CreateSocketOrThreadFailure;
			}
			sListener = listener;
			Engine.sNetworkPoll = Poll;
			Engine.SendToAll("OnServerInitialized", null);
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(string ip, int remotePort)
		{
			if (sClient != null) return NetworkConnectionError.AlreadyConnectedToServer;
			TcpClient client = new TcpClient();
			try { client.Connect(ip, remotePort); }
			catch (SocketException)
			{
				client.Dispose();
				return NetworkConnectionError.ConnectionFailed;
			}
			sClient = client;
			sIsClientAnnounced = false;
			Engine.sNetworkPoll = Poll;
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// Sends no OnDisconnectedFromServer message, which Unity sends on disconnecting.
		/// </summary>
		public static void Disconnect()
		{
			if (sListener != null) sListener.Stop();
			foreach (TcpClient c in sPlayers) c.Dispose();
			if (sClient != null) sClient.Dispose();
			sListener = null;
			sClient = null;
			sPlayers.Clear();
		}

		static void Poll()
		{
			while (sListener != null && sListener.Pending())
			{
				TcpClient player = sListener.AcceptTcpClient();
				sPlayers.Add(player);
				IPEndPoint end = (IPEndPoint)player.Client.RemoteEndPoint;
				Engine.SendToAll("OnPlayerConnected", new NetworkPlayer { ipAddress = end.Address.ToString(), port = end.Port });
			}
			if (sClient != null && !sIsClientAnnounced)
			{
				sIsClientAnnounced = true;
				Engine.SendToAll("OnConnectedToServer", null);
			}
		}
	}

	// An HTTP GET; a coroutine that yields it resumes when the answer or the error has arrived.
	public sealed class WWW : CustomYieldInstruction, System.IDisposable
	{
		static readonly HttpClient sHttp = new HttpClient();
		readonly Task<HttpResponseMessage> mRequest;
		string mText;
		string mError;
		bool mIsRead;

		public WWW(string url)
		{
			this.url = url;
			mRequest = sHttp.GetAsync(url);
		}

		public string url { get; private set; }
		public bool isDone { get { return mRequest.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string text { get { Read(); return mText; } }
		public string error { get { Read(); return mError; } }

		public void Dispose() { if (mRequest.IsCompletedSuccessfully) mRequest.Result.Dispose(); }

		void Read()
		{
			if (mIsRead || !isDone) return;
			mIsRead = true;
			if (mRequest.IsFaulted) { mError = mRequest.Exception.GetBaseException().Message; mText = ""; return; }
			HttpResponseMessage response = mRequest.Result;
			mText = response.Content.ReadAsStringAsync().Result;
			if (!response.IsSuccessStatusCode) mError = (int)response.StatusCode + " " + response.ReasonPhrase;
		}
	}
}
