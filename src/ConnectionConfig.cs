/// <summary>
/// Where one server instance lives: the REST backend and the SmartFox game server.
/// </summary>
public class ConnectionConfig
{
	public string restProtocol;
	public string restHostUrl;
	public int restPort;
	public string restApiKey;
	public string restApiSecret;

	public string smartfoxHostUrl;
	public int smartfoxTcpPort;
	public int smartfoxUdpPort;
	public int smartfoxHttpPort;
	public bool smartfoxUsesSecureHttp;

	/// <summary>
	/// The game server's web address, which answers when the server can be reached.
	/// </summary>
	public string SmartfoxReachabilityCheckURL
	{
		get
		{
			return string.Format("{0}://{1}:{2}/", smartfoxUsesSecureHttp ? "https" : "http", smartfoxHostUrl, smartfoxHttpPort);
		}
	}

	/// <summary>
	/// The REST backend's root, which answers while the network works; the port is left out when
	/// it is 0, as RestAPICore does.
	/// </summary>
	public string InternetConnectionCheckURL
	{
		get
		{
			string port = restPort != 0 ? ":" + restPort : string.Empty;
			return string.Format("{0}://{1}{2}/", restProtocol, restHostUrl, port);
		}
	}
}
