/*
 * Static settings read across the game: the track mode and map, the chosen car prefab and speed
 * rating, the music and sound toggles, and fixed tuning constants.
 */
using UnityEngine;

public class Config
{
	public enum TrackType
	{
		kMap,
		kInfinite
	}
	
	public const float kBrakeTimeMultiplier = 100;
	public const float kScoreTimeMultiplier = .1f;
	
	/// <summary>
	/// Three entries, indexed by star level.
	/// </summary>
	public static readonly float[] kStarSpeedAverage = {.075f, .095f, .115f};
	
	public static string sMapName = "Track0";
	public static TrackType sTrackType = TrackType.kInfinite;
	public static string sCarPrefabName = "DefaultBlue";
	public static int sCarSpeedRating = 0;
	public static bool sIsMusic = true;
	public static bool sIsSound = true;
}
