/*
 * Declares a callback type taking a YandexAppMetricaConfig, plus key strings for the server and
 * the auto-detected host URL.
 */
using UnityEngine;

public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);

public static class ConnectionConfigManagerPrefsKeys {
	public const string Server = "srv";
	public const string AutoDetectedHostURL = "host";
}
