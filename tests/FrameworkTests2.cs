using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Xunit;

public partial class FrameworkTests
{
	static GameObject Named<T>(string name, Action<T> set) where T : Component
	{
		GameObject go = new GameObject(name);
		set(go.AddComponent<T>());
		return go;
	}

	[Fact]
	public void PoolsHandOutInactiveCopiesTakeThemBackAndGameManagerRelaysEvents()
	{
		Begin();
		Engine.RegisterResource("Pool/Coin", () => Named<NoPoolInstance>("Coin", p => p.mInstanceCount = 2));
		Engine.RegisterResource("Ball", () => new GameObject("Ball"));
		NoPool pool = Stat<NoPool>(p => p.mResourceDir = "Pool");
		Assert.Equal(new List<string> { "Coin" }, pool.GetPrefabNames());
		GameObject a = pool.GetGameObject("Coin");
		GameObject b = pool.GetGameObject("Coin");
		a.SetActive(true);
		b.SetActive(true);
		Assert.Null(pool.GetGameObject("Coin", false));
		GameObject c = pool.GetGameObject("Coin");
		Assert.Equal(new[] { "Coin", "Coin", "Coin" }, new[] { a.name, b.name, c.name });
		Assert.Equal(3, pool.GetActiveCount("Coin"));
		a.GetComponent<NoPoolInstance>().ReturnToPool();
		Assert.False(a.activeSelf);
		Assert.Equal(2, pool.GetActiveCount("Coin"));
		Assert.Same(b, pool.GetActiveGameObject(0, "Coin"));
		Assert.Same(a, pool.GetGameObject("Coin"));
		Assert.Null(pool.GetGameObject("Gem"));

		NoGameObjectPool balls = Stat<NoGameObjectPool>(p => { p.mPrefab = (GameObject)Resources.Load("Ball"); p.mCount = 2; });
		Assert.Same(balls, NoGameObjectPool.Find("Ball"));
		Assert.Same(balls, NoGameObjectPool.Find("NoGameObjectPool", NoGameObjectPool.FindType.kGameObjectName));
		balls.GetGameObject().SetActive(true);
		GameObject ball = balls.GetGameObject();
		Assert.Equal("Ball", ball.name);
		ball.SetActive(true);
		Assert.Null(balls.GetGameObject());

		NoGameManager manager = new GameObject("Manager").AddComponent<NoGameManager>();
		Assert.True(new GameObject("Second").AddComponent<NoGameManager>() == null);
		manager.mGuiCamera = Cam().camera;
		Assert.Equal(new Vector3(7.5f, 0f, 0f), manager.screenRight);
		string heard = "";
		manager.HandleGameMessage += args => heard += args[0] + "," + args[1];
		manager.HandleTriggerEnter += (go, col) => heard += ";" + go.name + "," + col.name;
		manager.HandleFini += () => heard += ";fini";
		manager.FireGameMessage("crash", 3);
		manager.FireTriggerEnter(a, ball.AddComponent<SphereCollider>());
		UnityEngine.Object.DestroyImmediate(manager.gameObject);
		Assert.Equal("crash,3;Coin,Ball;fini", heard);
	}

	[Fact]
	public void PlaneBuildsAGridMeshAndTileMapBatchesTilesAndBuildsItsMeshColliders()
	{
		Begin();
		NoPlane plane = NoPlane.Create("Plane", 3, 2, 2f, NoPlane.TriangleDir.kRightLeft);
		Mesh mesh = plane.meshFilter.mesh;
		Assert.Same(plane.mesh, mesh);
		Assert.NotNull(plane.meshRenderer);
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 2), new Vector3(2, 0, 0), new Vector3(2, 0, 2), new Vector3(4, 0, 0), new Vector3(4, 0, 2) }, mesh.vertices);
		Assert.Equal(new[] { 0, 1, 3, 3, 2, 0, 2, 3, 5, 5, 4, 2 }, mesh.triangles);
		Assert.All(mesh.normals, n => Assert.Equal(Vector3.up, n));
		Assert.Equal(4f, plane.GetColumnX(2));
		plane.SetUVScaleOneToOne();
		Assert.Equal(new Vector2(1f, 1f), mesh.uv[5]);
		NoPlane awake = Stat<NoPlane>(p => p.mIsBuildOnAwake = true);
		Assert.Equal(4, awake.mesh.vertices.Length);
		Assert.Equal(new[] { 0, 1, 2, 2, 1, 3 }, awake.mesh.triangles);

		GameObject map = Engine.Build(() =>
		{
			tk2dTileMap tiles = Named<tk2dTileMap>("Map", m => { }).GetComponent<tk2dTileMap>();
			tiles.width = 2;
			tiles.height = 2;
			tiles.data.Layers = new[] { new tk2dRuntime.TileMap.LayerInfo { generateCollider = true } };
			GameObject layer = new GameObject("Ground");
			layer.transform.parent = tiles.transform;
			tiles.Layers = new[] { new tk2dRuntime.TileMap.Layer { gameObject = layer, tiles = new[] { 3, -1, -1, 0x01000004 } } };
			GameObject chunk = new GameObject("Chunk");
			chunk.transform.parent = layer.transform;
			chunk.transform.position = new Vector3(1f, 2f, 0f);
			chunk.AddComponent<MeshCollider>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right }, triangles = new[] { 0, 1, 2 } };
			// As in the editor before the scene is saved: Save, then the scene's Awake builds the colliders.
			GameObject saved = new GameObject("Saved");
			saved.AddComponent<NoTileMap>().Save();
			return saved;
		});
		tk2dStaticSpriteBatcher batch = map.transform.Find("Ground").GetComponent<tk2dStaticSpriteBatcher>();
		Assert.Equal(2, batch.builtSpriteCount);
		Assert.Equal(new[] { 3, 4 }, Array.ConvertAll(batch.batchedSprites, s => s.spriteId));
		Assert.Equal(tk2dStaticSpriteBatcher.Flags.None, batch.flags);
		Assert.Equal(new Vector3(1f, 1f, 0f), batch.batchedSprites[1].relativeMatrix.MultiplyPoint3x4(Vector3.zero));
		Transform col = batch.transform.Find("Col");
		Assert.Equal(new Vector3(1f, 2f, 0f), col.position);
		MeshCollider built = col.GetComponent<MeshCollider>();
		Assert.Equal(new[] { 0, 1, 2 }, built.sharedMesh.triangles);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0f), built.sharedMesh.bounds.center);
	}

	[Fact]
	public void UtilitiesConvertTimesColorsNumbersVectorsXmlScaleTimeAndRelayAnimEvents()
	{
		Begin();
		NoTime t = NoTime.GetTime(3725.5f);
		Assert.Equal(new[] { 1, 2, 5, 5, 0 }, new[] { t.mHours, t.mMinutes, t.mSeconds, t.mTenths, t.mHundreths });
		Assert.Equal(3725.5f, NoTime.GetFloat(t));
		Assert.Equal(new Color(1f, 0f, 0f, 1f), NoUtil.GetColor(255, 0, 0, 255));
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), NoUtil.GetColor(new[] { Color.black, Color.white, Color.red }, 0.25f));
		Assert.Equal(Color.red, NoUtil.GetColor(new[] { Color.black, Color.white, Color.red }, 1f));
		Assert.Equal("1,234,567", NoUtil.GetComaSeperatedValue("1234567"));
		Assert.Equal("12.34", NoUtil.GetFloatString(12.345f, 2));
		Assert.Equal(~8, NoUtil.GetMaskInverse(NoUtil.GetMask(3)));
		int[] order = NoUtil.GetRandomIndexes(5);
		Array.Sort(order);
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, order);
		Assert.Equal(1, NoUtil.GetSide(Vector3.forward, Vector3.zero, Vector3.right, Vector3.up));
		Assert.Equal(new Vector3(1f, 1f, 0f), NoUtil.GetGroundSlideVelocity(Vector3.up, new Vector3(1f, -1f, 0f), 1f));
		Assert.Equal(Vector3.down, NoUtil.GetGroundDownSlopeNormal(Vector3.right));
		Assert.True(Vector3.Distance(new Vector3(0.7071068f, -0.7071068f, 0f), NoUtil.GetGroundDownSlopeNormal(new Vector3(1f, 1f, 0f).normalized)) < 1e-5f);
		Assert.True(Vector3.Distance(Vector3.forward, NoUtil.OrientToGround(Vector3.up, Vector3.forward, Vector3.right) * Vector3.forward) < 1e-5f);
		Transform shaken = new GameObject("Shaken").transform;
		NoUtil.Shake(0f, 2f, 0f, 0.5f, shaken, Vector3.one);
		Assert.Equal(new Vector3(1f, 1f + 2f * Mathfx.Bounce(0.5f), 1f), shaken.position);

		string log = FrameworkTests.Out(() => { NoDebug.Log("a", 1, true); NoDebug.Log(new object[11]); });
		Assert.Equal("a|1|True\nToo Many Parameters\n", log.Replace("\r", ""));
		Engine.sGuiButtonTapped = label => label == "Reset";
		Assert.True(NoDebug.GuiButton(100, 40, "Reset") && !NoDebug.GuiButton(100, 40, "Quit"));

		XmlDocument xml = NoXML.GetXml("<data><coins>5</coins><coins>6</coins></data>");
		Assert.Equal("5", NoXML.GetXmlNodeString("coins", xml));
		Assert.Equal(2, NoXML.GetXmlNodeList("coins", xml).Count);
		Assert.Equal("", NoXML.GetXmlNodeString("gems", xml));
		Assert.Null(NoXML.GetXml("<data>"));

		NoTimeScaler scaler = NoTimeScaler.Create(1f, 0.25f, 1f);
		scaler.StartScaling();
		Host.Wait(0.5f);
		Assert.InRange(Time.timeScale, 0.3f, 0.9f);
		scaler.Stop();
		Assert.Equal(0.25f, Time.timeScale);
		scaler.StartScaling(0.25f, 1f, 0.5f);
		Host.Wait(2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(scaler.mIsRunning);

		NoAnimEventListener listener = new GameObject("Anim").AddComponent<NoAnimEventListener>();
		string events = "";
		listener.HandleAnimEvent += () => events += "e";
		listener.HandleAnimEventInt += i => events += i;
		listener.HandleAnimEventString += s => events += s;
		listener.SendMessage("OnAnimationEvent");
		listener.SendMessage("OnAnimationEventInt", -1);
		listener.mType = NoAnimEventListener.OverrideType.kString;
		listener.mString = new[] { "left", "right" };
		listener.SendMessage("OnAnimationEventInt", 1);
		listener.SendMessage("OnAnimationEventString", "!");
		Assert.Equal("e-1right!", events);
	}
}
