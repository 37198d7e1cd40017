// Stand-in for Unity's Input, written for this project: touches, mouse, keys and acceleration that the host sets for the coming frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>
	/// Holds only a few of Unity's Touch members, as public fields where Unity exposes read-only
	/// properties.
	/// </summary>
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		static List<Touch> sTouches = new List<Touch>();
		static HashSet<KeyCode> sKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> sKeysUp = new HashSet<KeyCode>();
		static bool[] sButtons = new bool[3];
		static bool[] sButtonsDown = new bool[3];
		static bool[] sButtonsUp = new bool[3];
		static bool sIsTouchMouse;

		/// <summary>
		/// This is a settable field here, while Unity's Input.mousePosition is a read-only
		/// property.
		/// </summary>
		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);

		public static int touchCount { get { return sTouches.Count; } }
		public static Touch GetTouch(int index) { return sTouches[index]; }

		public static bool GetKey(KeyCode key) { return sKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return sKeysUp.Contains(key); }

		public static bool GetMouseButton(int button) { return sButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return sButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return sButtonsUp[button]; }

		// Host-facing: the state of the coming frame.
		public static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown && sKeys.Add(key)) sKeysDown.Add(key);
			if (!isDown && sKeys.Remove(key)) sKeysUp.Add(key);
		}

		public static void SetMouseButton(int button, bool isDown)
		{
			if (isDown && !sButtons[button]) sButtonsDown[button] = true;
			if (!isDown && sButtons[button]) sButtonsUp[button] = true;
			sButtons[button] = isDown;
		}

		public static void SetTouches(params Touch[] touches)
		{
			sTouches.Clear();
			sTouches.AddRange(touches);
			// The first touch also drives mouse button 0 and mousePosition, as Unity's simulateMouseWithTouches (on by default).
			if (touches.Length == 0 && !sIsTouchMouse) return;
			sIsTouchMouse = touches.Length > 0;
			if (sIsTouchMouse) mousePosition = touches[0].position;
			SetMouseButton(0, sIsTouchMouse);
		}

		internal static void EndFrame()
		{
			sKeysDown.Clear();
			sKeysUp.Clear();
			for (int i = 0; i < sButtons.Length; i++) sButtonsDown[i] = sButtonsUp[i] = false;
		}

		internal static void Reset()
		{
			EndFrame();
			sKeys.Clear();
			sTouches.Clear();
			sIsTouchMouse = false;
			sButtons = new bool[3];
			mousePosition = Vector3.zero;
			acceleration = new Vector3(0f, 0f, -1f);
		}
	}

	/// <summary>
	/// Holds only a subset of Unity's key codes.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
	}
}
