// Stand-in for Unity's Transform, written for this project: a real hierarchy with local and world poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (mParent is not null) mParent.mChildren.Remove(this);
			mParent = newParent;
			if (newParent is not null) newParent.mChildren.Add(this);
			// Only the world position and rotation are kept, and localScale is left as it was,
			// whereas Unity also keeps the world scale as far as it can.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			Engine.Refresh(gameObject);
		}

		public Transform root { get { return mParent is null ? this : mParent.root; } }
		public int childCount { get { return mChildren.Count; } }
		public Transform GetChild(int index) { return mChildren[index]; }
		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

		public Transform Find(string path)
		{
			Transform t = this;
			if (path.StartsWith("/"))
			{
				path = path.Substring(1);
				string top = path.Split('/')[0];
				t = null;
				foreach (GameObject go in Engine.sObjects)
				{
					if (!go.mIsDestroyed && go.transform.mParent is null && go.name == top) { t = go.transform; break; }
				}
				if (t is null) return null;
				path = path.Length > top.Length ? path.Substring(top.Length + 1) : "";
			}
			if (path == "") return t;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.mChildren)
				{
					if (!c.mIsDestroyed && c.name == part) { next = c; break; }
				}
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return mParent is null ? local : mParent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return mParent is null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = mParent is null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent is null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent is null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return mParent is null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

	}
}
