// Stand-in for Unity's physics step, written for this project: bodies integrated under forces and gravity,
// joints holding bodies at their offset or on their drives' springs, and trigger/collision Enter/Stay/Exit
// messages from pairwise overlap tests. No collision response. The engine stand-in calls Simulate after each FixedUpdate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		internal static Dictionary<long, Contact> sContacts = new Dictionary<long, Contact>();

		internal class Contact
		{
			public Collider mA, mB;
			public Rigidbody mBodyA, mBodyB;
			public bool mIsTrigger;
		}

		class Shape
		{
			public Collider mCollider;
			public Rigidbody mBody;
			public bool mIsBox;
			public Vector3 mA, mB;
			public float mRadius;
			public Vector3[] mAxes;
			public Vector3 mExtents;
		}

		public static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			Component[] all = Engine.sComponents.ToArray();
			foreach (Component c in all)
			{
				Rigidbody body = c as Rigidbody;
				if (body is not null && !body.isKinematic && c.gameObject.activeInHierarchy) Integrate(body, dt);
			}
			HashSet<Rigidbody> held = new HashSet<Rigidbody>();
			foreach (Component c in all)
			{
				Joint joint = c as Joint;
				if (joint is not null && joint.gameObject.activeInHierarchy) Hold(joint, held, dt);
			}
			List<Shape> moving = new List<Shape>();
			List<Shape> still = new List<Shape>();
			foreach (Component c in all)
			{
				Collider col = c as Collider;
				if (col is null || !col.enabled || !col.gameObject.activeInHierarchy) continue;
				Shape s = MakeShape(col);
				if (s != null) (s.mBody != null ? moving : still).Add(s);
			}
			Dictionary<long, Contact> old = sContacts;
			sContacts = new Dictionary<long, Contact>();
			List<Contact> found = new List<Contact>();
			for (int i = 0; i < moving.Count; i++)
			{
				for (int j = i + 1; j < moving.Count; j++) Test(moving[i], moving[j], found);
				foreach (Shape s in still) Test(moving[i], s, found);
			}
			foreach (Contact k in found) Tell(k, old.ContainsKey(Key(k.mA, k.mB)) ? "Stay" : "Enter");
			foreach (KeyValuePair<long, Contact> k in old)
			{
				if (!sContacts.ContainsKey(k.Key)) Tell(k.Value, "Exit");
			}
		}

		static void Integrate(Rigidbody body, float dt)
		{
			Transform t = body.transform;
			if (body.useGravity) body.velocity += gravity * dt;
			body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
			body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
			t.position += body.velocity * dt;
			float turn = body.angularVelocity.magnitude;
			if (turn > 0f) t.rotation = Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, body.angularVelocity / turn) * t.rotation;
		}

		// A joint holds its body in the connected body's frame; when its body is kinematic or already held this step,
		// it holds the connected body in its body's frame instead, turned by a slerp drive to targetRotation (the scripts
		// drive only connected bodies). Free linear axes of a ConfigurableJoint follow their drive's spring and damper.
		static void Hold(Joint joint, HashSet<Rigidbody> held, float dt)
		{
			Rigidbody body = joint.GetComponent<Rigidbody>();
			Rigidbody other = joint.connectedBody;
			if (body == null || other == null) return;
			ConfigurableJoint c = joint as ConfigurableJoint;
			Vector3 offset = joint.mOffset;
			Quaternion turn = joint.mTurn;
			if (body.isKinematic || held.Contains(body))
			{
				Rigidbody lead = body;
				body = other;
				other = lead;
				turn = Quaternion.Inverse(turn);
				offset = -(turn * offset);
				if (c is not null && c.rotationDriveMode == RotationDriveMode.Slerp && c.slerpDrive.positionSpring > 0f) turn = c.targetRotation * turn;
			}
			if (body.isKinematic) return;
			held.Add(body);
			Transform t = other.transform;
			Quaternion back = Quaternion.Inverse(t.rotation);
			Vector3 p = back * (body.position - t.position);
			Vector3 v = back * (body.velocity - other.velocity);
			ConfigurableJointMotion[] motions = c is null ? new ConfigurableJointMotion[3] : new[] { c.xMotion, c.yMotion, c.zMotion };
			JointDrive[] drives = c is null ? new JointDrive[3] : new[] { c.xDrive, c.yDrive, c.zDrive };
			for (int i = 0; i < 3; i++)
			{
				// Velocity from the spring at the position just integrated: stable at the fixed step.
				if (motions[i] == ConfigurableJointMotion.Free) v[i] += (drives[i].positionSpring * (offset[i] - p[i]) - drives[i].positionDamper * v[i]) / body.mass * dt;
				else
				{
					p[i] = offset[i];
					v[i] = 0f;
				}
			}
			body.position = t.position + t.rotation * p;
			body.rotation = t.rotation * turn;
			body.velocity = other.velocity + t.rotation * v;
		}

		// Pairs: at least one side on a Rigidbody, not both on the same one; collisions need a non-kinematic body.
		static void Test(Shape p, Shape q, List<Contact> found)
		{
			if (ReferenceEquals(p.mBody, q.mBody)) return;
			bool isTrigger = p.mCollider.isTrigger || q.mCollider.isTrigger;
			if (!isTrigger && !IsDynamic(p.mBody) && !IsDynamic(q.mBody)) return;
			if (!Overlaps(p, q)) return;
			Contact k = new Contact { mA = p.mCollider, mB = q.mCollider, mBodyA = p.mBody, mBodyB = q.mBody, mIsTrigger = isTrigger };
			sContacts[Key(k.mA, k.mB)] = k;
			found.Add(k);
		}

		static bool IsDynamic(Rigidbody body) { return body is not null && !body.isKinematic; }

		static long Key(Collider a, Collider b) { return ((long)Math.Min(a.mId, b.mId) << 32) | (uint)Math.Max(a.mId, b.mId); }

		static void Tell(Contact k, string phase)
		{
			string name = (k.mIsTrigger ? "OnTrigger" : "OnCollision") + phase;
			Deliver(k.mA, k.mBodyA, name, k.mIsTrigger ? (object)k.mB : new Collision { collider = k.mB, rigidbody = k.mBodyB });
			Deliver(k.mB, k.mBodyB, name, k.mIsTrigger ? (object)k.mA : new Collision { collider = k.mA, rigidbody = k.mBodyA });
		}

		// To the collider's object and to its Rigidbody's object, while they are live.
		static void Deliver(Collider self, Rigidbody body, string name, object arg)
		{
			GameObject go = self.gameObject;
			if (!go.mIsDestroyed && go.activeInHierarchy) go.SendMessage(name, arg);
			if (body is null || ReferenceEquals(body.gameObject, go)) return;
			go = body.gameObject;
			if (!go.mIsDestroyed && go.activeInHierarchy) go.SendMessage(name, arg);
		}

		// Shapes: a segment (a point for spheres) swept by a radius, or an oriented box.
		static Shape MakeShape(Collider c)
		{
			Transform t = c.transform;
			Vector3 scale = Abs(t.lossyScale);
			Quaternion r = t.rotation;
			Shape s = new Shape { mCollider = c, mBody = c.attachedRigidbody, mAxes = new Vector3[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward } };
			BoxCollider box = c as BoxCollider;
			MeshCollider mesh = c as MeshCollider;
			SphereCollider sphere = c as SphereCollider;
			CapsuleCollider capsule = c as CapsuleCollider;
			if (mesh is not null && mesh.sharedMesh == null) return null;
			if (box is not null || mesh is not null)
			{
				Bounds bounds = box is not null ? new Bounds(box.center, box.size) : mesh.sharedMesh.bounds;
				s.mIsBox = true;
				s.mA = s.mB = t.TransformPoint(bounds.center);
				s.mExtents = Abs(Vector3.Scale(bounds.extents, scale));
			}
			else if (sphere is not null)
			{
				s.mA = s.mB = t.TransformPoint(sphere.center);
				s.mRadius = sphere.radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
			}
			else if (capsule is not null)
			{
				int d = capsule.direction;
				s.mRadius = capsule.radius * Math.Max(scale[(d + 1) % 3], scale[(d + 2) % 3]);
				float half = Math.Max(capsule.height * scale[d] * 0.5f - s.mRadius, 0f);
				Vector3 center = t.TransformPoint(capsule.center);
				s.mA = center - s.mAxes[d] * half;
				s.mB = center + s.mAxes[d] * half;
			}
			else return null;
			return s;
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

		static bool Overlaps(Shape p, Shape q)
		{
			if (p.mIsBox && q.mIsBox) return BoxesOverlap(p, q);
			if (p.mIsBox)
			{
				Shape swap = p;
				p = q;
				q = swap;
			}
			// The distance from a point along p's segment to q is convex in the point: a ternary search finds its least.
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 40 && p.mA != p.mB; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (Distance(Vector3.LerpUnclamped(p.mA, p.mB, m1), q) < Distance(Vector3.LerpUnclamped(p.mA, p.mB, m2), q)) hi = m2;
				else lo = m1;
			}
			return Distance(Vector3.LerpUnclamped(p.mA, p.mB, (lo + hi) * 0.5f), q) <= p.mRadius + q.mRadius;
		}

		static float Distance(Vector3 point, Shape q)
		{
			if (q.mIsBox)
			{
				Vector3 d = point - q.mA;
				float sum = 0f;
				for (int i = 0; i < 3; i++)
				{
					float outside = Math.Abs(Vector3.Dot(d, q.mAxes[i])) - q.mExtents[i];
					if (outside > 0f) sum += outside * outside;
				}
				return Mathf.Sqrt(sum);
			}
			Vector3 ab = q.mB - q.mA;
			float length = ab.sqrMagnitude;
			float along = length > 0f ? Mathf.Clamp01(Vector3.Dot(point - q.mA, ab) / length) : 0f;
			return Vector3.Distance(point, q.mA + ab * along);
		}

		// Separating axes: the faces of both boxes and the crosses of their edges.
		static bool BoxesOverlap(Shape p, Shape q)
		{
			Vector3 d = q.mA - p.mA;
			List<Vector3> axes = new List<Vector3>(p.mAxes);
			axes.AddRange(q.mAxes);
			foreach (Vector3 a in p.mAxes)
			{
				foreach (Vector3 b in q.mAxes) axes.Add(Vector3.Cross(a, b));
			}
			foreach (Vector3 axis in axes)
			{
				if (axis.sqrMagnitude < 1e-6f) continue;
				if (Math.Abs(Vector3.Dot(d, axis)) > Reach(p, axis) + Reach(q, axis)) return false;
			}
			return true;
		}

		static float Reach(Shape box, Vector3 axis)
		{
			float sum = 0f;
			for (int i = 0; i < 3; i++) sum += box.mExtents[i] * Math.Abs(Vector3.Dot(box.mAxes[i], axis));
			return sum;
		}
	}
}
