// Stand-in for Unity's Application, Screen and Debug, written for this project.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static bool isEditor;
		public static bool isPlaying = true;
		public static bool genuine = true;
		public static bool genuineCheckAvailable = true;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static string dataPath = System.IO.Directory.GetCurrentDirectory();
		public static List<string> sOpenedUrls = new List<string>();

		public static string loadedLevelName { get { return Engine.sLoadedLevelName; } }

		public static void LoadLevel(string name) { Engine.LoadLevel(name); }

		public static void OpenURL(string url)
		{
			// Only records and prints the URL; Unity hands it to the system to open.
			sOpenedUrls.Add(url);
			System.Console.WriteLine("OpenURL: " + url);
		}

		public static void CaptureScreenshot(string fileName, int superSize)
		{
			// Writes a transparent PNG sized from the screen and superSize; Unity captures the
			// rendered frame.
			System.IO.File.WriteAllBytes(fileName, BlankPng.Bytes(Screen.width * System.Math.Max(superSize, 1), Screen.height * System.Math.Max(superSize, 1)));
		}

		public static void Quit()
		{
			// Runs OnApplicationQuit and saves prefs but keeps the process running, unlike Unity's
			// player, which exits.
			Engine.SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 320;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) {}
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
	}

	// A blank (transparent) PNG of the given size, written without an image library.
	static class BlankPng
	{
		public static byte[] Bytes(int width, int height)
		{
			System.IO.MemoryStream raw = new System.IO.MemoryStream();
			byte[] row = new byte[1 + width * 4];
			for (int y = 0; y < height; y++) raw.Write(row, 0, row.Length);
			System.IO.MemoryStream z = new System.IO.MemoryStream();
			using (System.IO.Compression.ZLibStream zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			System.IO.MemoryStream png = new System.IO.MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(new System.Span<byte>(header, 4, 4), height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(System.IO.MemoryStream png, string type, byte[] data)
		{
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			byte[] length = new byte[4];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(length, data.Length);
			png.Write(length, 0, 4);
			png.Write(typeBytes, 0, 4);
			png.Write(data, 0, data.Length);
			uint crc = 0xffffffff;
			foreach (byte b in Concat(typeBytes, data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] crcBytes = new byte[4];
			System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(crcBytes, ~crc);
			png.Write(crcBytes, 0, 4);
		}

		static IEnumerable<byte> Concat(byte[] a, byte[] b) { foreach (byte x in a) yield return x; foreach (byte x in b) yield return x; }
	}
}
