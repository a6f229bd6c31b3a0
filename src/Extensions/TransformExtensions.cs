using UnityEngine;

namespace Extensions
{
	public static class TransformExtensions
	{
		/// <summary>
		/// Local bounds taken to world space: the axis-aligned box around the transformed corners.
		/// </summary>
		public static Bounds TransformBounds(this Transform transform, Bounds localBounds)
		{
			Vector3 center = localBounds.center;
			Vector3 extents = localBounds.extents;

			Bounds result = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				// Bit 0 picks the x side, bit 1 the y side and bit 2 the z side.
				Vector3 corner = new Vector3(
					center.x + ((i & 1) == 0 ? -extents.x : extents.x),
					center.y + ((i & 2) == 0 ? -extents.y : extents.y),
					center.z + ((i & 4) == 0 ? -extents.z : extents.z));
				result.Encapsulate(transform.TransformPoint(corner));
			}
			return result;
		}
	}
}
