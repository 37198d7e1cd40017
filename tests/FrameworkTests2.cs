/*
 * Exercises framework components such as menus, toggles, buttons, text, input, pools, the game
 * manager, plane meshes, tile maps, utilities, time scaling, animation events, buoyancy,
 * collisions, pickups, joints and joint animation. Each test calls Begin first and builds objects
 * with Make or new GameObject. It then advances the simulated clock with Frames or Host.Wait and
 * asserts on the state the components leave behind. Set writes private fields that the tests
 * cannot reach any other way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public partial class FrameworkTests
{
	/// <summary>
	/// Looks up a non-public instance field on the runtime type by reflection and assigns it; if no
	/// such field exists, GetField returns null and the SetValue call throws.
	/// </summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	[Fact]
	public void F2_SlideMenuFollowsSwipesAndDisplayHelpers()
	{
		Begin();
		Cam();
		// The menu owns two items; the first item keeps the default item number, and the second is
		// given number 1.
		NoSlideMenu menu = Make<NoSlideMenu>(m => { m.mMenuName = "M"; m.mItemCount = 2; m.mTransitionTime = 0.2f; });
		NoScreenSpace first = Make<NoSlideMenuItem>(i => i.mMenuName = "M").GetComponent<NoScreenSpace>();
		NoScreenSpace second = Make<NoSlideMenuItem>(i => { i.mMenuName = "M"; i.mItemNumber = 1; }).GetComponent<NoScreenSpace>();
		Frames(1);
		// After one frame only the second item is visible, placed at screen-space (1.5, 0.5, 0).
		Assert.True(!first.gameObject.activeSelf && second.mPos == new Vector3(1.5f, 0.5f, 0f));
		menu.SetMenuOn();
		// Each entry is start x, end x and hold time: a slow drag from 300 to 100 over 0.5 s, then
		// a quick drag from 100 back to 300 in 0.15 s.
		foreach (float[] swipe in new[] { new[] { 300f, 100f, 0.5f }, new[] { 100f, 300f, 0.15f } })
		{
			Touch(swipe[0], 160f);
			Frames(1);
			Touch(swipe[1], 160f);
			Host.Wait(swipe[2]);
			// Calling SetTouches with no touches lifts the finger, which ends the swipe; the
			// following second lets the slide transition finish.
			Input.SetTouches();
			Host.Wait(1f);
			// After the leftward drag the first item sits one unit left at (-0.5, 0.5, 0) and the
			// second is at the world origin.
			if (swipe[0] == 300f) Assert.True(first.mPos == new Vector3(-0.5f, 0.5f, 0f) && second.transform.position == Vector3.zero);
		}
		// The rightward drag brings the first item back to (0.5, 0.5, 0).
		Assert.Equal(new Vector3(0.5f, 0.5f, 0f), first.mPos);
		menu.SetMenuOff();
		Assert.False(second.gameObject.activeSelf);

		NoToggleActive active = new GameObject("Active").AddComponent<NoToggleActive>();
		// The object starts active, so toggling it turns it off.
		active.SetToggleActive();
		NoToggleRenderer shown = Make<NoToggleRenderer>(t => { t.gameObject.AddComponent<MeshRenderer>(); t.mIsOn = false; });
		Frames(1);
		// The renderer starts with mIsOn false and is enabled after the toggle.
		shown.SetToggleRenderers();
		Assert.True(!active.gameObject.activeSelf && shown.renderer.enabled);

		GameObject button = Btn("Lit", 0f, go =>
		{
			GameObject bg = new GameObject("Bg", typeof(tk2dSprite));
			bg.transform.parent = go.transform;
			NoButtonHighlight h = go.AddComponent<NoButtonHighlight>();
			h.mButtonBackground = bg;
			h.mColor = Color.red;
		});
		Frames(1);
		Transform lit = button.transform.Find("Highlight");
		// After one frame the highlight child sits 0.1 in front of the button at z = -0.1, takes
		// mColor, and stays hidden until the button is pressed.
		Assert.True(lit.position == new Vector3(0f, 0f, -0.1f) && lit.GetComponent<tk2dSprite>().color == Color.red && !lit.gameObject.activeSelf);
		Host.Tap("Lit");
		Assert.True(lit.gameObject.activeSelf);
		// The highlight turns off again within 0.2 s of the tap.
		Host.Wait(0.2f);
		Assert.False(lit.gameObject.activeSelf);

		NoDynamicTextMesh text = Make<NoDynamicTextMesh>(t => t.mIsCommaSeperated = true);
		text.SetText("1234567");
		// With comma separation on, "1234567" is grouped in threes from the right as "1,234,567".
		Assert.Equal("1,234,567", text.GetComponent<tk2dTextMesh>().committedText);
		NoScreenSpaceSlicedSprite sliced = Make<NoScreenSpaceSlicedSprite>(t =>
		{
			t.mSize = new Vector2(0.5f, 0.25f);
			t.mIsYScreen = false;
			// The sliced sprite is given a collection component on its own object before its first
			// update sizes it.
			t.GetComponent<tk2dSlicedSprite>().Collection = t.gameObject.AddComponent<tk2dSpriteCollectionData>();
		});
		Frames(1);
		Assert.Equal(new Vector2(4800f, 50f), sliced.GetComponent<tk2dSlicedSprite>().dimensions);
	}

	[Fact]
	public void F3_KeysSwipeDirectionsAndTilt()
	{
		Begin();
		string keys = "";
		// The hold handler is kept in a variable so that RemoveEvent gets the same delegate
		// instance; a second lambda with the same body would be a different delegate.
		NoKey.OnKey hold = () => keys += "h";
		NoKey.AddEvent(KeyCode.Space, NoKey.Type.kDown, () => keys += "d");
		NoKey.AddEvent(KeyCode.Space, NoKey.Type.kHold, hold);
		NoKey.AddEvent(KeyCode.Space, NoKey.Type.kUp, () => keys += "u");
		Input.SetKey(KeyCode.Space, true);
		Frames(2);
		NoKey.RemoveEvent(KeyCode.Space, NoKey.Type.kHold, hold);
		Frames(1);
		Input.SetKey(KeyCode.Space, false);
		Frames(1);
		// The two held frames produce d and two h. The third held frame adds nothing after
		// RemoveEvent, and the release adds u.
		Assert.Equal("dhhu", keys);

		NoSwipe swipe = NoSwipe.sInstance;
		// Presses at the start point, moves to the end point a frame later, and reads the
		// direction while the finger is still down. It then lifts the finger and checks that the
		// direction is cleared to kNone.
		Func<float, float, float, float, NoSwipe.SwipeDir> drag = (x0, y0, x1, y1) =>
		{
			Touch(x0, y0);
			Frames(1);
			Touch(x1, y1);
			Frames(1);
			NoSwipe.SwipeDir dir = swipe.swipeDir;
			Input.SetTouches();
			Frames(1);
			Assert.Equal(NoSwipe.SwipeDir.kNone, swipe.swipeDir);
			return dir;
		};
		// A move of dx 2, dy 100 is read as up, so screen y grows upward.
		Assert.Equal(NoSwipe.SwipeDir.kUp, drag(240f, 100f, 242f, 200f));
		// dx 100 with dy -100 reads as the right-down diagonal.
		Assert.Equal(NoSwipe.SwipeDir.kRightDown, drag(100f, 200f, 200f, 100f));
		// A 4 by 4 pixel move is too short to count as a swipe.
		Assert.Equal(NoSwipe.SwipeDir.kNone, drag(100f, 100f, 104f, 104f));
		// A second NoSwipe removes itself and leaves the first in place.
		new GameObject("Again").AddComponent<NoSwipe>();
		Frames(1);
		Assert.Same(swipe, NoSwipe.sInstance);

		NoTilt tilt = new GameObject("Tilt").AddComponent<NoTilt>();
		Input.acceleration = new Vector3(0.5f, -0.25f, -1f);
		Frames(2);
		// Off the editor, the tilt reports the accelerometer value unchanged.
		Assert.Equal(Input.acceleration, tilt.acceleration);
		// In the editor the tilt is taken from the mouse position instead; the finally block
		// restores device mode for later code.
		Application.isEditor = true;
		Input.mousePosition = new Vector3(360f, 80f, 0f);
		try { Frames(1); }
		finally { Application.isEditor = false; }
		Assert.Equal(new Vector3(0.5f, -0.5f, 0.5f), tilt.acceleration);
	}

	[Fact]
	public void F5_PoolsAndGameManager()
	{
		Begin();
		// The factory stands in for loading "Pool/Coin"; the prefab asks for two instances.
		Engine.RegisterResource("Pool/Coin", () => Make<NoPoolInstance>(p => { p.name = "Coin"; p.mInstanceCount = 2; }).gameObject);
		Engine.RegisterResource("Ball", () => new GameObject("Ball"));
		NoPool pool = Make<NoPool>(p => p.mResourceDir = "Pool");
		// The pool lists prefabs by the name of each one found under its resource directory.
		Assert.Equal(new List<string> { "Coin" }, pool.GetPrefabNames());
		GameObject a = pool.GetGameObject("Coin");
		a.SetActive(true);
		pool.GetGameObject("Coin").SetActive(true);
		// With both instances active and the second argument false, no object is handed out, yet
		// the default call at the next line still returns a Coin.
		Assert.Null(pool.GetGameObject("Coin", false));
		Assert.Equal("Coin", pool.GetGameObject("Coin").name);
		// Returning an instance deactivates it, and the next request hands that same object back.
		a.GetComponent<NoPoolInstance>().ReturnToPool();
		Assert.True(!a.activeSelf && pool.GetActiveCount("Coin") == 2 && pool.GetActiveGameObject(2, "Coin") == null);
		Assert.Same(a, pool.GetGameObject("Coin"));
		Assert.Null(pool.GetGameObject("Gem"));

		NoGameObjectPool balls = Make<NoGameObjectPool>(p => { p.mPrefab = (GameObject)Resources.Load("Ball"); p.mCount = 2; });
		// The pool can be found by its prefab's name ("Ball") or, with kGameObjectName, by the
		// name of its own object.
		Assert.True(NoGameObjectPool.Find("Ball") == balls && NoGameObjectPool.Find("NoGameObjectPool", NoGameObjectPool.FindType.kGameObjectName) == balls);
		balls.GetGameObject().SetActive(true);
		GameObject ball = balls.GetGameObject();
		ball.SetActive(true);
		// Instances keep the prefab's plain name, and once both are active a further request
		// returns null.
		Assert.True(ball.name == "Ball" && balls.GetGameObject() == null);

		NoGameManager manager = new GameObject("Manager").AddComponent<NoGameManager>();
		// A second manager is refused, so AddComponent yields null.
		Assert.True(new GameObject("Second").AddComponent<NoGameManager>() == null);
		manager.mGuiCamera = Cam().camera;
		Assert.Equal(new Vector3(7.5f, 0f, 0f), manager.screenRight);
		string heard = "";
		manager.HandleGameMessage += args => heard += args[0] + "," + args[1];
		manager.HandleTriggerEnter += (go, col) => heard += ";" + go.name + "," + col.name;
		manager.HandleFini += () => heard += ";fini";
		manager.FireGameMessage("crash", 3);
		manager.FireTriggerEnter(a, ball.AddComponent<SphereCollider>());
		// Destroying the manager raises HandleFini, which closes the expected string.
		UnityEngine.Object.DestroyImmediate(manager.gameObject);
		Assert.Equal("crash,3;Coin,Ball;fini", heard);
	}

	[Fact]
	public void F6_PlaneMeshAndTileMapBatchesAndColliders()
	{
		Begin();
		// Six vertices are built, two per row over three rows, with spacing 2. Vertex 3 is row 1,
		// column 1 at (2, 0, 2), and column 2 lies at x = 4.
		NoPlane plane = NoPlane.Create("Plane", 3, 2, 2f, NoPlane.TriangleDir.kRightLeft);
		Mesh mesh = plane.meshFilter.mesh;
		Assert.True(plane.mesh == mesh && plane.meshRenderer != null && plane.GetColumnX(2) == 4f);
		Assert.Equal(new Vector3(2f, 0f, 2f), mesh.vertices[3]);
		// Each quad is split as (0,1,3) and (3,2,0) with kRightLeft. A plane built on Awake with
		// default settings splits its single quad the other way, as (0,1,2) and (2,1,3).
		Assert.Equal(new[] { 0, 1, 3, 3, 2, 0, 2, 3, 5, 5, 4, 2 }, mesh.triangles);
		Assert.All(mesh.normals, n => Assert.Equal(Vector3.up, n));
		plane.SetUVScaleOneToOne();
		// One-to-one UVs put the far corner, vertex 5, at (1, 1).
		Assert.Equal(new Vector2(1f, 1f), mesh.uv[5]);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, Make<NoPlane>(p => p.mIsBuildOnAwake = true).mesh.triangles);

		Transform saved = Engine.Build(() =>
		{
			tk2dTileMap map = Make<tk2dTileMap>(m => { m.width = m.height = 2; });
			map.data.Layers = new[] { new tk2dRuntime.TileMap.LayerInfo { generateCollider = true } };
			GameObject layer = new GameObject("Ground");
			layer.transform.parent = map.transform;
			// The four tile entries yield exactly two batched sprites, ids 3 and 4.
			map.Layers = new[] { new tk2dRuntime.TileMap.Layer { gameObject = layer, tiles = new[] { 3, -1, -1, 0x01000004 } } };
			GameObject chunk = new GameObject("Chunk");
			chunk.transform.parent = layer.transform;
			chunk.transform.position = new Vector3(1f, 2f, 0f);
			chunk.AddComponent<MeshCollider>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
			// As in the editor before the scene is saved: Save; the scene's Awake then builds the colliders.
			NoTileMap tiles = new GameObject("Saved").AddComponent<NoTileMap>();
			tiles.Save();
			return tiles.transform;
		});
		tk2dStaticSpriteBatcher batch = saved.Find("Ground").GetComponent<tk2dStaticSpriteBatcher>();
		Assert.True(batch.builtSpriteCount == 2 && batch.flags == tk2dStaticSpriteBatcher.Flags.None);
		Assert.Equal(new[] { 3, 4 }, Array.ConvertAll(batch.batchedSprites, s => s.spriteId));
		// Index 3 in a 2-wide map is column 1, row 1, and the batched sprite's origin is (1, 1,
		// 0).
		Assert.Equal(new Vector3(1f, 1f, 0f), batch.batchedSprites[1].relativeMatrix.MultiplyPoint3x4(Vector3.zero));
		Transform col = batch.transform.Find("Col");
		MeshCollider built = col.GetComponent<MeshCollider>();
		// The rebuilt collider keeps the chunk's position (1, 2, 0). Its triangle with vertices
		// (0,0,0), (0,1,0) and (1,0,0) has bounds centred at (0.5, 0.5, 0).
		Assert.True(col.position == new Vector3(1f, 2f, 0f) && built.sharedMesh.triangles.Length == 3 && built.sharedMesh.bounds.center == new Vector3(0.5f, 0.5f, 0f));
		// A copy builds its own colliders from its own saved list and leaves the original's alone.
		Mesh mesh0 = built.sharedMesh;
		Transform copy = ((GameObject)UnityEngine.Object.Instantiate(saved.gameObject)).transform;
		Assert.True(mesh0 == built.sharedMesh && copy.Find("Ground/Col").GetComponent<MeshCollider>().sharedMesh.triangles.Length == 3);
	}

	[Fact]
	public void F7_UtilitiesTimeScalerAndAnimEvents()
	{
		Begin();
		NoTime t = NoTime.GetTime(3725.5f);
		// 3725.5 s is 1 h (3600 s) plus 125.5 s, which is 2 min 5 s, with 5 tenths and 0
		// hundredths left over.
		Assert.Equal(new[] { 1, 2, 5, 5, 0 }, new[] { t.mHours, t.mMinutes, t.mSeconds, t.mTenths, t.mHundreths });
		Assert.Equal(3725.5f, NoTime.GetFloat(t));
		// With three colours there are two spans of 0.5 each, so 0.25 lands midway between black
		// and white at grey 0.5.
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), NoUtil.GetColor(new[] { Color.black, Color.white, Color.red }, 0.25f));
		// GetMask(3) is the bit 1 << 3 = 8, and the inverse is its complement ~8.
		Assert.True(NoUtil.GetFloatString(12.345f, 2) == "12.34" && NoUtil.GetMaskInverse(NoUtil.GetMask(3)) == ~8);
		Assert.Equal(1, NoUtil.GetSide(Vector3.forward, Vector3.zero, Vector3.right, Vector3.up));
		Assert.Equal(new Vector3(1f, 1f, 0f), NoUtil.GetGroundSlideVelocity(Vector3.up, new Vector3(1f, -1f, 0f), 1f));
		// Arguments are joined with "|" and end with a newline, while an eleven-element call
		// prints "Too Many Parameters" instead.
		Assert.Equal("a|1|True\nToo Many Parameters\n", Out(() => { NoDebug.Log("a", 1, true); NoDebug.Log(new object[11]); }));
		XmlDocument xml = NoXML.GetXml("<data><coins>5</coins><coins>6</coins></data>");
		// Two matching nodes are listed, and a missing node reads as an empty string.
		Assert.True(NoXML.GetXmlNodeList("coins", xml).Count == 2 && NoXML.GetXmlNodeString("gems", xml) == "");

		// Scales time from 1 to 0.25 over 1 s; halfway through, the scale lies strictly between
		// the two.
		NoTimeScaler scaler = NoTimeScaler.Create(1f, 0.25f, 1f);
		scaler.StartScaling();
		Host.Wait(0.5f);
		Assert.InRange(Time.timeScale, 0.3f, 0.9f);
		// Stop jumps straight to the end value and clears mIsRunning.
		scaler.Stop();
		Assert.True(Time.timeScale == 0.25f && !scaler.mIsRunning);
		// Time running down to a stop still reaches the end of the scaling.
		scaler.StartScaling(1f, 0f, 0.5f);
		Host.Wait(0.6f);
		Assert.True(Time.timeScale == 0f && !scaler.mIsRunning);
		// Puts normal speed back so the rest of the test runs in real time.
		Time.timeScale = 1f;

		NoAnimEventListener listener = new GameObject("Anim").AddComponent<NoAnimEventListener>();
		string events = "";
		listener.HandleAnimEvent += () => events += "e";
		listener.HandleAnimEventInt += i => events += i;
		listener.HandleAnimEventString += s => events += s;
		// Animation events arrive as messages to the animated object, as Unity sends them.
		listener.SendMessage("OnAnimationEvent");
		// With the default type the integer passes straight through, giving "-1".
		listener.SendMessage("OnAnimationEventInt", -1);
		listener.mType = NoAnimEventListener.OverrideType.kString;
		listener.mString = new[] { "left", "right" };
		// With kString the integer is an index into mString, so 1 yields "right".
		listener.SendMessage("OnAnimationEventInt", 1);
		listener.SendMessage("OnAnimationEventString", "!");
		listener.mType = NoAnimEventListener.OverrideType.kFloat;
		listener.mFloat = new[] { 0.5f };
		// Index 0 picks 0.5 from mFloat, but this listener has no float handler, so nothing is
		// appended.
		listener.SendMessage("OnAnimationEventInt", 0);
		Assert.Equal("e-1right!", events);
		// A listener with only a typed handler still gets its value.
		NoAnimEventListener floats = new GameObject("AnimFloat").AddComponent<NoAnimEventListener>();
		floats.mType = NoAnimEventListener.OverrideType.kFloat;
		floats.mFloat = new[] { 0.5f, 2f };
		floats.HandleAnimEventFloat += f => events += f;
		// Index 1 selects 2 from mFloat, and it reaches the float handler even though the listener
		// has no untyped handler.
		floats.SendMessage("OnAnimationEventInt", 1);
		Assert.Equal("e-1right!2", events);
	}

	// F4 on the physics stand-in (tests/PhysicsTests.cs covers NoBounce, the buoyant sphere and trigger enter).
	[Fact]
	public void F4_PhysicsHelpersJointsAndJsonAnimation()
	{
		Begin();
		// The barrel is given a mass of 300 and a surface reported at height 3, where it should
		// come to float.
		NoBuoyantSphere barrel = Make<NoBuoyantSphere>(b => { b.transform.position = new Vector3(0f, 3f, 0f); b.gameObject.AddComponent<NoBuoyantForce>().rigidbody.mass = 300f; });
		barrel.HandleSurfaceInfoRequest += (Vector3 p, ref float height, ref Vector3 normal) => { height = 3f; normal = Vector3.up; };
		float pct = 0f;
		NoBuoyantVolume volume = Make<NoBuoyantVolume>(v => v.mOnBuoyancyUpdated = (p, f, body, submerged) => pct = submerged);
		volume.transform.position = new Vector3(0f, -2f, 0f);
		// The ball starts one unit above a floor box at the origin and falls onto it.
		GameObject ball = new GameObject("Ball", typeof(Rigidbody), typeof(SphereCollider), typeof(NoCollisionEvent));
		ball.transform.position = Vector3.up;
		new GameObject("Floor", typeof(BoxCollider));
		string seen = "";
		NoCollisionEvent e = ball.GetComponent<NoCollisionEvent>();
		e.HandleCollisionEnter += (go, c) => seen += "E" + c.gameObject.name;
		// Stay events are collapsed so that a run of them adds a single S.
		e.HandleCollisionStay += (go, c) => seen += seen.EndsWith("S") ? "" : "S";
		e.HandleCollisionExit += (go, c) => seen += "X";
		NoPickup pickup = NoPickup.Create(new NoPickupInfo(Color.red, 0.2f));
		// Activate replaces the red 0.2-radius info with green at radius 1, so the later pickup
		// reports radius 1.
		pickup.Activate(new NoPickupInfo(Color.green, 1f));
		pickup.pos = new Vector3(5f, 0f, 0f);
		GameObject car = new GameObject("Car", typeof(SphereCollider));
		car.AddComponent<Rigidbody>().isKinematic = true;
		car.transform.position = new Vector3(9f, 0f, 0f);
		string picked = "";
		NoPickup.OnPickup onPickup = (p, go) => picked += go.name + p.info.radius;
		// HandlePickup is static, so the handler is removed in the finally block to keep it from
		// reaching later tests.
		NoPickup.HandlePickup += onPickup;
		try
		{
			Frames(60);
			// Fully under water the force is the submerged volume times 1030 times 9.81, and the
			// submerged fraction is 1.
			Assert.True(pct == 1f && volume.IsUnderwater && Mathf.Approximately(volume.GetBuoyancyForce().y, volume.GetVolumeCompletelySubmerged() * 1030f * 9.81f));
			Assert.Equal("EFloorSX", seen);
			car.transform.position = new Vector3(6f, 0f, 0f);
			// At x = 6 the car reaches the pickup at x = 5 and triggers it once.
			Frames(2);
			pickup.Deactivate();
			car.transform.position = new Vector3(9f, 0f, 0f);
			Frames(2);
			// After Deactivate, driving the car onto the pickup again reports nothing.
			car.transform.position = new Vector3(5f, 0f, 0f);
			Frames(2);
		}
		finally { NoPickup.HandlePickup -= onPickup; }
		Assert.True(picked == "Car1" && !pickup.isActive && pickup.info == null);
		// The centre 0.2 above the surface y = 0: a cap 0.3 deep of the sphere is under water.
		volume.transform.position = new Vector3(0f, 0.2f, 0f);
		Frames(2);
		// For a cap of depth h = 0.3 on a radius r = 0.5 sphere, πh²(3r - h)/3 = 0.036π over the
		// sphere's 0.1667π gives 0.216.
		Assert.Equal(0.216f, pct, 3);
		volume.transform.position = new Vector3(0f, 2f, 0f);
		Frames(240);
		// With the volume above the surface there is no buoyant force.
		Assert.True(!volume.IsUnderwater && volume.GetBuoyancyForce() == Vector3.zero);
		Assert.InRange(barrel.transform.position.y, 2.5f, 4.5f);

		NoJointRig rig = Engine.Build(() =>
		{
			GameObject arm = new GameObject("Arm");
			GameObject lower = new GameObject("Lower");
			lower.transform.position = Vector3.up;
			NoJoint joint = arm.AddComponent<NoJoint>();
			GameObject upper = new GameObject("Upper", typeof(Rigidbody));
			upper.rigidbody.isKinematic = true;
			// The joint's parent and child are private fields, so Set writes them directly.
			Set(joint, "mParent", upper);
			Set(joint, "mChild", lower);
			return arm.AddComponent<NoJointRig>();
		});
		Rigidbody lower = GameObject.Find("Lower").rigidbody;
		// Building the scene names the joint after its child and gives the child a rigidbody.
		Assert.True(rig.GetComponent<NoJoint>().jointName == "Lower" && lower != null);
		// CreateRig makes an ArmRig root whose Lower control starts at the lower body's position.
		rig.SendMessage("CreateRig");
		Transform control = GameObject.Find("/ArmRig/Lower").transform;
		Assert.Equal(Vector3.up, control.position);
		control.rotation = Quaternion.Euler(0f, 0f, 30f);
		Frames(2);
		// The joint's drive target follows the control's 30-degree turn about z.
		Assert.Equal(control.rotation, rig.transform.Find("UpperLowerJoint").GetComponent<ConfigurableJoint>().targetRotation);
		// The kinematic upper body holds the joint, the joint holds the lower body at its offset under gravity, turned by the drive.
		Frames(60);
		Assert.True(lower.position == Vector3.up && lower.rotation == control.rotation);

		string data = Application.dataPath;
		// The recorder saves under dataPath, so it is pointed at the temp directory and restored
		// afterwards.
		Application.dataPath = Path.GetTempPath();
		try
		{
			Transform hand = new GameObject("Hand").transform;
			NoJointAnimation recorder = Make<NoJointAnimation>(a => { a.mIsRecording = true; a.mControls = new[] { hand }; a.mDir = "redline-anim"; a.mName = "Wave"; });
			recorder.mT = 1f;
			hand.rotation = Quaternion.Euler(0f, 0f, 90f);
			// Keys are added at t = 1 (90 degrees about z) and then at t = 0 (no turn).
			recorder.AddKey();
			recorder.mT = 0f;
			hand.rotation = Quaternion.identity;
			recorder.AddKey();
			recorder.SaveKeys();
			TextAsset file = new TextAsset { text = File.ReadAllText(Path.Combine(Path.GetTempPath(), "redline-anim", "Wave.txt")) };
			NoJointAnimation player = Make<NoJointAnimation>(a => { a.mControls = new[] { hand }; a.mAnimationFiles = new[] { file }; });
			player.mT = 0.5f;
			Frames(2);
			// At t = 0.5 the hand is turned 45 degrees, so its right axis points to (0.7071,
			// 0.7071, 0).
			Assert.True(Vector3.Distance(new Vector3(0.7071068f, 0.7071068f, 0f), hand.rotation * Vector3.right) < 1e-4f);
		}
		finally { Application.dataPath = data; }
	}
}
