/*
 * Checks the collision and trigger behaviour the game relies on, using bare GameObjects stepped
 * with Engine.Step at 1/60 s. MakeCar builds a car whose NoCollisionEvent adds each entered
 * trigger's TriggerInfo type to a list the test owns. MakeTrigger places a box trigger of a given
 * type, so tests compare that list to the expected order. Each test calls Engine.Reset first so
 * objects from earlier tests are gone.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
	// A car as the game's car prefab holds it: kinematic body and NoCollisionEvent on the root, the "Player" collider on a child.
	static GameObject MakeCar(Vector3 position, List<TriggerInfo.Type> hits)
	{
		GameObject car = new GameObject("Car");
		car.transform.position = position;
		car.AddComponent<Rigidbody>().isKinematic = true;
		// Colliders without TriggerInfo, such as another car or a pickup, add nothing to the list.
		car.AddComponent<NoCollisionEvent>().HandleTriggerEnter += (go, col) =>
		{
			TriggerInfo info = col.GetComponent<TriggerInfo>();
			if (info != null) hits.Add(info.mType);
		};
		GameObject col = new GameObject("GameCol");
		col.tag = "Player";
		// With worldPositionStays false the child keeps a zero local position, so the sphere sits
		// on the car's position.
		col.transform.SetParent(car.transform, false);
		col.AddComponent<SphereCollider>();
		return car;
	}

	static BoxCollider MakeTrigger(TriggerInfo.Type type, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject("Trigger");
		go.transform.position = position;
		go.AddComponent<TriggerInfo>().mType = type;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return box;
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Step(1f / 60f);
	}

	[Fact]
	public void CarDrivingThroughTriggerVolumesReportsEachTypeOnce()
	{
		Engine.Reset();
		List<TriggerInfo.Type> hits = new List<TriggerInfo.Type>();
		GameObject car = MakeCar(new Vector3(1.5f, 0f, -3f), hits);
		// Thin along x until turned and stretched: reaches x = 1.5 only through its rotation and scale.
		BoxCollider gas = MakeTrigger(TriggerInfo.Type.kGas, Vector3.zero, new Vector3(0.5f, 1f, 1f));
		// Turned 90° about y, the local z extent of 4 lies along world x and spans x -2 to 2,
		// covering the car's lane at 1.5.
		gas.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		gas.transform.localScale = new Vector3(1f, 1f, 4f);
		// The car moves 0.1 per step for 60 steps, from z -3 to 3, so it ends inside this box
		// spanning z 2.5 to 3.5; staying inside a trigger over several frames still reports it
		// once.
		MakeTrigger(TriggerInfo.Type.kDeath, new Vector3(1.5f, 0f, 3f), Vector3.one);
		for (int i = 0; i < 60; i++)
		{
			car.transform.position += new Vector3(0f, 0f, 0.1f);
			Engine.Step(1f / 60f);
		}
		Assert.Equal(new[] { TriggerInfo.Type.kGas, TriggerInfo.Type.kDeath }, hits);
	}

	[Fact]
	public void PickupHidesWhenThePlayerColliderEntersIt()
	{
		Engine.Reset();
		Pickup pickup = Engine.Build(() =>
		{
			GameObject root = new GameObject("Coin");
			GameObject col = new GameObject("Col");
			col.transform.SetParent(root.transform, false);
			BoxCollider box = col.AddComponent<BoxCollider>();
			box.isTrigger = true;
			Pickup p = root.AddComponent<Pickup>();
			p.mCollider = box;
			return p;
		});
		// An untagged body overlapping the pickup at the origin does not hide it.
		GameObject cow = new GameObject("Cow");
		cow.AddComponent<Rigidbody>().isKinematic = true;
		cow.AddComponent<SphereCollider>();
		Frames(3);
		Assert.True(pickup.gameObject.activeSelf);

		// A sphere of default radius 0.5 at x 0.8 reaches x 0.3, inside the unit box's half-width
		// of 0.5.
		MakeCar(new Vector3(0.8f, 0f, 0f), new List<TriggerInfo.Type>());
		Frames(3);
		Assert.False(pickup.gameObject.activeSelf);
		// The collider's child goes inactive in the hierarchy along with the hidden root.
		Assert.False(pickup.mCollider.gameObject.activeInHierarchy);
	}

	[Fact]
	public void ReleasedCarFallsUnderGravityIntoTheDeathTrigger()
	{
		Engine.Reset();
		List<TriggerInfo.Type> hits = new List<TriggerInfo.Type>();
		GameObject car = MakeCar(new Vector3(0f, 5f, 0f), hits);
		MakeTrigger(TriggerInfo.Type.kDeath, new Vector3(0f, 0f, 5f), new Vector3(10f, 1f, 10f));
		Frames(60);
		// A kinematic body is not moved by gravity.
		Assert.Equal(new Vector3(0f, 5f, 0f), car.transform.position);

		// As Player.SetState(kFree) does.
		Rigidbody body = car.GetComponent<Rigidbody>();
		body.isKinematic = false;
		// VelocityChange adds 5 m/s along z regardless of mass.
		body.AddForce(new Vector3(0f, 0f, 5f), ForceMode.VelocityChange);
		Frames(50);
		Assert.Empty(hits);
		// The 50 to 65 frame window brackets the fall to the trigger's top face at y 0.5; in those
		// 0.83 to 1.08 s the push carries the car about 4.2 to 5.4 along z, inside the 4..6 range
		// asserted below.
		Frames(15);
		Assert.Equal(new[] { TriggerInfo.Type.kDeath }, hits);
		Assert.InRange(car.transform.position.z, 4f, 6f);
	}

	[Fact]
	public void BuoyantSphereKeepsItsBodyAfloat()
	{
		Engine.Reset();
		GameObject barrel = new GameObject("Barrel");
		barrel.AddComponent<NoBuoyantSphere>();
		barrel.AddComponent<NoBuoyantForce>();
		// A barrel of 300 kg floats with a little more than half of its 0.52 m3 under water.
		barrel.rigidbody.mass = 300f;
		for (int i = 0; i < 300; i++)
		{
			Engine.Step(1f / 60f);
			// The check runs on every step, so the barrel neither sinks nor is thrown up at any
			// point in the 5 s.
			Assert.InRange(barrel.transform.position.y, -0.5f, 1.5f);
		}
	}

	[Fact]
	public void BounceBodyIsHeldOnItsMovingBase()
	{
		Engine.Reset();
		GameObject car = new GameObject("Car");
		car.AddComponent<Rigidbody>().isKinematic = true;
		NoBounce bounce = car.AddComponent<NoBounce>();
		// Half a second of moving and turning the base.
		for (int i = 0; i < 30; i++)
		{
			car.transform.position += new Vector3(0.1f, 0.05f, 0.2f);
			car.transform.Rotate(0f, 3f, 0f);
			Engine.Step(1f / 60f);
		}
		// Left behind when the base moves, it swings on its spring and settles.
		Frames(15);
		// 15 frames after the base stops, the body still swings more than 0.5 from rest; ten
		// seconds later it lies within 0.05.
		Assert.True(bounce.offset.magnitude > 0.5f);
		Frames(600);
		Assert.True(bounce.offset.magnitude < 0.05f);
	}

	// Boat and Godzilla switch trigger colliders on and off; pooled pickups come and go with their objects.
	[Fact]
	public void OnlyEnabledCollidersOnActiveObjectsTrigger()
	{
		Engine.Reset();
		List<TriggerInfo.Type> hits = new List<TriggerInfo.Type>();
		MakeCar(Vector3.zero, hits);
		BoxCollider launch = MakeTrigger(TriggerInfo.Type.kLaunch, Vector3.zero, Vector3.one);
		launch.enabled = false;
		// The gas trigger sits on an inactive object, so it never reports.
		MakeTrigger(TriggerInfo.Type.kGas, Vector3.zero, Vector3.one).gameObject.SetActive(false);
		Frames(3);
		Assert.Empty(hits);

		launch.enabled = true;
		Frames(3);
		// Disabling and re-enabling counts as leaving and re-entering, so the launch trigger
		// reports twice.
		launch.enabled = false;
		Frames(3);
		launch.enabled = true;
		Frames(3);
		Assert.Equal(new[] { TriggerInfo.Type.kLaunch, TriggerInfo.Type.kLaunch }, hits);
	}
}
