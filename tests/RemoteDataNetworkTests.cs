/*
 * Runs NoLoadData against a local HttpListener and NoNetwork over loopback. Serve answers every
 * request with one status and body on a background task until it is stopped. Fetch builds a loader
 * linked through NoDataStat to an int and a float stat, captures console output, and steps the
 * engine until the int leaves its initial 5 or a "NoLoadData:" line is logged. The tests then read
 * the stats, PlayerPrefs and the captured log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// S5 (remote data) against an HTTP listener on this machine, S6 (networking) over loopback.
public class RemoteDataNetworkTests
{
	/// <summary>
	/// Fetch deletes this key so that each load counts as the first.
	/// </summary>
	const string kRunOnceKey = "NoLoadData:IsDataLoadedOnlyOnce:HasRun";

	static HttpListener Serve(int status, string body, out string url)
	{
		// Port 0 asks the OS for a free port; the probe is stopped so that HttpListener can bind
		// to it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add(url);
		http.Start();
		Task.Run(() =>
		{
			try
			{
				while (true)
				{
					// GetContext blocks until a request arrives; after http.Stop it throws, which
					// ends the loop and the task.
					HttpListenerContext c = http.GetContext();
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					c.Response.StatusCode = status;
					c.Response.OutputStream.Write(bytes, 0, bytes.Length);
					c.Response.Close();
				}
			}
			catch (Exception) { }
		});
		return http;
	}

	static void StepUntil(Func<bool> done)
	{
		// Up to 300 steps with 10 ms sleeps give the background request several seconds of wall
		// time, stopping early once done is true.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Engine.Step(1f / 60f);
			Thread.Sleep(10);
		}
	}

	// Fetches remote.xml from a local server into a linked NoStatInt; returns the stat and the log.
	static NoStatInt Fetch(int status, string body, out string log)
	{
		Engine.Reset();
		PlayerPrefs.DeleteKey(kRunOnceKey);
		PlayerPrefs.DeleteKey("RemoteCoins");
		// The private static sIsFirstStart keeps its value between tests, so it is set back to
		// true for each fetch.
		typeof(NoLoadData).GetField("sIsFirstStart", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		string url;
		HttpListener http = Serve(status, body, out url);
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// The loader's warnings go to the console; the original writer is restored in finally.
		Console.SetOut(output);
		try
		{
			NoStatInt stat = null;
			Engine.Build(() =>
			{
				GameObject go = new GameObject("Remote");
				NoLoadData loader = go.AddComponent<NoLoadData>();
				loader.mURL = url;
				loader.mXML = "remote.xml";
				loader.mName = "remote";
				stat = go.AddComponent<NoStatInt>();
				stat.mKey = "RemoteCoins";
				// 5 marks an unchanged stat, both in the stop condition and in the asserts.
				stat.mInitialInt = 5;
				NoDataStat link = go.AddComponent<NoDataStat>();
				link.mTag = "coins";
				link.mNoLoadDataName = "remote";
				link.mIntStat = stat;
				// A second object reads "speed" into a float stat, which is checked through
				// PlayerPrefs.
				GameObject speed = new GameObject("RemoteSpeed");
				NoDataStat speedLink = speed.AddComponent<NoDataStat>();
				speedLink.mTag = "speed";
				speedLink.mNoLoadDataName = "remote";
				speedLink.mFloatStat = speed.AddComponent<NoStatFloat>();
				speedLink.mFloatStat.mKey = "RemoteSpeed";
				return go;
			});
			StepUntil(() => stat.value != 5 || output.ToString().Contains("NoLoadData:"));
			log = output.ToString();
			return stat;
		}
		finally
		{
			Console.SetOut(console);
			// Stopping the listener ends Serve's task.
			http.Stop();
		}
	}

	[Fact]
	public void LoadedXmlSetsTheLinkedStatOnce()
	{
		string log;
		// The XML's numbers read the same on a device whose locale writes a decimal comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		NoStatInt stat;
		try { stat = Fetch(200, "<data><coins>42</coins><speed>1.5</speed></data>", out log); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.Equal(42, stat.value);
		Assert.Equal(42, PlayerPrefs.GetInt("RemoteCoins"));
		Assert.Equal(1.5f, PlayerPrefs.GetFloat("RemoteSpeed"));
		// The run-once key is written only on success.
		Assert.Equal(1, PlayerPrefs.GetInt(kRunOnceKey));
	}

	/// <summary>
	/// A 404 answer and a 200 answer without XML each log their own warning, matched by the text as
	/// the loader writes it.
	/// </summary>
	[Theory]
	[InlineData(404, "<data><coins>42</coins></data>", "url request")]
	[InlineData(200, "coins: 42", "propper xml")]
	public void BadAnswerLogsAndChangesNothing(int status, string body, string warning)
	{
		string log;
		NoStatInt stat = Fetch(status, body, out log);
		Assert.Contains(warning, log);
		Assert.Equal(5, stat.value);
		// A failure leaves the run-once key unset.
		Assert.False(PlayerPrefs.HasKey(kRunOnceKey));
	}

	[Fact]
	public void ServerStartsThenClientConnectsOverLoopback()
	{
		Engine.Reset();
		List<string> events = new List<string>();
		NoNetwork network = null;
		Engine.Build(() =>
		{
			GameObject go = new GameObject("Network");
			network = go.AddComponent<NoNetwork>();
			go.AddComponent<NoNetworkServer>();
			go.AddComponent<NoNetworkClient>().mAddress = "127.0.0.1";
			return go;
		});
		network.HandleServerStarted += () => events.Add("server");
		network.HandleClientConnected += () => events.Add("client");
		try
		{
			// The client is given the same first argument as the server.
			network.FireStartServer("redline", "race", 4, 25000);
			network.FireStartClient("redline");
			StepUntil(() => events.Contains("client"));
			// A second start while the server runs adds no second "server" event.
			network.FireStartServer("redline", "race", 4, 25000);
			Assert.Equal(new[] { "server", "client" }, events);
		}
		finally
		{
			// Disconnecting in finally frees the port even when an assert fails.
			Network.Disconnect();
		}
	}
}
