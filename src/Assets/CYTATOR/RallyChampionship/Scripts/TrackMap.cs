/*
 * Describes a track as a list of forest section types and carries name and count tables for those
 * types. kForestNames and kSectionBuildAfterCount run parallel to ForestSectionNames, each with 27
 * entries, and are indexed by the enum's integer value. For example, kOil is 12, which maps to
 * "Oil" and 120. Adding or reordering enum members needs the same change in both arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackMap : MonoBehaviour {

    public enum ForestSectionNames {
        kBoat,
        kBushesAll,
        kCheckpoint,
        kCornerLeft,
        kCornerRight,
        kCowCircle,
        kCowSingle,
        kCowStampede,
        kFinish,
        kForest,
        kGodzilla,
        kGophers,
        kOil,
        kPond,
        kPotholes,
        kShip,
        kStart,
        kStraight,
        kStraightRocks,
        kTightCornerLeft,
        kTightCornerLeftRocks,
        kTightCornerRight,
        kTightCornerRightRocks,
        kTraffic,
        kTunnel,
        kWallCenter,
        kWhoops
    }

    public static readonly string[] kForestNames = {
        "Boat",
        "BushesAll",
        "Checkpoint",
        "CornerLeft",
        "CornerRight",
        "CowCircle",
        "CowSingle",
        "CowStampede",
        "Finish",
        "Forest",
        "Godzilla",
        "Gophers",
        "Oil",
        "Pond",
        "Potholes",
        "Ship",
        "Start",
        "Straight",
        "StraightRocks",
        "TightCornerLeft",
        "TightCornerLeftRocks",
        "TightCornerRight",
        "TightCornerRightRocks",
        "Traffic",
        "Tunnel",
        "WallCenter",
        "Whoops"
    };

    public static readonly int[] kSectionBuildAfterCount = {
        150,
        20,
        0,
        0,
        0,
        70,
        60,
        80,
        0,
        40,
        160,
        50,
        120,
        10,
        100,
        140,
        0,
        0,
        10,
        0,
        10,
        0,
        10,
        130,
        90,
        110,
        30
    };

    [HideInInspector]
    public int mTrackLength = 0;

    [HideInInspector]
    public ForestSectionNames[] mForestSectionNames;

    [HideInInspector]
    public string[] mSectionNames;

    /// <summary>
    /// The pool stays serialized though it is private and hidden from the Inspector. sectionPool
    /// hands out and replaces the list object itself, so callers edit the stored list directly.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private List<ForestSectionNames> mSectionPool;

    public List<ForestSectionNames> sectionPool {
        get {
            return mSectionPool;
        }
        set {
            mSectionPool = value;
        }
    }

}
