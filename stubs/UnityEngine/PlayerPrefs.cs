// Stand-in for Unity's PlayerPrefs, written for this project: values in memory, saved to and loaded from a file the host names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> sValues = new Dictionary<string, string[]>();
		static string sFilePath;

		// Host-facing: the file that Save writes; what it holds now is read back.
		public static void UseFile(string path)
		{
			sFilePath = path;
			sValues = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
		}

		public static void Save()
		{
			// Until UseFile names a file, Save writes nothing and values live only in memory,
			// unlike Unity, which writes them to its own platform store.
			if (sFilePath != null) File.WriteAllText(sFilePath, JsonSerializer.Serialize(sValues));
		}

		public static bool HasKey(string key) { return sValues.ContainsKey(key); }
		public static void DeleteKey(string key) { sValues.Remove(key); }
		public static void DeleteAll() { sValues.Clear(); }

		public static void SetInt(string key, int value) { sValues[key] = new[] { "int", value.ToString(CultureInfo.InvariantCulture) }; }
		public static void SetFloat(string key, float value) { sValues[key] = new[] { "float", value.ToString("R", CultureInfo.InvariantCulture) }; }
		public static void SetString(string key, string value) { sValues[key] = new[] { "string", value }; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		public static int GetInt(string key, int defaultValue)
		{
			string[] v;
			return sValues.TryGetValue(key, out v) && v[0] == "int" ? int.Parse(v[1], CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string[] v;
			return sValues.TryGetValue(key, out v) && v[0] == "float" ? float.Parse(v[1], CultureInfo.InvariantCulture) : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string[] v;
			return sValues.TryGetValue(key, out v) && v[0] == "string" ? v[1] : defaultValue;
		}
	}
}
