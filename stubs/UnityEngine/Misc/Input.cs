// Stand-in for the Unity engine: Input (touches fed by the host; no keyboard or mouse) and the location service.
namespace UnityEngine
{
	#region Touches

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	#endregion

	#region Location

	public enum LocationServiceStatus
	{
		Stopped = 0,
		Initializing = 1,
		Failed = 3
	}

	public struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
	}

	/// <summary>The user has not allowed location: the service stays stopped.</summary>
	public class LocationService
	{
		public bool isEnabledByUser { get { return false; } }

		public LocationServiceStatus status { get; private set; }

		public LocationInfo lastData { get { return new LocationInfo(); } }

		public void Start()
		{
			status = LocationServiceStatus.Failed;
		}

		public void Stop()
		{
			status = LocationServiceStatus.Stopped;
		}
	}

	#endregion

	public static class Input
	{
		static Touch[] s_Touches = new Touch[0];
		static readonly LocationService s_Location = new LocationService();

		/// <summary>Host side: the touches of the current frame (until set again).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_Touches = touches != null ? (Touch[])touches.Clone() : new Touch[0];
		}

		public static Touch[] touches
		{
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static LocationService location { get { return s_Location; } }
	}

	public enum KeyCode
	{
		A = 97,
		D = 100,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}
}
