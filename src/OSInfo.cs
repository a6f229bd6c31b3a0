using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// What the client tells about the device it runs on: ids, OS, region and abilities.
/// </summary>
public static class OSInfo
{
	/// <summary>
	/// Devices with this much memory or less (in MB) start with battery economy on.
	/// </summary>
	private const int WeakDeviceMemorySizeMB = 1024;

	public static bool IsCurrentDeviceWeak
	{
		get
		{
			return SystemInfo.systemMemorySize <= WeakDeviceMemorySizeMB;
		}
	}

	/// <summary>
	/// Haptic (impact) feedback needs a device that can vibrate.
	/// </summary>
	public static bool IsCurrentDeviceHasImpactFeedback
	{
		get
		{
			return SystemInfo.supportsVibration;
		}
	}

	public static string OsVersion
	{
		get
		{
			return SystemInfo.operatingSystem;
		}
	}

	/// <summary>
	/// The advertising id; empty, as no advertising service answers on this device.
	/// </summary>
	public static string GetAdvertisingIdentifier
	{
		get
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// The region of the device's language settings, e.g. "US" for en-US; empty when they name no
	/// region.
	/// </summary>
	public static string CountryCode
	{
		get
		{
			try
			{
				return new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName;
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
		}
	}

	public static string GetUUID()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
