// Stand-in for the Unity engine: Handheld, QualitySettings and Gizmos (device and editor calls that do nothing here).
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate");
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int particleRaycastBudget { get; set; } = 4096;
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
