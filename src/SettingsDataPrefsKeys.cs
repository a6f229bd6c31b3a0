/*
 * Key strings for the battery-saving, haptic feedback and notification settings.
 */
using UnityEngine;

public static class SettingsDataPrefsKeys
{
	public const string SaveBattery = "SaveBattery";
	public const string HapticFeedback = "HapticFeedback";
	public const string AllowNotifications = "aln";
}
