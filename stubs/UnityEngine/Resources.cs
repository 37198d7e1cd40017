// Stand-in for Unity's Resources, written for this project: templates from builders that the host registers by path.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }

		public static Object Load(string path, Type type)
		{
			Object found = Engine.LoadResource(path);
			return type.IsInstanceOfType(found) ? found : null;
		}

		public static Object[] LoadAll(string path) { return Engine.LoadAllResources(path); }

		public static void UnloadAsset(Object asset) {}

		public static void UnloadUnusedAssets() {}
	}
}
