// Stand-in for the Unity engine: colliders, Rigidbody and the physics queries (no simulation: nothing is ever hit).
using System;

namespace UnityEngine
{
	#region Colliders

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>The world box around the collider's local box.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 c = LocalCenter;
				Vector3 e = LocalSize * 0.5f;
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(c - e), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
					b.Encapsulate(t.TransformPoint(c + corner));
				}
				return b;
			}
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }

		/// <summary>No physics: the ray misses.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2f;
				s[direction] = Math.Max(height, radius * 2f);
				return s;
			}
		}
	}

	public class MeshCollider : Collider
	{
		public bool convex { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	#endregion

	#region Rigidbody

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float maxDepenetrationVelocity { get; set; } = 1e32f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		/// <summary>No simulation: a force on a dynamic body changes its velocity at once and moves nothing.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic && (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange))
			{
				velocity += mode == ForceMode.Impulse ? force / mass : force;
			}
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic && (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange))
			{
				angularVelocity += transform.TransformDirection(mode == ForceMode.Impulse ? torque / mass : torque);
			}
		}

		public void AddRelativeTorque(Vector3 torque)
		{
			AddRelativeTorque(torque, ForceMode.Force);
		}

		public void Sleep()
		{
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
		}
	}

	#endregion

	#region Contacts

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
		public float separation { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];

		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	#endregion

	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}

	/// <summary>No physics world: rays hit nothing and overlaps are empty.</summary>
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, float maxDistance)
		{
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			return new RaycastHit[0];
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return new Collider[0];
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return new Collider[0];
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignoreLayers = true)
		{
		}
	}
}
