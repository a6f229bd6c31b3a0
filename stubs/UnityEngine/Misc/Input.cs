// Stand-in for the Unity engine: Input (touches fed by the host; no keyboard or mouse) and the location service.
using System;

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

	public enum TouchType
	{
		Direct,
		Indirect,
		Stylus
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
		public TouchType type { get; set; }
		public float pressure { get; set; }
	}

	#endregion

	#region Location

	public enum LocationServiceStatus
	{
		Stopped = 0,
		Initializing = 1,
		Running = 2,
		Failed = 3
	}

	public struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
		public float altitude { get; internal set; }
		public float horizontalAccuracy { get; internal set; }
		public float verticalAccuracy { get; internal set; }
		public double timestamp { get; internal set; }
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

		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
		{
			Start();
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

		public static int touchCount
		{
			get { return s_Touches.Length; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool touchSupported { get { return true; } }

		public static bool multiTouchEnabled { get; set; } = true;

		public static bool mousePresent { get { return false; } }

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }

		public static bool anyKey { get { return false; } }

		public static bool anyKeyDown { get { return false; } }

		public static string inputString { get { return string.Empty; } }

		public static LocationService location { get { return s_Location; } }

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}

		public static bool GetKey(string name)
		{
			return false;
		}

		public static bool GetKeyDown(string name)
		{
			return false;
		}

		public static bool GetKeyUp(string name)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static float GetAxis(string axisName)
		{
			return 0f;
		}

		public static float GetAxisRaw(string axisName)
		{
			return 0f;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton2 = 332,
		JoystickButton3 = 333
	}
}
