// The track's Resources: the "Sections" (five lanes one unit apart, straights and quarter turns), the pickups
// and static objects they place ("World/Dynamic", "World/Cow", "World/Static") and the rally "Maps/<name>".
// Set pieces are in WorldPieces.cs.
using System;
using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Default length of a straight or hazard section; the 24-unit sections and the 2-unit Start
	/// override it.
	/// </summary>
	const float kSectionLength = 16f;
	/// <summary>
	/// Radius of a quarter turn's centre line. Lane radii are 8 minus turn times offset, so they
	/// range from 6 to 10.
	/// </summary>
	const float kCornerRadius = 8f;
	/// <summary>
	/// Full road width, used by triggers that span the road; the straights' walls stand just
	/// outside it at x = ±3.25.
	/// </summary>
	const float kRoadWidth = 5.5f;
	/// <summary>
	/// Five lane centres one unit apart. The camera line also uses offset 0 but is not one of the
	/// lanes.
	/// </summary>
	static readonly float[] kLaneOffsets = { -2f, -1f, 0f, 1f, 2f };

	// Rally tracks from Start to Finish: map i of kMapNames takes row i (rows repeat); the first has no hazard.
	static readonly string[][] kMapSections = {
		new[] { "Start", "Straight", "CornerLeft", "Pond", "CornerRight", "Straight", "Finish" },
		new[] { "Start", "Straight", "StraightRocks", "CornerLeft", "Oil", "CornerRight", "Traffic", "Whoops", "CornerLeft", "Finish" },
		new[] { "Start", "Straight", "CowStampede", "CornerLeft", "Boat", "CornerRight", "Godzilla", "Ship", "Finish" },
	};

	/// <summary>
	/// Each section gets a gear rating, an instance count, a turn, a length and a dress callback
	/// for its own triggers and locators. Corners pass length 0, which RoadPoint ignores when turn
	/// is not 0.
	/// </summary>
	static partial void RegisterWorld()
	{
		// 2 long: Game counts a run's distance from -2 at its start, Track from its end.
		RegisterSection("Start", Section.Type.kStart, 0, 1, 0, 2f, null);
		RegisterSection("Straight", Section.Type.kNormal, 0, 12, 0, kSectionLength, null);
		RegisterSection("CornerLeft", Section.Type.kTurnLeft, 0, 6, -1, 0f, null);
		RegisterSection("CornerRight", Section.Type.kTurnRight, 0, 6, 1, 0f, null);
		// Checkpoint and Finish each put a road-wide Bank trigger halfway along, at z = 8.
		RegisterSection("Checkpoint", Section.Type.kCheckpoint, 0, 1, 0, kSectionLength, (s, objects) =>
			Hazard("Bank", s.transform, new Vector3(0f, 0f, 8f), Across(), TriggerInfo.Type.kBank));
		RegisterSection("Finish", Section.Type.kFinish, 0, 1, 0, kSectionLength, (s, objects) =>
			Hazard("Bank", s.transform, new Vector3(0f, 0f, 8f), Across(), TriggerInfo.Type.kBank));
		// One 0.8-wide rock block sits on the centre lane near the end, at z = 13.5.
		RegisterSection("StraightRocks", Section.Type.kNormal, 1, 3, 0, kSectionLength, (s, objects) =>
			Hazard("Rocks", s.transform, new Vector3(0f, 0f, 13.5f), Block(), TriggerInfo.Type.kDeath));
		RegisterSection("Pond", Section.Type.kNormal, 1, 3, 0, kSectionLength, (s, objects) =>
		{
			// Gas is cut from z = 4 and restored at z = 12.
			Hazard("GasOff", s.transform, new Vector3(0f, 0f, 4f), Across(), TriggerInfo.Type.kGasOff);
			Hazard("GasOn", s.transform, new Vector3(0f, 0f, 12f), Across(), TriggerInfo.Type.kGasOn);
		});
		// The three middle lanes launch; the outer two stay on the road.
		RegisterSection("Whoops", Section.Type.kNormal, 2, 3, 0, 24f, (s, objects) =>
		{
			// The Launch box is 2.9 wide, spanning x = -1.45 to 1.45, which covers lanes -1, 0 and
			// 1. The death floor below runs from z = 18 to 40, past the section's 24-unit end.
			Hazard("Launch", s.transform, new Vector3(0f, 0f, 18f), new Vector3(2.9f, 2f, 0.5f), TriggerInfo.Type.kLaunch);
			Hazard("Floor", s.transform, new Vector3(0f, -2f, 29f), new Vector3(6f, 1f, 22f), TriggerInfo.Type.kDeath);
		});
		RegisterSection("Oil", Section.Type.kNormal, 2, 3, 0, kSectionLength, (s, objects) =>
		{
			WorldLoc(s, objects, "OilBarrel", WorldObject.Type.kDynamic, Vector3.zero, Quaternion.identity);
			// The slick is 0.9 wide at x = 0, so only the centre lane spins.
			Hazard("Slick", s.transform, new Vector3(0f, 0f, 9f), new Vector3(0.9f, 2f, 1.5f), TriggerInfo.Type.kSpin);
		});
		RegisterSection("CowStampede", Section.Type.kNormal, 3, 2, 0, 24f, (s, objects) =>
			WorldLoc(s, objects, "CowStampede", WorldObject.Type.kDynamic, Vector3.zero, Quaternion.identity));
		// No lane changes across the crossing.
		RegisterSection("Traffic", Section.Type.kNormal, 3, 2, 0, kSectionLength, (s, objects) =>
		{
			WorldLoc(s, objects, "Traffic", WorldObject.Type.kDynamic, Vector3.zero, Quaternion.identity);
			// Turning is disabled from z = 4 to z = 12.
			Hazard("TurnOff", s.transform, new Vector3(0f, 0f, 4f), Across(), TriggerInfo.Type.kTurnOff);
			Hazard("TurnOn", s.transform, new Vector3(0f, 0f, 12f), Across(), TriggerInfo.Type.kTurnOn);
		});
		RegisterSection("Boat", Section.Type.kNormal, 4, 2, 0, 24f, (s, objects) =>
		{
			WorldLoc(s, objects, "Boat", WorldObject.Type.kDynamic, Vector3.zero, Quaternion.identity);
			// The water kill box lies below the road from z = 3 to 25.
			Hazard("Water", s.transform, new Vector3(0f, -2f, 14f), new Vector3(6f, 1f, 22f), TriggerInfo.Type.kDeath);
		});
		RegisterSection("Godzilla", Section.Type.kNormal, 4, 2, 0, 24f, (s, objects) =>
			WorldLoc(s, objects, "Godzilla", WorldObject.Type.kDynamic, Vector3.zero, Quaternion.identity));
		// Ship.cs looks up five BoostLoc and five RoadClosed under WorldObjects, one per lane.
		RegisterSection("Ship", Section.Type.kNormal, 4, 2, 0, 24f, (s, objects) =>
		{
			Add<Ship>(s.gameObject, null);
			// These five BoostLocs make RegisterSection skip its own centre BoostLoc.
			foreach (float x in kLaneOffsets) WorldLoc(s, objects, "BoostLoc", WorldObject.Type.kPickup, new Vector3(x, 0f, 6f), Quaternion.identity);
			// RoadClosed boxes are Hazards, not WorldLocs: they sit under WorldObjects but are not
			// registered, though they still count in the child indices WorldLoc records. BoostLocs
			// are 0 to 4, RoadClosed 5 to 9, and Ship gets 10.
			foreach (float x in kLaneOffsets) Hazard("RoadClosed", objects, new Vector3(x, 0f, 14f), Block(), TriggerInfo.Type.kDeath);
			WorldLoc(s, objects, "Ship", WorldObject.Type.kDynamic, new Vector3(0f, 0f, 14f), Quaternion.identity);
		});

		// Dynamic pickups carry a Vis child and cow variants a Cow child; each object is named
		// after the path's last part.
		RegisterPickup("World/Dynamic/Gas", TriggerInfo.Type.kGas, "Vis");
		RegisterPickup("World/Dynamic/Boost", TriggerInfo.Type.kBoost, "Vis");
		RegisterPickup("World/Dynamic/Coin", TriggerInfo.Type.kCoin, "Vis");
		RegisterPickup("World/Dynamic/Drift", TriggerInfo.Type.kDrift, "Vis");
		RegisterPickup("World/Cow/Gas", TriggerInfo.Type.kGas, "Cow");
		RegisterPickup("World/Cow/Boost", TriggerInfo.Type.kBoost, "Cow");
		RegisterPickup("World/Cow/Coin", TriggerInfo.Type.kCoin, "Cow");
		RegisterPieces();

		// The tree's Vis has an empty Mesh and a default Material.
		Engine.RegisterResource("World/Static/Tree", () =>
		{
			GameObject go = new GameObject("Tree");
			GameObject vis = Node("Vis", go.transform);
			Add<MeshFilter>(vis, f => f.sharedMesh = new Mesh());
			Add<MeshRenderer>(vis, r => r.sharedMaterial = new Material());
			return go;
		});

		// Map i uses row i modulo the row count. The name and row are copied into locals because
		// the Resource lambda runs later, after i has reached the loop's end.
		for (int i = 0; i < kMapNames.Length; i++)
		{
			string name = kMapNames[i];
			string[] sections = kMapSections[i % kMapSections.Length];
			Engine.RegisterResource("Maps/" + name, () =>
			{
				GameObject go = new GameObject(name);
				Add<TrackMap>(go, m => m.mSectionNames = sections);
				return go;
			});
		}
	}

	// A section prefab: camera line, lanes ending at the connector, walls, and the WorldObjects locators.
	// Turn is -1 (a quarter turn left), 0 (straight, of the given length) or 1 (right); dress adds the rest.
	static void RegisterSection(string name, Section.Type type, int gear, int count, int turn, float length, Action<Section, Transform> dress)
	{
		// Each build makes a new prefab in this order: camera line, lanes, connector, walls,
		// WorldObjects, the dress callback, then the standard locators. Dressed locators therefore
		// get the lower indices, and a dressed BoostLoc is seen by the check below.
		Engine.RegisterResource("Sections/" + name, () =>
		{
			GameObject go = new GameObject(name);
			Section s = Add<Section>(go, c => { c.mType = type; c.mGearRating = gear; c.mInstanceCount = count; });
			s.mCameraLine = RoadLine("CameraLine", go.transform, turn, length, 0f);
			Transform lanes = Node("Lanes", go.transform).transform;
			foreach (float offset in kLaneOffsets) s.AddLine(RoadLine("Lane", lanes, turn, length, offset));
			// The connector marks the road's end: (0, 0, length) on a straight, or (-8, 0, 8)
			// facing -90 degrees at the end of a left corner.
			s.mConnector = Node("Connector", go.transform, RoadPoint(turn, length, 1f, 0f)).transform;
			s.mConnector.localRotation = RoadFacing(turn, 1f);
			if (turn == 0)
			{
				// Straight walls are 0.5 thick at x = ±3.25 and run the whole section.
				s.AddCollider(Volume("WallLeft", go.transform, new Vector3(-3.25f, 0f, length * 0.5f), new Vector3(0.5f, 2f, length), false));
				s.AddCollider(Volume("WallRight", go.transform, new Vector3(3.25f, 0f, length * 0.5f), new Vector3(0.5f, 2f, length), false));
			}
			else
			{
				// Corners get only a 7 by 7 box at the turn's centre (turn × 8, 0, 0), inside the
				// inner lane's radius of 6.
				s.AddCollider(Volume("WallInner", go.transform, new Vector3(turn * kCornerRadius, 0f, 0f), new Vector3(7f, 2f, 7f), false));
			}
			Transform objects = Node("WorldObjects", go.transform).transform;
			if (dress != null) dress(s, objects);
			WorldLoc(s, objects, "GasLoc", WorldObject.Type.kPickup, RoadPoint(turn, length, 0.3f, 0f), RoadFacing(turn, 0.3f));
			// Find looks only among WorldObjects' direct children, by name.
			if (objects.Find("BoostLoc") == null)
			{
				WorldLoc(s, objects, "BoostLoc", WorldObject.Type.kPickup, RoadPoint(turn, length, 0.5f, 0f), RoadFacing(turn, 0.5f));
			}
			WorldLoc(s, objects, "CoinLoc", WorldObject.Type.kPickup, RoadPoint(turn, length, 0.7f, 0f), RoadFacing(turn, 0.7f));
			if (turn != 0)
			{
				// Only corners get a DriftLoc, 15% of the way along.
				WorldLoc(s, objects, "DriftLoc", WorldObject.Type.kPickup, RoadPoint(turn, length, 0.15f, 0f), RoadFacing(turn, 0.15f));
			}
			// At offset -4 the tree is left of the road: beyond the wall at -3.25 on a straight,
			// on radius 12 in a right turn and on radius 4 in a left one.
			WorldLoc(s, objects, "Tree", WorldObject.Type.kStatic, RoadPoint(turn, length, 0.5f, -4f), RoadFacing(turn, 0.5f));
			return go;
		});
	}

	// A point of the road at fraction t along it, offset sideways (right is +).
	static Vector3 RoadPoint(int turn, float length, float t, float offset)
	{
		// Straights are linear in t. Corners walk a quarter circle around (turn × 8, 0, 0); a
		// right turn at t = 0.5 and offset 0 gives angle π/4 and about (2.34, 0, 5.66).
		if (turn == 0) return new Vector3(offset, 0f, t * length);
		float angle = t * Mathf.PI * 0.5f;
		// A positive offset is the right side, so it shrinks the radius in a right turn and grows
		// it in a left one.
		float radius = kCornerRadius - turn * offset;
		return new Vector3(turn * (kCornerRadius - radius * Mathf.Cos(angle)), 0f, radius * Mathf.Sin(angle));
	}

	static Quaternion RoadFacing(int turn, float t)
	{
		// Yaw follows the arc: a left turn at t = 0.5 faces -45 degrees, and straights face 0.
		return Quaternion.Euler(0f, 90f * turn * t, 0f);
	}

	static NoLine RoadLine(string name, Transform parent, int turn, float length, float offset)
	{
		// Straights need two points; corners get nine, 11.25 degrees apart.
		Vector3[] points = new Vector3[turn == 0 ? 2 : 9];
		for (int i = 0; i < points.Length; i++) points[i] = RoadPoint(turn, length, i / (points.Length - 1f), offset);
		return Add<NoLine>(Node(name, parent), l => l.mPoints = points);
	}

	// A locator under WorldObjects, registered as the editor did.
	static Transform WorldLoc(Section s, Transform objects, string name, WorldObject.Type type, Vector3 pos, Quaternion rot)
	{
		GameObject go = Node(name, objects, pos);
		go.transform.localRotation = rot;
		WorldObject wo = Add<WorldObject>(go, w => w.mType = type);
		// childCount - 1 is this locator's index among WorldObjects' children, counting any
		// hazards placed there too.
		s.AddWorldObjectInfo(new WorldObjectInfo(go.transform, objects.childCount - 1, wo));
		return go.transform;
	}

	// A box from just under the road to above the car, at pos.
	static BoxCollider Volume(string name, Transform parent, Vector3 pos, Vector3 size, bool isTrigger)
	{
		// The box centre is lifted 0.5 above the node, and size is used as given.
		return Add<BoxCollider>(Node(name, parent, pos), c => { c.isTrigger = isTrigger; c.center = new Vector3(0f, 0.5f, 0f); c.size = size; });
	}

	static BoxCollider Hazard(string name, Transform parent, Vector3 pos, Vector3 size, TriggerInfo.Type type)
	{
		BoxCollider c = Volume(name, parent, pos, size, true);
		Add<TriggerInfo>(c.gameObject, t => t.mType = type);
		return c;
	}

	/// <summary>
	/// Across spans the road width and is 2 high and 0.5 deep; Block is a 0.8 square post.
	/// </summary>
	static Vector3 Across() { return new Vector3(kRoadWidth, 2f, 0.5f); }
	static Vector3 Block() { return new Vector3(0.8f, 2f, 0.8f); }

	static void RegisterPickup(string path, TriggerInfo.Type type, string look)
	{
		// The object name is the path's last segment, so "World/Cow/Gas" gives "Gas".
		string name = path.Substring(path.LastIndexOf('/') + 1);
		Engine.RegisterResource(path, () =>
		{
			GameObject go = new GameObject(name);
			Node(look, go.transform);
			// The trigger sphere keeps the default radius, lifted 0.5 above the pickup.
			SphereCollider col = Add<SphereCollider>(Node("Trigger", go.transform), c => { c.isTrigger = true; c.center = new Vector3(0f, 0.5f, 0f); });
			Add<TriggerInfo>(col.gameObject, t => t.mType = type);
			Add<Pickup>(go, p => p.mCollider = col);
			return go;
		});
	}
}
