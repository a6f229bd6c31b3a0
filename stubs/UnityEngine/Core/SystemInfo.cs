// Stand-in for the Unity engine: SystemInfo of the Android device, its id taken from GAME_DEVICE_ID.
using System;

namespace UnityEngine
{
	/// <summary>
	/// All values except the id are fixed here; Unity reads them from the device.
	/// </summary>
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID");
				return string.IsNullOrEmpty(id) ? "device-1" : id;
			}
		}

		public static string deviceModel
		{
			get { return "Generic Android"; }
		}

		public static string deviceName
		{
			get { return "<unknown>"; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Handheld; }
		}

		public static string operatingSystem
		{
			get { return "Android OS 8.0.0 / API-26"; }
		}

		public static int systemMemorySize
		{
			get { return 3072; }
		}

		public static bool supportsVibration
		{
			get { return true; }
		}
	}

	public enum DeviceType
	{
		Handheld = 1
	}
}
