using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed settings of the client: server presets, locales, store keys and reward tables.
/// </summary>
public static class GameConstants
{
	#region Locales

	/// <summary>
	/// The interface languages; stored as an int in the "currLocale" pref, so an unset pref reads
	/// English.
	/// </summary>
	public enum ELocale
	{
		English = 0,
		Russian = 1,
		German = 2,
		Spanish = 3,
		Arabic = 4,
		Thai = 5,
		Portuguese = 6
	}

	/// <summary>
	/// The code of each locale: the name of its file under Resources/Localization and the locale
	/// sent to the game server on login.
	/// </summary>
	public static readonly Dictionary<ELocale, string> LocaleCodes = new Dictionary<ELocale, string>
	{
		{ ELocale.English, "en" },
		{ ELocale.Russian, "ru" },
		{ ELocale.German, "de" },
		{ ELocale.Spanish, "es" },
		{ ELocale.Arabic, "ar" },
		{ ELocale.Thai, "th" },
		{ ELocale.Portuguese, "pt" },
	};

	#endregion

	#region Servers

	private const string ServerHost = "localhost";
	private const string RestProtocol = "http";
	private const string RestApiKey = "YOUR_REST_API_KEY";
	private const string RestApiSecret = "YOUR_REST_API_SECRET";
	private const int DefaultRestPort = 8090;
	private const int SmartfoxTcpPort = 9933;
	private const int SmartfoxUdpPort = 9933;

	/// <summary>
	/// The REST backend's port, from the GAME_REST_PORT setting.
	/// </summary>
	private static int RestPort
	{
		get
		{
			int port;
			return int.TryParse(Environment.GetEnvironmentVariable("GAME_REST_PORT"), out port) ? port : DefaultRestPort;
		}
	}

	/// <summary>
	/// A new preset on this machine. The game server is reached in process, so its web side (the
	/// reachability check) is the REST backend's port.
	/// </summary>
	private static ConnectionConfig LocalhostConfig()
	{
		return new ConnectionConfig()
		{
			restProtocol = RestProtocol,
			restHostUrl = ServerHost,
			restPort = RestPort,
			restApiKey = RestApiKey,
			restApiSecret = RestApiSecret,

			smartfoxHostUrl = ServerHost,
			smartfoxTcpPort = SmartfoxTcpPort,
			smartfoxUdpPort = SmartfoxUdpPort,
			smartfoxHttpPort = RestPort,
			smartfoxUsesSecureHttp = false,
		};
	}

	/// <summary>
	/// The preset of each server instance type (one object each: ConnectionConfigManager writes
	/// the router's host into the Principal one). MANUAL has none.
	/// </summary>
	public static Dictionary<EServerInstanceType, ConnectionConfig> connectionConfigs = new Dictionary<EServerInstanceType, ConnectionConfig>
	{
		{ EServerInstanceType.Local, LocalhostConfig() },
		{ EServerInstanceType.Principal, LocalhostConfig() },
		{ EServerInstanceType.DEVELOP, LocalhostConfig() },
		{ EServerInstanceType.DEFAULT, LocalhostConfig() },
	};

	/// <summary>
	/// The router that tells the Principal instance's host (its REST settings are used).
	/// </summary>
	public static ConnectionConfig RouterConfig = LocalhostConfig();

	#endregion

	#region Store

	/// <summary>
	/// The store page of this application, opened to upgrade an outdated build.
	/// </summary>
	public static string UpgradeBuildURL
	{
		get
		{
			return "https://play.google.com/store/apps/details?id=" + Application.identifier;
		}
	}

	/// <summary>
	/// The Google Play licence key for in-app billing.
	/// </summary>
	public const string androidInAppKey = "YOUR_ANDROID_IN_APP_KEY";

	#endregion

	#region Rewards

	/// <summary>
	/// The soft money multiplier of the enemy team's frags for a team deathmatch win, by the
	/// player's leaderboard position (index 0 is position 1); later positions get nothing.
	/// </summary>
	public static List<float> tdmSoftMoneyProfitPositions = new List<float> { 1.0f, 0.75f, 0.5f, 0.25f };

	#endregion
}
