// Stand-in for the Unity engine: colliders, Rigidbody and the physics queries (no simulation: nothing is ever hit).
namespace UnityEngine
{
	#region Colliders

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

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
	}

	#endregion

	#region Rigidbody

	public enum ForceMode
	{
		Impulse = 1,
		VelocityChange = 2
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float maxDepenetrationVelocity { get; set; } = 1e32f;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>No simulation: a force on a dynamic body changes its velocity at once and moves nothing.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic && (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange))
			{
				velocity += mode == ForceMode.Impulse ? force / mass : force;
			}
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic && (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange))
			{
				angularVelocity += transform.TransformDirection(mode == ForceMode.Impulse ? torque / mass : torque);
			}
		}
	}

	#endregion

	#region Contacts

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider collider { get; internal set; }
	}

	#endregion

	/// <summary>No physics world: rays hit nothing and overlaps are empty.</summary>
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return new Collider[0];
		}
	}
}
