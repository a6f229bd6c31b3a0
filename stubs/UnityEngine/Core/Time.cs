// Stand-in for the Unity engine: Time, advanced only by EngineHost.Frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_UnscaledTime;
		internal static float s_UnscaledDeltaTime;
		// The clocks run in double, as the engine's own clock does, so long waits do not drift.
		internal static double s_TimeClock;
		internal static double s_UnscaledTimeClock;
		internal static float s_FixedTime;
		internal static float s_LevelLoadTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;
		static float s_TimeScale = 1f;

		public static float time
		{
			get { return s_InFixedStep ? s_FixedTime : s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return s_UnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			// This returns the unscaled frame time, so it stays fixed within a frame; Unity's
			// realtimeSinceStartup reads the real clock and changes while a frame runs.
			get { return s_UnscaledTime; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static float maximumDeltaTime = 0.3333333f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		public static float timeSinceLevelLoad
		{
			get { return s_Time - s_LevelLoadTime; }
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_TimeClock = 0d;
			s_UnscaledTimeClock = 0d;
			s_FixedTime = 0f;
			s_LevelLoadTime = 0f;
			s_FrameCount = 0;
			s_InFixedStep = false;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}
	}
}
