// Stand-in for Unity's rendering types, written for this project: plain state holders (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Material() {}
		/// <summary>
		/// Only the color is copied, unlike Unity, which copies the source's shader and all of its
		/// properties.
		/// </summary>
		public Material(Material source) { color = source.color; }
	}


	public class Mesh : Object
	{
		/// <summary>
		/// These arrays are handed out by reference, so writing to an element changes the mesh
		/// directly; Unity's getters return copies that must be assigned back.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 face = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				for (int k = 0; k < 3; k++) n[triangles[i + k]] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}

		public void Optimize() {}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Unity's mesh property instantiates a private copy of the shared mesh on first access,
		/// but here it returns the shared mesh itself and creates one only when none is set.
		/// </summary>
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		bool mEnabled = true;
		public Material sharedMaterial;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		/// <summary>
		/// Unity's material property instantiates a copy of the shared material, but here it
		/// returns the shared one, so a change reaches every renderer that shares it.
		/// </summary>
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
	}

	public class MeshRenderer : Renderer {}

	public class TrailRenderer : Renderer
	{
		public float time;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public bool loop = true;
		public int particleCount;
		public int mEmitted;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		/// <summary>
		/// Emitted particles never expire in this stub, so particleCount only grows until Clear,
		/// unlike Unity, where it falls as particles die.
		/// </summary>
		public void Emit(int count) { mEmitted += count; particleCount += count; }
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();
		public string mPlaying;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				// An unknown name creates a new state with a default clip, unlike Unity, which
				// returns null.
				if (!mStates.TryGetValue(name, out state)) mStates[name] = state = new AnimationState { name = name, clip = new AnimationClip() };
				return state;
			}
		}

		/// <summary>
		/// Nothing advances time here, so isPlaying stays true until Stop, even for a clip that
		/// plays once, unlike Unity.
		/// </summary>
		public bool isPlaying { get { return mPlaying != null; } }
		public bool Play() { mPlaying = clip != null ? clip.name : ""; return true; }
		public bool Play(string name) { mPlaying = name; this[name].time = 0f; this[name].enabled = true; return true; }
		public void Stop() { mPlaying = null; }
		public void Stop(string name) { if (mPlaying == name) mPlaying = null; }
	}

	public class TextAsset : Object
	{
		public string text = "";
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}


	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Orthographic projection from the camera's transform: viewport (0..1) <-> world.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			// The orthographic flag is never read, so a perspective camera still projects
			// orthographically here, unlike Unity.
			Vector3 local = new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) {}
		public static void DrawSphere(Vector3 center, float radius) {}
		public static void DrawWireSphere(Vector3 center, float radius) {}
	}

	public static class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) {}
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) {}
	}

	public sealed class GUILayoutOption {}

	// Immediate-mode GUI: a button answers true for one OnGUI pass when the host taps its label.
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) {}
		public static void EndHorizontal() {}
		public static void Box(string text, params GUILayoutOption[] options) {}
		public static bool Button(string text, params GUILayoutOption[] options) { return Engine.sGuiButtonTapped(text); }
	}
}
