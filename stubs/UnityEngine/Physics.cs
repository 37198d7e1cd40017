// Stand-in for Unity's physics types, written for this project: colliders, bodies and joints as the scripts use them.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public enum RotationDriveMode { XYAndZ, Slerp }
	public enum JointDriveMode { None = 0, Position = 1, Velocity = 2, PositionAndVelocity = 3 }

	public class PhysicMaterial : Object
	{
	}

	public class Collider : Component
	{
		bool mEnabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public PhysicMaterial material { get { return sharedMaterial ?? (sharedMaterial = new PhysicMaterial()); } set { sharedMaterial = value; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyInterpolation interpolation;
		public RigidbodyConstraints constraints;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			// Velocity changes at once here; Unity gathers forces and applies them in its next
			// physics step.
			velocity += Physics.VelocityChange(force, mode, mass);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		public void AddExplosionForce(float force, Vector3 position, float radius) { AddExplosionForce(force, position, radius, 0f); }

		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier)
		{
			Vector3 from = position - Vector3.up * upwardsModifier;
			Vector3 direction = transform.position - from;
			float distance = direction.magnitude;
			if (radius > 0f && distance > radius) return;
			float scale = radius > 0f ? 1f - distance / radius : 1f;
			AddForce((distance > 0f ? direction / distance : Vector3.up) * force * scale, ForceMode.Force);
		}

		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z), ForceMode.Force); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			// Torque is scaled by mass alone, as for linear force; Unity uses the body's inertia
			// tensor.
			angularVelocity += Physics.VelocityChange(torque, mode, mass);
		}

		public void AddRelativeTorque(Vector3 torque) { AddTorque(transform.TransformDirection(torque), ForceMode.Force); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
	}

	public struct JointDrive
	{
		public JointDriveMode mode;
		public float positionSpring;
		public float positionDamper;
		public float maximumForce;
	}

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		internal Vector3 mOffset;
		internal Quaternion mTurn;
		Rigidbody mConnectedBody;

		// Connecting keeps the joint's body where it is now, in the connected body's frame.
		public Rigidbody connectedBody
		{
			get { return mConnectedBody; }
			set
			{
				mConnectedBody = value;
				if (value == null) return;
				Transform t = value.transform;
				mOffset = Quaternion.Inverse(t.rotation) * (transform.position - t.position);
				mTurn = Quaternion.Inverse(t.rotation) * transform.rotation;
			}
		}
	}

	public class FixedJoint : Joint {}

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion, yMotion, zMotion;
		public ConfigurableJointMotion angularXMotion, angularYMotion, angularZMotion;
		public JointDrive xDrive, yDrive, zDrive, slerpDrive;
		public RotationDriveMode rotationDriveMode;
		public Vector3 targetPosition;
		public Quaternion targetRotation = Quaternion.identity;
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static Vector3 VelocityChange(Vector3 v, ForceMode mode, float mass)
		{
			float dt = Time.fixedDeltaTime;
			switch (mode)
			{
				case ForceMode.Force: return v * dt / mass;
				case ForceMode.Acceleration: return v * dt;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
	}
}
