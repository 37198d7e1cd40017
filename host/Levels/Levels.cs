// The host's scene and Resources builders: the plainest objects the scripts look up, wired as the scenes were.
using System;
using UnityEngine;

public static partial class Levels
{
	public static void Register()
	{
		RegisterMenus();
		RegisterGame();
	}

	static partial void RegisterMenus();
	static partial void RegisterGame();

	// A new GameObject under a parent (or at the top), at a local position.
	public static GameObject Node(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Node(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = Node(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A component added and set up in one step.
	public static T Add<T>(GameObject go, Action<T> setup) where T : Component
	{
		T c = go.AddComponent<T>();
		if (setup != null) setup(c);
		return c;
	}
}
