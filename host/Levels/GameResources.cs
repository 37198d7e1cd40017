// The Resources the Game scene's scripts load: the camera rig, the cars and the effects, materials and death coin Car and DeathCoins use.
using UnityEngine;

public static partial class Levels
{
	static void RegisterGameResources()
	{
		Engine.RegisterResource("Camera/GameCamera", GameCameraRig);
		foreach (string name in kCarNames) Engine.RegisterResource("Cars/" + name, () => GameCar(name));
		foreach (string name in new[] { "BoostTrail", "DriftTrail" })
		{
			Engine.RegisterResource("Fx/" + name, () => new GameObject(name, typeof(TrailRenderer)));
		}
		foreach (string name in new[] { "Drift", "Dirt", "Points", "Pickup", "Fire", "Explosion" })
		{
			Engine.RegisterResource("Particles/" + name, () => new GameObject(name, typeof(Renderer), typeof(ParticleSystem)));
		}
		foreach (string name in new[] { "100", "200", "300", "400", "500", "600", "700", "800", "900", "GasPickup", "BoostPickup", "DriftPickup", "CoinPickup" })
		{
			Engine.RegisterResource("Materials/" + name, () => new Material { name = name });
		}
		Engine.RegisterResource("Game/DeathCoin", () => new GameObject("DeathCoin", typeof(Renderer), typeof(SphereCollider), typeof(Rigidbody)));
	}

	// GameCamera: root -> follower -> horizontal -> vertical -> the orthographic camera. The background clouds
	// ride along on the root, seen by their own camera; the cloud prefab is an inactive object.
	static Object GameCameraRig()
	{
		GameObject go = new GameObject("GameCamera");
		Transform t = go.transform;
		foreach (string name in new[] { "Follower", "Horizontal", "Vertical", "Camera" }) t = Node(name, t).transform;
		t.gameObject.AddComponent<Camera>();
		go.AddComponent<GameCamera>();
		GameObject clouds = Node("Clouds", go.transform, new Vector3(0, -100, 0));
		clouds.transform.localRotation = Quaternion.Euler(90, 0, 0);
		Camera camera = clouds.AddComponent<Camera>();
		GameObject cloud = Node("Cloud", clouds.transform);
		cloud.AddComponent<Renderer>();
		cloud.SetActive(false);
		Add<Clouds>(clouds, c => { c.mCamera = camera; c.mCloudPrefabs = new[] { cloud }; });
		return go;
	}

	// A car: kinematic body, bounce, trigger events, the children Car looks up and a "Player" collider.
	static Object GameCar(string name)
	{
		GameObject go = new GameObject(name);
		Transform t = go.transform;
		Add<Rigidbody>(go, c => c.isKinematic = true);
		go.AddComponent<NoBounce>();
		go.AddComponent<NoCollisionEvent>();
		Transform vis = Node("Vis", t).transform;
		Transform roll = Node("BounceRoll", vis).transform;
		Node("Shadow", vis).AddComponent<Renderer>();
		foreach (string child in new[] { "DriftLeft", "DriftRight", "Dirt", "Points", "Pickups", "Explosion" }) Node(child, t);
		GameObject body = Node("Body", t);
		body.tag = "Player";
		GameObject debris = Node("Debris", t);
		Add<Car>(go, c =>
		{
			c.mGameCol = Add<SphereCollider>(body, s => s.radius = 0.5f);
			c.mTireTransforms = new[] { Node("Tire0", roll).transform, Node("Tire1", roll).transform, Node("Tire2", roll).transform, Node("Tire3", roll).transform };
			c.mDeathObjects = new[] { debris };
			c.mDeathRigidBodies = new[] { debris.AddComponent<Rigidbody>() };
			c.mFireTransform = Node("Fire", t).transform;
		});
		return go;
	}
}
