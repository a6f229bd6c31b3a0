using UnityEngine;

/// <summary>
/// Developer drawing helpers for the debug views.
/// </summary>
public static class DevDraw
{
	/// <summary>
	/// Draws the edges of a box given in the transform's local space (centre and size) as debug
	/// lines for one frame.
	/// </summary>
	public static void DebugLocalCube(Transform transform, Vector3 size, Color color, Vector3 center)
	{
		Vector3 extents = size * 0.5f;
		Vector3[] corners = new Vector3[8];
		for (int i = 0; i < 8; i++)
		{
			// Bits 0, 1 and 2 of i pick the -/+ side on x, y and z.
			Vector3 localCorner = new Vector3(
				(i & 1) == 0 ? -extents.x : extents.x,
				(i & 2) == 0 ? -extents.y : extents.y,
				(i & 4) == 0 ? -extents.z : extents.z);
			corners[i] = transform.TransformPoint(center + localCorner);
		}

		// Corners that differ in exactly one bit share an edge.
		for (int i = 0; i < 8; i++)
		{
			for (int bit = 1; bit < 8; bit <<= 1)
			{
				if ((i & bit) == 0)
				{
					Debug.DrawLine(corners[i], corners[i | bit], color);
				}
			}
		}
	}
}
