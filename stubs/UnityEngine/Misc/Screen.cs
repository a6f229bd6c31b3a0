// Stand-in for the Unity engine: Screen (a 1280x720 landscape display; the host may resize it).
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_Width = 1280;
		static int s_Height = 720;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
