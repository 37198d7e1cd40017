using UnityEngine;
using System.IO;

public class NoFile
{
	// inDir is relative to the project's data folder (Assets in the editor); inIsOverwrite false keeps an existing file
	public static void SaveTextFile(string inDir, string inName, string inText, bool inIsOverwrite)
	{
		string dir = Path.Combine(Application.dataPath, inDir);
		string path = Path.Combine(dir, inName);

		if (!inIsOverwrite && File.Exists(path))
		{
			return;
		}

		Directory.CreateDirectory(dir);
		File.WriteAllText(path, inText);
	}
}
