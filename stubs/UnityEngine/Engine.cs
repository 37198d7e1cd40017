// Stand-in for Unity's player loop, written for this project: lifecycle messages, frames, coroutines,
// invokes, destruction, Resources templates and level loading. The host program drives it (host-facing, not Unity's API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Component> sComponents = new List<Component>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<InvokeCall> sInvokes = new List<InvokeCall>();
		static List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Func<GameObject>> sLevels = new Dictionary<string, Func<GameObject>>();
		internal static List<string> sLevelNames = new List<string>();
		static Dictionary<string, Func<Object>> sResourceBuilders = new Dictionary<string, Func<Object>>();
		internal static List<string> sResourcePaths = new List<string>();
		static Dictionary<string, Object> sTemplates = new Dictionary<string, Object>();
		static Dictionary<Object, Func<Object>> sTemplateBuilders = new Dictionary<Object, Func<Object>>();
		static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static List<Component> sBuilt;
		static bool sIsBuildingTemplate;
		static string sPendingLevel;
		static float sFixedTime;

		public static string sLoadedLevelName = "";
		internal static Action sNetworkPoll;
		public static Func<string, bool> sGuiButtonTapped = label => false;

		class InvokeCall
		{
			public MonoBehaviour mOwner;
			public string mMethodName;
			public float mTime;
			public float mRepeat;
		}

		// Host-facing: registration.

		public static void RegisterLevel(string name, Func<GameObject> builder)
		{
			if (!sLevels.ContainsKey(name)) sLevelNames.Add(name);
			sLevels[name] = builder;
		}

		public static void RegisterResource(string path, Func<Object> builder)
		{
			if (!sResourceBuilders.ContainsKey(path)) sResourcePaths.Add(path);
			sResourceBuilders[path] = builder;
			sTemplates.Remove(path);
		}

		// Resets the whole world (tests start each from nothing).
		public static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray()) DestroyTree(go);
			sObjects.Clear();
			sComponents.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroyQueue.Clear();
			sLevels.Clear();
			sLevelNames.Clear();
			sResourceBuilders.Clear();
			sResourcePaths.Clear();
			sTemplates.Clear();
			sTemplateBuilders.Clear();
			sPendingLevel = null;
			sLoadedLevelName = "";
			sFixedTime = 0f;
			Physics.sContacts.Clear();
			sGuiButtonTapped = label => false;
			Time.Reset();
			Input.Reset();
		}

		// Builds live objects: their Awakes wait until the builder returns, then run in creation order.
		public static T Build<T>(Func<T> builder) where T : Object
		{
			List<Component> outer = sBuilt;
			sBuilt = new List<Component>();
			T result;
			try { result = builder(); }
			finally
			{
				List<Component> built = sBuilt;
				sBuilt = outer;
				if (outer != null) outer.AddRange(built);
				else foreach (Component c in built) RefreshComponent(c);
			}
			return result;
		}

		internal static Object LoadResource(string path)
		{
			Object template;
			if (sTemplates.TryGetValue(path, out template)) return template;
			Func<Object> builder;
			if (!sResourceBuilders.TryGetValue(path, out builder)) return null;
			bool wasTemplate = sIsBuildingTemplate;
			sIsBuildingTemplate = true;
			try { template = builder(); }
			finally { sIsBuildingTemplate = wasTemplate; }
			template.mIsTemplate = true;
			sTemplates[path] = template;
			sTemplateBuilders[template] = builder;
			return template;
		}

		internal static Object[] LoadAllResources(string folder)
		{
			string prefix = folder.TrimEnd('/') + "/";
			List<Object> found = new List<Object>();
			foreach (string path in sResourcePaths.ToArray())
			{
				if (path.StartsWith(prefix) || folder == "") found.Add(LoadResource(path));
			}
			return found.ToArray();
		}

		internal static void Register(GameObject go)
		{
			if (sIsBuildingTemplate) go.mIsTemplate = true;
			else sObjects.Add(go);
		}

		internal static void Added(Component c)
		{
			if (c.mIsTemplate) return;
			sComponents.Add(c);
			if (sBuilt != null) sBuilt.Add(c);
			else RefreshComponent(c);
		}

		// Activation: Awake once when first active, OnEnable/OnDisable as the component's state changes.
		internal static void Refresh(Component c)
		{
			if (sBuilt == null) RefreshComponent(c);
		}

		internal static void Refresh(GameObject go)
		{
			if (sBuilt != null || go.mIsTemplate) return;
			foreach (Component c in go.mComponents.ToArray()) RefreshComponent(c);
			foreach (Transform child in go.transform.mChildren.ToArray()) Refresh(child.gameObject);
		}

		static void RefreshComponent(Component c)
		{
			if (c.mIsDestroyed || c.mIsTemplate) return;
			bool isActive = c.mGameObject.activeInHierarchy;
			if (isActive && !c.mIsAwake)
			{
				c.mIsAwake = true;
				Send(c, "Awake", null);
			}
			bool isEnabled = isActive && c.IsEnabledSelf && c.mIsAwake;
			if (isEnabled == c.mIsEnabledCalled || c.mIsDestroyed) return;
			c.mIsEnabledCalled = isEnabled;
			if (!isActive) StopCoroutines(c as MonoBehaviour, null);
			Send(c, isEnabled ? "OnEnable" : "OnDisable", null);
		}

		// Messages, found by name (private ones too) on the components that declare them.
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (sMethods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
				}
			}
			sMethods[key] = m;
			return m;
		}

		internal static object Call(Component c, string name, object value)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfoThrow(e.InnerException);
				return null;
			}
		}

		static void ExceptionDispatchInfoThrow(Exception e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw(); }

		public static void Send(Component c, string name, object value)
		{
			if (!(c is MonoBehaviour) || c.mIsDestroyed) return;
			IEnumerator routine = Call(c, name, value) as IEnumerator;
			if (routine != null) StartCoroutine((MonoBehaviour)c, routine);
		}

		// Sends a message to every live component that declares it.
		public static void SendToAll(string name, object value)
		{
			foreach (Component c in sComponents.ToArray())
			{
				if (c.mIsAwake && !c.mIsDestroyed) Send(c, name, value);
			}
		}

		// Host-facing: one frame of realDeltaTime seconds.
		public static void Step(float realDeltaTime)
		{
			Time.BeginFrame(realDeltaTime);
			if (sNetworkPoll != null) sNetworkPoll();
			global::PluginEvents.Flush();
			StartPending();
			sFixedTime += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (sFixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				sFixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Simulate();
				ResumeCoroutines(typeof(WaitForFixedUpdate));
			}
			Time.deltaTime = frameDelta;
			CallAll("Update");
			ResumeCoroutines(null);
			RunInvokes();
			CallAll("LateUpdate");
			// OnGUI runs once per frame here, while Unity calls it several times a frame, once for
			// each GUI event such as layout and repaint.
			CallAll("OnGUI");
			ResumeCoroutines(typeof(WaitForEndOfFrame));
			EndFrame();
			Input.EndFrame();
		}

		static void StartPending()
		{
			foreach (Component c in sComponents.ToArray())
			{
				if (!c.mIsStarted && c.mIsEnabledCalled && !c.mIsDestroyed)
				{
					c.mIsStarted = true;
					Send(c, "Start", null);
				}
			}
		}

		static void CallAll(string name)
		{
			foreach (Component c in sComponents.ToArray())
			{
				if (c.mIsEnabledCalled && !c.mIsDestroyed && c.mIsStarted && c.mGameObject.activeInHierarchy) Send(c, name, null);
			}
		}

		// Destruction at the end of the frame, then a pending level load.
		internal static void QueueDestroy(Object obj, float delay)
		{
			sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> entry in sDestroyQueue.ToArray())
			{
				if (entry.Value > Time.time) continue;
				sDestroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			if (sPendingLevel != null)
			{
				string level = sPendingLevel;
				sPendingLevel = null;
				LoadLevelNow(level);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			// A Transform passed here takes its whole GameObject with it, where Unity refuses to
			// destroy a Transform and logs an error telling you to destroy the game object
			// instead.
			if (go != null)
			{
				if (go.transform.parent != null) go.transform.parent.mChildren.Remove(go.transform);
				DestroyTree(go);
			}
			else if (c is Transform) DestroyNow(c.gameObject);
			else if (c != null)
			{
				DestroyComponent(c);
				c.mGameObject.mComponents.Remove(c);
			}
			else obj.mIsDestroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.mChildren.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.mComponents.ToArray()) DestroyComponent(c);
			go.mIsDestroyed = true;
			sObjects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.mIsDestroyed) return;
			if (c.mIsEnabledCalled)
			{
				c.mIsEnabledCalled = false;
				Send(c, "OnDisable", null);
			}
			if (c.mIsAwake) Send(c, "OnDestroy", null);
			StopCoroutines(c as MonoBehaviour, null);
			CancelInvoke(c as MonoBehaviour, null);
			c.mIsDestroyed = true;
			sComponents.Remove(c);
		}

		// Levels.
		internal static void LoadLevel(string name)
		{
			if (!sLevels.ContainsKey(name)) throw new ArgumentException("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			sPendingLevel = name;
		}

		public static void LoadLevelNow(string name)
		{
			Func<GameObject> builder;
			if (!sLevels.TryGetValue(name, out builder)) throw new ArgumentException("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.transform.parent == null && !go.mIsKept && !go.mIsDestroyed) DestroyNow(go);
			}
			sLoadedLevelName = name;
			Build(builder);
			SendToAll("OnLevelWasLoaded", sLevelNames.IndexOf(name));
		}

		// Instantiate: a template is built again by its builder; a live object is copied.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Object copy;
			Func<Object> builder;
			Component originalComponent = original as Component;
			Object root = originalComponent != null ? originalComponent.gameObject : original;
			if (sTemplateBuilders.TryGetValue(root, out builder)) copy = Build(() => Place(builder(), position, rotation));
			else if (root is GameObject) copy = Build(() => Place(Clone((GameObject)root), position, rotation));
			else copy = root.ShallowCopy();
			copy.name = root.name + "(Clone)";
			copy.mIsTemplate = false;
			if (originalComponent != null) return ((GameObject)copy).mComponents[originalComponent.gameObject.mComponents.IndexOf(originalComponent)];
			return copy;
		}

		static Object Place(Object obj, Vector3? position, Quaternion? rotation)
		{
			GameObject go = obj as GameObject;
			if (go != null && position.HasValue) go.transform.position = position.Value;
			if (go != null && rotation.HasValue) go.transform.rotation = rotation.Value;
			return obj;
		}

		static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(original, null, map);
			foreach (Object c in map.Values)
			{
				if (c is Component && !(c is Transform)) Remap(c, map);
			}
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			map[original] = copy;
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.mActiveSelf = original.mActiveSelf;
			Transform t = copy.transform;
			map[original.transform] = t;
			t.SetParent(parent, false);
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			foreach (Component c in original.mComponents)
			{
				if (c is Transform) continue;
				Component cc = (Component)c.ShallowCopy();
				cc.mGameObject = copy;
				cc.mIsAwake = cc.mIsEnabledCalled = cc.mIsStarted = cc.mIsTemplate = false;
				copy.mComponents.Add(cc);
				map[c] = cc;
				Added(cc);
			}
			foreach (Transform child in original.transform.mChildren) CloneTree(child.gameObject, t, map);
			return copy;
		}

		static void Remap(Object c, Dictionary<Object, Object> map)
		{
			for (Type type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				// Every instance field below Component is carried over, private and non-serialized
				// ones too, with arrays and lists cloned and references into the tree remapped;
				// Unity's Instantiate copies only serialized fields this way.
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) f.SetValue(c, Copy(f.GetValue(c), map));
			}
		}

		static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// As Unity copies serialized values: arrays, lists and [Serializable] objects anew, references into the tree to the copy's own.
		static object Copy(object value, Dictionary<Object, Object> map)
		{
			Object target;
			if (value is Object) return map.TryGetValue((Object)value, out target) ? target : value;
			if (value is Array)
			{
				Array array = (Array)((Array)value).Clone();
				if (array.GetType().GetElementType().IsValueType) return array;
				for (int i = 0; i < array.Length; i++) array.SetValue(Copy(array.GetValue(i), map), i);
				return array;
			}
			Type type = value == null ? null : value.GetType();
			if (type != null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Copy(item, map));
				return list;
			}
			if (type == null || !type.IsClass || type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
			object copy = sMemberwiseClone.Invoke(value, null);
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, Copy(f.GetValue(copy), map));
			return copy;
		}

		// Coroutines.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			// A null routine gives null here with nothing raised, where Unity's StartCoroutine
			// throws a NullReferenceException saying the routine is null.
			if (routine == null) return null;
			Coroutine c = new Coroutine();
			c.mOwner = owner;
			c.mStack.Push(routine);
			sCoroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (c.mStack.Count > 0 && !c.mIsDone)
			{
				IEnumerator top = c.mStack.Peek();
				if (!top.MoveNext())
				{
					c.mStack.Pop();
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator)
				{
					c.mStack.Push((IEnumerator)wait);
					continue;
				}
				if (wait is WaitForSeconds) wait = Time.time + ((WaitForSeconds)wait).mSeconds;
				c.mWait = wait;
				c.mWaitFrame = Time.frameCount;
				return;
			}
			Finish(c);
		}

		static void Finish(Coroutine c)
		{
			c.mIsDone = true;
			sCoroutines.Remove(c);
		}

		static bool IsReady(Coroutine c, Type phase)
		{
			object wait = c.mWait;
			if (phase != null) return wait != null && wait.GetType() == phase;
			if (c.mWaitFrame == Time.frameCount) return false;
			if (wait == null) return true;
			if (wait is float) return Time.time >= (float)wait;
			if (wait is Coroutine) return ((Coroutine)wait).mIsDone;
			if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
			return !(wait is WaitForEndOfFrame || wait is WaitForFixedUpdate);
		}

		static void ResumeCoroutines(Type phase)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mIsDone || !IsReady(c, phase)) continue;
				if (c.mOwner is not null && (c.mOwner.mIsDestroyed || !c.mOwner.mGameObject.activeInHierarchy)) { Finish(c); continue; }
				Advance(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			if (owner is null) return;
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (ReferenceEquals(c.mOwner, owner) && (methodName == null || c.mMethodName == methodName)) Finish(c);
			}
		}

		// Invoke on scaled time.
		internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeat)
		{
			sInvokes.Add(new InvokeCall { mOwner = owner, mMethodName = methodName, mTime = Time.time + time, mRepeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			if (owner is null) return;
			sInvokes.RemoveAll(i => ReferenceEquals(i.mOwner, owner) && (methodName == null || i.mMethodName == methodName));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in sInvokes.ToArray())
			{
				if (call.mTime > Time.time || !sInvokes.Contains(call)) continue;
				if (call.mRepeat >= 0f) call.mTime += Math.Max(call.mRepeat, 0.0001f);
				else sInvokes.Remove(call);
				// A method name the owner lacks is skipped silently here, because Call returns
				// null for it, while Unity logs an error that the invoked method couldn't be
				// called.
				if (!call.mOwner.mIsDestroyed) Send(call.mOwner, call.mMethodName, null);
			}
		}
	}

	// A yield that waits while keepWaiting is true (used by WWW).
	public abstract class CustomYieldInstruction : YieldInstruction
	{
		/// <summary>
		/// In Unity this class implements IEnumerator, with MoveNext returning keepWaiting; here it
		/// does not, and the engine only reads keepWaiting once per frame after Update.
		/// </summary>
		public abstract bool keepWaiting { get; }
	}
}
