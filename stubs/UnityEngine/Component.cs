// Stand-in for Unity's Component, Behaviour and MonoBehaviour, written for this project.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mIsAwake;
		internal bool mIsEnabledCalled;
		internal bool mIsStarted;

		/// <summary>
		/// Once the component is destroyed this still returns its old GameObject, and transform and
		/// name go on working through it, where Unity throws a MissingReferenceException.
		/// </summary>
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value) { mGameObject.SendMessage(methodName, value); }

		internal virtual bool IsEnabledSelf { get { return true; } }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				Engine.Refresh(this);
			}
		}

		internal override bool IsEnabledSelf { get { return mEnabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// On an inactive GameObject the routine still runs up to its first yield here, and the
		/// engine drops it at a later resume; Unity refuses with an error that the game object is
		/// inactive and runs none of it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			Coroutine c = Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, value));
			if (c != null) c.mMethodName = methodName;
			return c;
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }


		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }


	}

	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal string mMethodName;
		internal System.Collections.Generic.Stack<IEnumerator> mStack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object mWait;
		internal int mWaitFrame;
		internal bool mIsDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	public sealed class WaitForFixedUpdate : YieldInstruction {}
}
