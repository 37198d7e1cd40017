// The set pieces a section places at its WorldObjects locator ("World/Dynamic/<name>"), laid out in the
// section's own space (a straight, lanes at x -2..2, the car driving along +z), with what their scripts look up.
using UnityEngine;

public static partial class Levels
{
	static void RegisterPieces()
	{
		// The boat waits in one lane (the others launch into the water); the dock at the end is in one lane.
		Engine.RegisterResource("World/Dynamic/Boat", () =>
		{
			GameObject go = new GameObject("Boat");
			Transform t = go.transform;
			Boat boat = Add<Boat>(go, null);
			boat.mBoatTransform = Node("Boat", t).transform;
			boat.mBoatTrigger = Add<SphereCollider>(Node("Trigger", boat.mBoatTransform), c => { c.isTrigger = true; c.center = new Vector3(0f, 0.5f, 0f); });
			Add<NoCollisionEvent>(boat.mBoatTrigger.gameObject, null);
			boat.mDockBeginCol = Volume("DockBegin", t, Vector3.zero, new Vector3(0.9f, 0.5f, 1f), false);
			boat.mDockBegin = boat.mDockBeginCol.transform;
			boat.mEndTrigger = Volume("DockEnd", t, Vector3.zero, new Vector3(0.9f, 2f, 0.5f), true);
			boat.mDockEnd = boat.mEndTrigger.transform;
			Add<NoCollisionEvent>(boat.mDockEnd.gameObject, null);
			boat.mDockEndCol = Volume("Dock", boat.mDockEnd, Vector3.zero, new Vector3(0.9f, 0.5f, 1f), false);
			boat.mEndDeath = new Transform[4];
			boat.mBeginLaunch = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				boat.mEndDeath[i] = Hazard("EndDeath", t, Vector3.zero, Block(), TriggerInfo.Type.kDeath).transform;
				Add<NoCollisionEvent>(boat.mEndDeath[i].gameObject, null);
				boat.mBeginLaunch[i] = Hazard("BeginLaunch", t, Vector3.zero, new Vector3(0.9f, 2f, 0.5f), TriggerInfo.Type.kLaunch).transform;
				Add<NoCollisionEvent>(boat.mBeginLaunch[i].gameObject, null);
			}
			boat.mBoatLocTransforms = Locators("BoatLoc", t, 5f);
			boat.mLaunchLocTransforms = Locators("LaunchLoc", t, 3f);
			boat.mDeathLocTransforms = Locators("DeathLoc", t, 20f);
			boat.mEndLocTransforms = Locators("EndLoc", t, 20f);
			return go;
		});

		// Five cows left of the road run across it (along their +x) when the car passes the trigger.
		Engine.RegisterResource("World/Dynamic/CowStampede", () =>
		{
			GameObject go = new GameObject("CowStampede");
			Add<NoCollisionEvent>(Volume("Trigger", go.transform, new Vector3(0f, 0f, 2f), Across(), true).gameObject, null);
			for (int i = 0; i < 5; i++) Hazard("Cow", go.transform, new Vector3(-18f, 0f, 8f + 3f * i), Block(), TriggerInfo.Type.kDeath);
			Add<CowStampede>(go, null);
			return go;
		});

		// Godzilla and rubble block three of five lanes; its body turns solid when the car passes the trigger.
		Engine.RegisterResource("World/Dynamic/Godzilla", () =>
		{
			GameObject go = new GameObject("Godzilla");
			Transform t = go.transform;
			GameObject body = Node("Godzilla", t);
			Add<Animation>(body, null);
			BoxCollider solid = Hazard("Body", body.transform, Vector3.zero, Block(), TriggerInfo.Type.kDeath);
			solid.enabled = false;
			BoxCollider trigger = Volume("Trigger", t, new Vector3(0f, 0f, 2f), Across(), true);
			Add<Godzilla>(go, g =>
			{
				g.mGodzilla = body.transform;
				g.mColliders = new[] { solid };
				g.mNoCollisionEvents = new[] { Add<NoCollisionEvent>(trigger.gameObject, null) };
				g.mLocators = Locators("Loc", t, 14f);
				g.mRubble = new Transform[3];
				for (int i = 0; i < 3; i++) g.mRubble[i] = Hazard("Rubble", t, Vector3.zero, Block(), TriggerInfo.Type.kDeath).transform;
			});
			return go;
		});

		// A barrel in the middle lane that the car knocks away.
		Engine.RegisterResource("World/Dynamic/OilBarrel", () =>
		{
			GameObject go = new GameObject("OilBarrel");
			Add<NoCollisionEvent>(Volume("BarrelTrigger", go.transform, new Vector3(0f, 0f, 6f), Block(), true).gameObject, null);
			GameObject barrel = Node("Barrel", go.transform, new Vector3(0f, 0.5f, 6f));
			Add<Rigidbody>(barrel, r => r.isKinematic = true);
			Add<CapsuleCollider>(barrel, c => c.enabled = false);
			MeshRenderer shadow = Add<MeshRenderer>(Node("Shadow", go.transform, new Vector3(0f, 0f, 6f)), null);
			Add<OilBarrel>(go, o => o.mShadow = shadow);
			return go;
		});

		// The ship moves to the open lane; its four hull colliders follow the section's collider state.
		Engine.RegisterResource("World/Dynamic/Ship", () =>
		{
			GameObject go = new GameObject("Ship");
			Transform ship = Node("Ship", go.transform).transform;
			for (int i = 0; i < 4; i++) Volume("Hull", ship, new Vector3(0f, 0f, -3f + 2f * i), new Vector3(0.9f, 1f, 2f), false);
			return go;
		});

		// Cars driving round beside the road, one of two looks shown on each side.
		Engine.RegisterResource("World/Dynamic/Traffic", () =>
		{
			GameObject go = new GameObject("Traffic");
			Traffic traffic = Add<Traffic>(go, null);
			Renderer[] left, right;
			traffic.mLeftCarAnimations = new[] { TrafficCar("Left", go.transform, -4f, out left) };
			traffic.mRightCarAnimations = new[] { TrafficCar("Right", go.transform, 4f, out right) };
			traffic.mLeftRenderers = left;
			traffic.mRightRenderers = right;
			return go;
		});
	}

	// One locator per lane, across the road at z.
	static Transform[] Locators(string name, Transform parent, float z)
	{
		Transform[] locs = new Transform[kLaneOffsets.Length];
		for (int i = 0; i < locs.Length; i++) locs[i] = Node(name + i, parent, new Vector3(kLaneOffsets[i], 0f, z)).transform;
		return locs;
	}

	static Animation TrafficCar(string name, Transform parent, float x, out Renderer[] looks)
	{
		GameObject go = Node(name, parent, new Vector3(x, 0f, 8f));
		Add<NoAnimEventListener>(go, null);
		looks = new Renderer[] { Add<MeshRenderer>(Node("CarA", go.transform), null), Add<MeshRenderer>(Node("CarB", go.transform), null) };
		return Add<Animation>(go, null);
	}
}
