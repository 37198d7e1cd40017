// The host program: it plays Unity's part for Redline. It registers the levels and Resources that the
// scripts load, loads "Splash" and runs frames on typed commands.
using System;
using System.IO;
using UnityEngine;

public static partial class Host
{
	public const float kFrameTime = 1f / 60f;

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "PlayerPrefs.json");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Execute(line, Console.Out)) break;
		}
		Quit();
	}

	// Sets up the engine stand-in, registers every level and resource, loads "Splash".
	public static void Start(string prefsPath)
	{
		Engine.Reset();
		PlayerPrefs.UseFile(prefsPath);
		// Answers true only for the label being tapped, and records the hit so Tap can report it
		// when no touchable button exists.
		Engine.sGuiButtonTapped = label => label == sGuiTap && (sIsGuiHit = true);
		Levels.Register();
		Engine.LoadLevelNow("Splash");
	}

	public static void Quit()
	{
		Application.Quit();
	}

	static string sGuiTap;
	static bool sIsGuiHit;

	// Runs one typed command; false when the host should end.
	public static bool Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		// arg keeps inner spaces: "tap Play Now" gives "Play Now".
		string arg = words.Length > 1 ? words[1].Trim() : "";
		float seconds;
		switch (words.Length > 0 ? words[0] : "")
		{
			case "tap": output.WriteLine(Tap(arg) ? "tapped " + arg : "no active button " + arg); break;
			case "key": Key(arg, output); break;
			// A wait whose seconds don't parse falls through to the usage text.
			case "wait" when float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds): Wait(seconds); break;
			case "look": Look(output); break;
			case "quit": return false;
			default: output.WriteLine("commands: tap NAME | key NAME | wait SECONDS | look | quit"); break;
		}
		return true;
	}

	public static void Frame() { Engine.Step(kFrameTime); }

	public static void Wait(float seconds)
	{
		// The small margin keeps float drift from adding a frame: wait 0.5 runs 30 frames of 1/60
		// s, not 31, and wait 0 runs none.
		for (float t = 0f; t < seconds - 0.0001f; t += kFrameTime) Frame();
	}

	// A finger touches the button's screen position for one frame, then lifts.
	// A GUILayout button with that label answers true in the same frame.
	public static bool Tap(string name)
	{
		NoButton button = FindButton(name);
		Vector3? screen = button != null ? ScreenPoint(button) : null;
		sGuiTap = name;
		sIsGuiHit = false;
		// With no on-screen button, one frame still gives a GUILayout button with that label its
		// chance, and the result is whether it answered.
		if (screen == null)
		{
			Frame();
			sGuiTap = null;
			return sIsGuiHit;
		}
		Input.SetTouches(new Touch { fingerId = 0, position = screen.Value, phase = TouchPhase.Began, tapCount = 1 });
		Frame();
		sGuiTap = null;
		// The finger is lifted and a second frame is run so scripts see the touch end. True means
		// only that a touch was made.
		Input.SetTouches();
		Frame();
		return true;
	}

	// Where a finger touches the button, or null when that lies off screen (a menu parked aside).
	static Vector3? ScreenPoint(NoButton button)
	{
		Vector3 screen = NoScreenSpaceCamera.sInstance.camera.WorldToScreenPoint(button.transform.position + (Vector3)button.mOffset);
		return screen.x < 0f || screen.x > Screen.width || screen.y < 0f || screen.y > Screen.height ? null : screen;
	}

	public static NoButton FindButton(string name)
	{
		foreach (NoButton b in (NoButton[])UnityEngine.Object.FindObjectsOfType(typeof(NoButton)))
		{
			// Only the first enabled button with this name counts.
			if (b.name == name && b.enabled) return b;
		}
		return null;
	}

	public static void Key(string name, TextWriter output)
	{
		KeyCode code;
		// Enum.TryParse here is case sensitive, so "space" fails where "Space" works.
		if (!Enum.TryParse(name, out code)) { output.WriteLine("no key " + name); return; }
		Input.SetKey(code, true);
		Frame();
		Input.SetKey(code, false);
		Frame();
	}

	public static void Look(TextWriter output)
	{
		output.WriteLine("level: " + Application.loadedLevelName);
		foreach (NoButton b in (NoButton[])UnityEngine.Object.FindObjectsOfType(typeof(NoButton)))
		{
			if (ScreenPoint(b) == null) continue;
			output.WriteLine("button " + b.name + " " + b.mMode + (b.mIsToggle ? " toggle " + (b.isToggleOn ? "on" : "off") : ""));
		}
		foreach (tk2dTextMesh t in (tk2dTextMesh[])UnityEngine.Object.FindObjectsOfType(typeof(tk2dTextMesh)))
		{
			output.WriteLine("text " + t.name + ": " + t.text);
		}
		LookGame(output);
	}

	static partial void LookGame(TextWriter output);
}
