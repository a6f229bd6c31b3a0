using System.Collections.Generic;
using UnityEngine;

namespace Extensions
{
	public static class BoxColliderExtensions
	{
		/// <summary>
		/// The box's eight corners in world space, with the collider's transform applied (position,
		/// rotation and scale).
		/// </summary>
		public static List<Vector3> GetWorldCorners(this BoxCollider boxCollider)
		{
			Transform t = boxCollider.transform;
			Vector3 center = boxCollider.center;
			Vector3 extents = boxCollider.size * 0.5f;

			List<Vector3> corners = new List<Vector3>(8);
			for (int i = 0; i < 8; i++)
			{
				// Bit 0 picks the x side, bit 1 the y side and bit 2 the z side.
				Vector3 corner = new Vector3(
					center.x + ((i & 1) == 0 ? -extents.x : extents.x),
					center.y + ((i & 2) == 0 ? -extents.y : extents.y),
					center.z + ((i & 4) == 0 ? -extents.z : extents.z));
				corners.Add(t.TransformPoint(corner));
			}
			return corners;
		}
	}
}
