// Stand-in for Unity's GameObject, written for this project: components, activation, tags and look-ups.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mIsKept;
		Transform mTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.Register(this);
			AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return mTransform; } }

		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return mActiveSelf && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			mActiveSelf = value;
			Engine.Refresh(this);
		}


		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour) Serialized(c);
			c.mGameObject = this;
			c.mIsTemplate = mIsTemplate;
			if (c is Transform) mTransform = (Transform)c;
			mComponents.Add(c);
			Engine.Added(c);
			return c;
		}

		// As Unity's serializer makes them: serialized arrays and lists start empty, never null.
		static void Serialized(Component c)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool isList = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
					if (!(f.FieldType.IsArray || isList) || f.GetValue(c) != null || f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(c, isList ? Activator.CreateInstance(f.FieldType) : Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
			}
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c) && !c.mIsDestroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mIsDestroyed) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(mTransform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			found.AddRange(t.gameObject.GetComponents<T>());
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, found);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in mComponents.ToArray()) Engine.Send(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.sObjects.ToArray())
			{
				if (go.mIsDestroyed || !go.activeInHierarchy) continue;
				// A path with '/' matches only when it starts with '/' and a root object's name,
				// so a relative path such as "Arm/Hand" finds nothing here, whereas Unity finds
				// it.
				if (name.Contains("/"))
				{
					if (go.transform.parent == null && name.StartsWith("/" + go.name + "/"))
					{
						Transform t = go.transform.Find(name.Substring(go.name.Length + 2));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}

	}
}
