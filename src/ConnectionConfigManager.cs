/*
 * Chooses which server the game talks to and initialises the REST and SmartFox clients from that
 * choice. The server instance type and the router-supplied host URL are static state, persisted
 * through PlayerPrefsManager under "srv" and "host", loaded once by the static constructor and
 * rewritten by their setters. Setup must run after any host URL has been stored, because for the
 * Principal instance it copies AutoDetectedHostURL into the chosen config before both clients are
 * initialised.
 */
using TELBEVEX.Network;
using SyvaNix.Common;

public static class ConnectionConfigManager
{
	private static ConnectionConfig _config = new ConnectionConfig();
	public static ConnectionConfig ManualConfig = new ConnectionConfig();

	private static EServerInstanceType _serverInstanceType = EServerInstanceType.Local;
	public static EServerInstanceType ServerInstanceType
	{
		get
		{
			return _serverInstanceType;
		}
		set
		{
			_serverInstanceType = value;
			PlayerPrefsManager.SetInt("srv", (int)_serverInstanceType, true, true);
		}
	}

	private static string _autoDetectedHostURL = string.Empty;
	public static string AutoDetectedHostURL
	{
		get
		{
			return _autoDetectedHostURL;
		}
		set
		{
			_autoDetectedHostURL = value;
			PlayerPrefsManager.SetString("host", _autoDetectedHostURL, true, true);
		}
	}
	
	public static ConnectionConfig Config
	{
		get
		{
			return _config;
		}
	}

	public static bool HasHostURL
	{
		get
		{
			return !string.IsNullOrEmpty(ConnectionConfigManager.AutoDetectedHostURL);
		}
	}
	
	static ConnectionConfigManager()
	{
		// Runs after the field initialisers, so the Local starting value is replaced: with nothing
		// stored the type becomes Principal.
		_serverInstanceType = (EServerInstanceType)PlayerPrefsManager.GetInt("srv", (int)EServerInstanceType.Principal, true);
		_autoDetectedHostURL = PlayerPrefsManager.GetString("host",  string.Empty, true);
	}
	
	public static void Setup(EServerInstanceType serverInstanceType = EServerInstanceType.Local)
	{
		// Local means keep the current type, so this method never switches the stored type to
		// Local.
		if(serverInstanceType != EServerInstanceType.Local)
		{
			ConnectionConfigManager.ServerInstanceType = serverInstanceType;
		}

		_config = null;
		// A type missing from the table falls back to ManualConfig; _config ends up null only if
		// the table entry or ManualConfig is null, which leads to the error branch.
		if(!GameConstants.connectionConfigs.TryGetValue(ConnectionConfigManager.ServerInstanceType, out ConnectionConfigManager._config))
		{
			_config = ConnectionConfigManager.ManualConfig;
		}

		if(_config != null)
		{
			if(ConnectionConfigManager.ServerInstanceType == EServerInstanceType.Principal)
			{
				// Writes into the config object held by the table, so the detected host stays in
				// that entry for later Setup calls.
				_config.restHostUrl = _config.smartfoxHostUrl = ConnectionConfigManager.AutoDetectedHostURL;
			}

			RestAPICore.Init(new RestAPIConfig()
			                 {
				protocol = _config.restProtocol,
				hostUrl = _config.restHostUrl,
				port = _config.restPort,
				apiKey = _config.restApiKey,
				apiSecret = _config.restApiSecret,
			});
			
			SmartFoxConnection.Init(new SmartFoxConnectionConfig()
			                        {
				hostUrl = _config.smartfoxHostUrl,
				tcpPort = _config.smartfoxTcpPort,
				udpPort = _config.smartfoxUdpPort,
				httpPort = _config.smartfoxHttpPort,
				reachabilityCheckURL = _config.SmartfoxReachabilityCheckURL
			});
		}
		else
		{
			LogWraper.LogError("ERROR: ConnectionConfigManager: Setup: Config is null for server instance type: " + ConnectionConfigManager.ServerInstanceType);
		}
	}
}
