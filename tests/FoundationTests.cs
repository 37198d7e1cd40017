/*
 * Checks foundation pieces through their public results: the length, closest point and travel
 * along a NoLine, the mover passing leftover distance to the next line, deck dealing, int stats
 * kept in a PlayerPrefs file across an Engine.Reset, and a NoJSON round trip. The tests that touch
 * scene objects call Engine.Reset first, so each starts from an empty scene. The deck and JSON
 * tests build no scene at all.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class FoundationTests
{
	/// <summary>
	/// Points are relative to position: with position (10,0,0) the first test's corners lie at
	/// (10,0,0), (10,0,4) and (13,0,4), as its expected closest point shows.
	/// </summary>
	static NoLine MakeLine(Vector3 position, params Vector3[] points)
	{
		NoLine line = new GameObject("Line").AddComponent<NoLine>();
		line.transform.position = position;
		line.mPoints = points;
		return line;
	}

	[Fact]
	public void LineGivesClosestPointAndDistanceAlongIt()
	{
		Engine.Reset();
		NoLine line = MakeLine(new Vector3(10, 0, 0), Vector3.zero, new Vector3(0, 0, 4), new Vector3(3, 0, 4));
		// Legs of 4 and 3 units give a length of 7.
		Assert.Equal(7f, line.distance, 4);
		float along;
		// (12,5,5) projects onto the second leg at (12,0,4), which lies 4 + 2 = 6 along the line.
		Vector3 closest = NoLine.GetClosestPoint(line, new Vector3(12, 5, 5), out along);
		Assert.Equal(new Vector3(12, 0, 4), closest);
		Assert.Equal(6f, along, 4);

		NoLinePoint point = new GameObject("Point").AddComponent<NoLinePoint>();
		point.mIsOrientToLine = true;
		point.line = line;
		// 5 along is 1 past the corner at 4, which gives (11,0,4).
		point.TranslateAlongLine(5f);
		Assert.Equal(new Vector3(11, 0, 4), point.transform.position);
		// With forward turned to +x and up unchanged, local right is world -z, which is where
		// (11,0,0) lies.
		Assert.True(point.transform.InverseTransformPoint(new Vector3(11, 0, 0)).x > 0f);
	}

	[Fact]
	public void MoverHandsTheOvershootToTheNextLine()
	{
		Engine.Reset();
		NoLine first = MakeLine(Vector3.zero, Vector3.zero, new Vector3(0, 0, 1));
		NoLine next = MakeLine(new Vector3(0, 0, 1), Vector3.zero, new Vector3(0, 0, 10));
		NoLinePoint point = new GameObject("Point").AddComponent<NoLinePoint>();
		point.line = first;
		NoLinePointMover mover = point.gameObject.AddComponent<NoLinePointMover>();
		mover.mLinePoint = point;
		mover.mRepeat = NoLinePointMover.Repeat.kHold;
		mover.mVel = 30f;
		float overage = -1f;
		mover.HandleEndOfLineWithOverage += left => { overage = left; point.line = next; point.TranslateAlongLine(left); };
		// At 30 units a second, 1/60 s covers 0.5 of the 1-unit first line, so the end is not
		// reached and overage keeps -1.
		Engine.Step(1f / 60f);
		Assert.Equal(-1f, overage);
		// 0.05 s adds 1.5 and reaches 2 on a line of length 1, an overage of 1. The handler spends
		// it on the next line, ending at (0,0,2).
		Engine.Step(0.05f);
		Assert.Equal(1f, overage, 4);
		Assert.Same(next, point.mLine);
		Assert.Equal(new Vector3(0, 0, 2f), point.transform.position);

		mover.mRepeat = NoLinePointMover.Repeat.kStop;
		point.line = first;
		// 0.1 s covers 3 units, past the end of the 1-unit line, and under kStop the mover's
		// velocity must end at zero.
		Engine.Step(0.1f);
		Assert.Equal(0f, mover.mVel);
	}

	[Fact]
	public void DeckDealsEveryCopyOnceBeforeReshuffling()
	{
		NoProbabilityDeck deck = new NoProbabilityDeck(3, 2);
		int[] counts = new int[3];
		// 12 draws over 3 values must come out exactly even, 4 each.
		for (int i = 0; i < 12; i++) counts[deck.GetCard(true)]++;
		Assert.Equal(new[] { 4, 4, 4 }, counts);
	}

	[Fact]
	public void PlainAndEncryptedStatsSurviveARestart()
	{
		string file = Path.GetTempFileName();
		// A fresh temporary path with no file on it, so the prefs start empty.
		File.Delete(file);
		Engine.Reset();
		PlayerPrefs.UseFile(file);
		NoStatInt plain = MakeStat("Coins", false);
		NoStatInt secret = MakeStat("Gems", true);
		plain.SetStat(42, true);
		secret.SetStat(7, true);
		// After Quit the saved file must not hold the encrypted 7 as a quoted plain value.
		Application.Quit();
		Assert.DoesNotContain("\"7\"", File.ReadAllText(file));

		// Resetting the scene and reopening the same file plays the part of a relaunch for the new
		// stats.
		Engine.Reset();
		PlayerPrefs.UseFile(file);
		Assert.Equal(42, MakeStat("Coins", false).value);
		Assert.Equal(7, MakeStat("Gems", true).value);
		File.Delete(file);
	}

	static NoStatInt MakeStat(string key, bool isEncrypted)
	{
		GameObject go = new GameObject(key);
		// The object is inactive while the component is added, so mKey and mIsEncrypted are set
		// before activation runs its Awake.
		go.SetActive(false);
		NoStatInt stat = go.AddComponent<NoStatInt>();
		stat.mKey = key;
		stat.mIsEncrypted = isEncrypted;
		go.SetActive(true);
		return stat;
	}

	[Fact]
	public void JsonRoundTrips()
	{
		string json = "{\"name\":\"Rig\",\"keys\":[1.5,-2,true,null,\"a\\\"b\"],\"nested\":{}}";
		// Objects decode to Hashtable, arrays to ArrayList and numbers to double, so 1.5 and -2.0
		// are compared as doubles.
		Hashtable decoded = (Hashtable)NoJSON.JSONDecode(json);
		ArrayList keys = (ArrayList)decoded["keys"];
		Assert.Equal("Rig", decoded["name"]);
		Assert.Equal(1.5, keys[0]);
		Assert.Equal(true, keys[2]);
		Assert.Null(keys[3]);
		Assert.Equal("a\"b", keys[4]);
		Hashtable again = (Hashtable)NoJSON.JSONDecode(NoJSON.JSONEncode(decoded));
		Assert.Equal(-2.0, ((ArrayList)again["keys"])[1]);
		Assert.IsType<Hashtable>(again["nested"]);
		// Input cut off in the middle of an object gives null, not a partial table.
		Assert.Null(NoJSON.JSONDecode("{\"open\":"));
	}
}
