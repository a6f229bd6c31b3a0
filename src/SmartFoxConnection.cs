/*
 * Keeps one SmartFox client on a Unity object that survives scene loads, and gives static calls to
 * connect, log in, run UDP and lag monitoring, and send game requests. The required order is
 * Init(config), then Initialize to create the client and attach recorded listeners, then Connect,
 * which probes reachability before opening the socket, then Login, after which the UDP, lag and
 * game calls work. FixedUpdate pumps the client's event queue, so every handler runs on the main
 * thread. On resume from pause, all listeners are swapped for a queue and internet access is
 * checked. The recorded listeners are then restored and the queued events replayed in arrival
 * order.
 */
using System;



using System.Collections;

using System.Collections.Generic;

using System.Linq;

using System.Reflection;



using SyvaNix.Common;



using Sfs2X;

using Sfs2X.Core;

using Sfs2X.Entities;

using Sfs2X.Entities.Data;

using Sfs2X.Requests;

using Sfs2X.Util;



using UnityEngine;




/// <summary>
/// Static members are the public face; instance fields hold the client, the listener records and
/// per-session UDP and lag state. Disconnect destroys the instance and all of these with it. Static
/// fields such as _serverConfig, serverWorksScheduled and queuingEvents outlive it.
/// </summary>
public class SmartFoxConnection : MonoBehaviour

{



	#region SmartFox Error Static Methods



	/// <summary>
	/// Returns null unless at least one of the four error keys is present. The message prefers
	/// "errorMessage", then "error", then empty; the domain defaults to CLIENT and the code to 0.
	/// Example: an event holding only error="BAD_APPLICATION_VERSION" yields APPLICATION_LOGIC with
	/// BadAppVersion.
	/// </summary>
	public static Error ErrorFromEvent(BaseEvent evt)

	{

		// && binds tighter than ||, so this reads as: null event, null params, or none of the four
		// keys.
		if (evt == null || evt.Params == null || !evt.Params.Contains("errorDomain") && !evt.Params.Contains("errorCode") && !evt.Params.Contains("errorMessage") && !evt.Params.Contains("error"))

			return null;



		IDictionary evtParams = evt.Params;



		string errorMessage		= evtParams.Contains("errorMessage")	?(string)evtParams["errorMessage"]	:evtParams.Contains("error")	?(string)evtParams["error"]		:	string.Empty;

		// The unboxing demands a boxed int; any other boxed type throws InvalidCastException.
		int errorDomain			= evtParams.Contains("errorDomain")		?(int)evtParams["errorDomain"]		:(int)EErrorDomains.CLIENT;

		// The errorCode parameter is unboxed as short, so a caller building a synthetic event must
		// store a short, as Connect does for ServerNotReachable and NoInternetConnection; a boxed int here throws
		// InvalidCastException.
		int errorCode			= evtParams.Contains("errorCode")		?(short)evtParams["errorCode"]		:	0;



		// These two message strings override whatever domain and code the event carried.
		if (errorMessage == "BAD_APPLICATION_VERSION")

		{

			errorDomain	= (int)EErrorDomains.APPLICATION_LOGIC;

			errorCode	= (int)ESFSErrorCodes.BadAppVersion;

		}

		else if (errorMessage == "SERVER_WORKS_SCHEDULED")

		{

			errorDomain	= (int)EErrorDomains.APPLICATION_LOGIC;

			errorCode	= (int)ESFSErrorCodes.ServerWorksScheduled;

		}



		return new Error(errorDomain, errorCode, errorMessage);

	}



	#endregion



	#region Properties

	/// <summary>
	/// Before Init this logs an error but still returns null, so callers must check for null
	/// themselves.
	/// </summary>
	public static SmartFoxConnectionConfig ServerConfig

	{

		get

		{

			if (_serverConfig == null)

				LogWraper.LogError("first you must call Init() method");



			return _serverConfig;

		}

	}



	public static bool ServerWorksScheduled

	{

		get

		{

			return serverWorksScheduled;

		}

	}



	/// <summary>
	/// Lazily creates the hidden host object on first use. Because IsInitialized, Connection and
	/// the other static members all go through here, even a plain status query creates the object.
	/// Once isShuttingDown is set, nothing new is created.
	/// </summary>
	public static SmartFoxConnection Instance

	{

		get

		{

			if (mInstance == null && !isShuttingDown)

			{

				GameObject obj = new GameObject("_SmartFoxConnection");



				mInstance = obj.AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;



				DontDestroyOnLoad(obj);

			}



			return mInstance;

		}

	}



	/// <summary>
	/// Stores only the reference. Connect and Address read it later and dereference it without a
	/// null check.
	/// </summary>
	public static void Init(SmartFoxConnectionConfig config)

	{

		_serverConfig = config;

	}



	/// <summary>
	/// The result comes back through whichever callback ReachabilityChecker invokes; nothing is
	/// returned here.
	/// </summary>
	public static void CheckForInternetConnection(System.Action onReachable, System.Action onNotReachable)

	{

		ReachabilityChecker.Check(GameConstants.RouterConfig.InternetConnectionCheckURL, onReachable, onNotReachable);

	}



	/// <summary>
	/// Holds the absolute lag from the last PING_PONG event; it stays 0 until the first one
	/// arrives.
	/// </summary>
	public static int LagValue

	{

		get { return Instance.lagValue; }

	}



	/// <summary>
	/// Example: hostUrl "host" and tcpPort 9933 give "host:9933". Calling this before Init throws a
	/// NullReferenceException.
	/// </summary>
	public static string Address 

	{

		get 

		{

			return _serverConfig.hostUrl + ":" + _serverConfig.tcpPort;

		}

	}



	public static SmartFox Connection

	{

		get

		{

			return Instance.smartFox;

		}

		set

		{

			Instance.smartFox = value;

		}

	}



	/// <summary>
	/// Returns true without doing anything if a client already exists.
	/// </summary>
	public static bool Initialize(out string ErrorMessage)

	{

		return Instance.Initialize_(out ErrorMessage);

	}



	/// <summary>
	/// Being initialized means only that a client object exists, not that it is connected.
	/// </summary>
	public static bool IsInitialized

	{

		get

		{

			return Connection != null;

		}

	}



	/// <summary>
	/// True from the resume until the internet-check callback in OnApplicationPauseCoroutine has
	/// replayed the queued events.
	/// </summary>
	public static bool ProcessingExitFromPause

	{

		get { return _processingExitFromPause; }

		private set 

		{

			_processingExitFromPause = value;

		}

	}

	#endregion Properties



	#region Methods



	/// <summary>

	/// Connects the SmartFoxConnection to the server.

	/// </summary>

	public static void Connect()

	{

		// Removing before adding keeps exactly one subscription, however many times Connect is
		// called. Once logged in, every logged error is forwarded to the server through SendLog.
		LogWraper.OnLogError -= SendLog;

		LogWraper.OnLogError += SendLog;



		// When the client does not exist yet, this only logs and connects nothing.
		if (IsInitialized)

		{

			// Runs only after the server's reachability URL answered. BlueBox is the library's
			// HTTP tunnelling fallback, polled here every 500 ms through httpPort.
			System.Action onReachable = delegate()

			{

				ConfigData cfg = new ConfigData();



				cfg.BlueBoxPollingRate	= 500;



				cfg.Debug				= false;



				cfg.Host				= _serverConfig.hostUrl;

				cfg.Port				= _serverConfig.tcpPort;



				cfg.UdpHost				= _serverConfig.hostUrl;

				cfg.UdpPort				= _serverConfig.udpPort;



				cfg.HttpPort            = _serverConfig.httpPort;



                cfg.UseBlueBox          = true;



				cfg.Zone				= zone;



                Connection.Connect(cfg);

			};

			// The server probe failed. A second probe of the general internet URL tells "server
			// down" apart from "device offline". Either way, a failed CONNECTION event goes
			// through the client's own dispatcher, so the same listeners handle it as a real
			// failure, and ErrorFromEvent can decode it.
			System.Action onNotReachable = delegate()

			{

				System.Action onInternetConnectionAvailable = delegate()

				{

					BaseEvent connectionFailedEvt = new BaseEvent(SFSEvent.CONNECTION);



					connectionFailedEvt.Params["success"] = false;

					connectionFailedEvt.Params["errorDomain"] = (int)EErrorDomains.APPLICATION_LOGIC;

					connectionFailedEvt.Params["errorCode"] = (short)ESFSErrorCodes.ServerNotReachable;

					connectionFailedEvt.Params["errorMessage"] = "SERVER_NOT_REACHABLE";



					Connection.Dispatcher.DispatchEvent(connectionFailedEvt);

				};

				System.Action onInternetConnectionNotAvailable = delegate()

				{

					BaseEvent connectionFailedEvt = new BaseEvent(SFSEvent.CONNECTION);



					connectionFailedEvt.Params["success"] = false;

					connectionFailedEvt.Params["errorDomain"] = (int)EErrorDomains.APPLICATION_LOGIC;

					connectionFailedEvt.Params["errorCode"] = (short)ESFSErrorCodes.NoInternetConnection;

					connectionFailedEvt.Params["errorMessage"] = "NO_INTERNET_CONNECTION";



					Connection.Dispatcher.DispatchEvent(connectionFailedEvt);

				};

				



				CheckForInternetConnection(onInternetConnectionAvailable, onInternetConnectionNotAvailable);

			};



			// Probing first means no socket is opened toward a server that is known to be
			// unreachable.
			ReachabilityChecker.Check(_serverConfig.reachabilityCheckURL, onReachable, onNotReachable);

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: Connect: SmartFox not initialized. Call SmartFoxConnection.Initialize() first");

		}

	}



	/// <summary>

	/// Disconnects the SmartFoxConnection from the server.

	/// </summary>

	public static void Disconnect()

	{

		// Unsubscribed first, so errors logged during teardown are not sent over a closing
		// connection.
		LogWraper.OnLogError -= SendLog;



		if (IsInitialized)

		{

			// With false, the queued events are dropped and the recorded listeners are not
			// re-attached.
			StopQueuingEvents(false);



			// Removes each listener both from the live client and from the record list, so a later
			// Initialize on a new instance starts without them.
			RemoveEventListner(SFSEvent.UDP_INIT,			Instance.OnSFSEventUDPInit);

			RemoveEventListner(SFSEvent.EXTENSION_RESPONSE,	Instance.OnSFSEventExtensionResponse);
			RemoveEventListner(SFSEvent.PING_PONG,			Instance.OnSFSEventPingPong);
			RemoveEventListner(SFSEvent.ADMIN_MESSAGE,		Instance.OnSFSEventAdminMessage);



			RemoveEventListner(SFSEvent.LOGOUT,				Instance.OnSFSEventLogout);



			RemoveEventListner(SFSEvent.CONNECTION_LOST,	Instance.OnSFSEventConnectionLost);

			RemoveEventListner(SFSEvent.LOGOUT,				Instance.OnSFSEventLogout);



			// The lag monitor and UDP state are reset before the socket closes, because their
			// calls need the live connection.
			if (IsConnected)
			{
				if (LagMonitorEnabled)
				{
					Instance.lagMonitorEnabled	= false;

					Connection.EnableLagMonitor(false);
				}



				Instance.udpIsUp				= false;

				Instance.StopUDPPingPong();



				Connection.Disconnect();
			}



			// Goes through Instance, so it must run before the object is destroyed. A later
			// Instance access creates a fresh object with empty listener records; listeners must
			// then be added again.
			Connection			= null;



			GameObject.Destroy(mInstance.gameObject);

			mInstance			= null;

		}

	}



	public static bool IsConnected

	{

		get

		{

			if (IsInitialized)

			{

				return Connection.IsConnected;

			}



			return false;

		}

	}



	/// <summary>
	/// Username and password are left empty; the tokens and client details travel in the parameter
	/// object for the zone's login handler. Does nothing when already logged in.
	/// </summary>
	public static void Login(string accessToken, string refreshToken)

	{

		if (IsConnected)

		{

			if (!IsLoggedIn)

			{

				ISFSObject paramsSFS_ = new SFSObject();



				paramsSFS_.PutUtfString("accessToken",	accessToken);

				paramsSFS_.PutUtfString("refreshToken",	refreshToken);

				paramsSFS_.PutUtfString("appVersion",	CustomBuildPipelineSettings.BuildVersion);

				paramsSFS_.PutInt("platform",			1);

				paramsSFS_.PutUtfString("osVersion",	OSInfo.OsVersion);

				paramsSFS_.PutUtfString("adId",			OSInfo.GetAdvertisingIdentifier);

				paramsSFS_.PutUtfString("locale",		GameConstants.LocaleCodes[PlayerPrefsManager.CurrentLocale]);



				Connection.Send(new LoginRequest(string.Empty, string.Empty, zone, paramsSFS_));

			}

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: Login: SmartFox not connected. Call SmartFoxConnection.Initialize(), than SmartFoxConnection.Connect() first");

		}

	}



	public static void Logout()

	{

		if (IsLoggedIn)

		{

			Connection.Send(new LogoutRequest());

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: Logout: SmartFox not logged in");

		}

	}



	/// <summary>
	/// MySelf is set by the client only after a successful login.
	/// </summary>
	public static bool IsLoggedIn

	{

		get

		{

			if (IsConnected)

			{

				return Connection.MySelf != null;

			}



			return false;

		}

	}



	/// <summary>
	/// The outcome arrives later as a UDP_INIT event, handled by OnSFSEventUDPInit.
	/// </summary>
	public static void InitUDP()

	{

		if (IsLoggedIn)

		{

			Connection.InitUDP();
		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: InitUDP: SmartFox not logged in");

		}

	}



	/// <summary>
	/// Reports the client's own UDP state. This can stay true after DisableUDP, while UDPIsUp is
	/// already false.
	/// </summary>
	public static bool IsUDPInited

	{

		get

		{

			if (IsLoggedIn)

			{

				return Connection.UdpInited;

			}



			return false;

		}

	}



	/// <summary>
	/// Reports this class's own flag. The flag is set on a successful UDP_INIT and cleared by
	/// DisableUDP, a pong timeout or a connection loss. PlayerMove and PlayerAim choose their
	/// transport by it.
	/// </summary>
	public static bool UDPIsUp

	{

		get

		{

			if (IsLoggedIn)

			{

				return Instance.udpIsUp;

			}



			return false;

		}

	}



	/// <summary>
	/// Stops the ping/pong coroutines, records a "UDPDisable" statistic and asks the server to
	/// reset its UDP side. UDPPongCoroutine calls this when no reply arrives for more than 5 s.
	/// </summary>
	public static void DisableUDP()

	{

		if (IsLoggedIn)

		{

			Instance.udpIsUp		= false;



			Instance.StopUDPPingPong();



			StatisticsManager.Instance.TrackEvent("UDPDisable", null, StatisticFlags.ALL);



			ISFSObject paramsSFS_	= new SFSObject();



			Connection.Send(new ExtensionRequest("ResetUdp", paramsSFS_));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: DisableUDP: SmartFox not logged in");

		}

	}



	/// <summary>
	/// The period and queue size are kept so OnApplicationPause can turn monitoring back on with
	/// the same settings after a resume.
	/// </summary>
	public static void EnableLagMonitor(int periodSeconds, int queueSize)

	{

		if (IsLoggedIn)
		{

			Instance.lagMonitorPeriodSeconds	= periodSeconds;

			Instance.lagMonitorQueueSize		= queueSize;

			Instance.lagMonitorEnabled			= true;



			Connection.EnableLagMonitor(true, Instance.lagMonitorPeriodSeconds, Instance.lagMonitorQueueSize);

		}
		else
		{

			LogWraper.LogError("ERROR: SmartFoxConnection: EnableLagMonitor: SmartFox not logged in");

		}

	}



	/// <summary>
	/// Does nothing when monitoring is already off, so repeated calls are harmless.
	/// </summary>
	public static void DisableLagMonitor()

	{

		if (IsLoggedIn)

		{

			if (LagMonitorEnabled)

			{

				Instance.lagMonitorEnabled = false;



				Connection.EnableLagMonitor(false);

			}

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: DisableLagMonitor: SmartFox not logged in");

		}

	}



	public static bool LagMonitorEnabled

	{

		get

		{

			if (IsLoggedIn)
			{
				return Instance.lagMonitorEnabled;
			}

			return false;

		}

	}



	#region Test



	/// <summary>
	/// Subscribed to LogWraper.OnLogError by Connect. Forwards each message to the "test.Log"
	/// extension command, but only in play mode and while logged in; otherwise it drops the message
	/// silently.
	/// </summary>
	public static void SendLog(string message)

	{

		if (Application.isPlaying && IsLoggedIn)

		{

			if (IsConnected)

			{

				ISFSObject paramsSFS_ = new SFSObject();



				paramsSFS_.PutUtfString("message", message);



				Connection.Send(new ExtensionRequest("test.Log", paramsSFS_));

			}

			else

			{

				LogWraper.LogError("ERROR: SmartFoxConnection: SendLog: SmartFox not connected. Call SmartFoxConnection.Initialize(), than SmartFoxConnection.Connect() first");

			}

		}

	}



	#endregion Test



	#region game.*



	/// <summary>
	/// Logs and returns null when no client exists.
	/// </summary>
	public static Room LastJoinedRoom

	{

		get 

		{

			if (IsInitialized)

			{

				return Connection.LastJoinedRoom;

			}

			else

			{

				LogWraper.LogError("ERROR: SmartFoxConnection: Can't get LastJoinedRoom. SmartFox not initialized. Call SmartFoxConnection.Initialize() first");

			}



			return null;

		}

	}



	/// <summary>
	/// Sent to the zone, not to a room, since no room has been joined yet. "udp" tells the server
	/// whether the client's UDP channel exists. The game mode goes out as the enum's name.
	/// </summary>
	public static void JoinGame(ESkinType skin, int level, bool isSpectator, EGameModeType gameMode)

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			paramsSFS_.PutInt("modelId",		(int)skin);

			paramsSFS_.PutInt("level",			level);

			paramsSFS_.PutBool("isSpectator",	isSpectator);

			paramsSFS_.PutBool("udp",			IsUDPInited);

			paramsSFS_.PutUtfString("gameMode",	gameMode.ToString());



			Connection.Send(new ExtensionRequest("player.JoinGame", paramsSFS_));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: JoinGame: SmartFox not logged in");

		}

	}



	/// <summary>
	/// Targets LastJoinedRoom, so it assumes the join has completed. Perks are sent as their
	/// integer values in list order; a null list throws.
	/// </summary>
	public static void InitGame(EWeaponType defaultWeaponType, EWeaponType boostWeaponType, List<EPerkType> perkTypes)

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			paramsSFS_.PutInt("defaultWeaponType",	(int)defaultWeaponType);

			paramsSFS_.PutInt("boostWeaponType",	(int)boostWeaponType);



			paramsSFS_.PutIntArray("perkIds",		perkTypes.Select(x => (int)x).ToArray());



			Connection.Send(new ExtensionRequest("game.Init", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: InitGame: SmartFox not logged in");

		}

	}



	public static void ReadyGame()

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			Connection.Send(new ExtensionRequest("game.Ready", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: ReadyGame: SmartFox not logged in");

		}

	}



	public static void WeaponReload()

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			Connection.Send(new ExtensionRequest("game.WeaponReload", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: WeaponReload: SmartFox not logged in");

		}

	}



	public static void Suicide()

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			Connection.Send(new ExtensionRequest("game.Suicide", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: Suicide: SmartFox not logged in");

		}

	}



	/// <summary>
	/// Same payload as InitGame, sent under the "game.Revive" command.
	/// </summary>
	public static void Revive(EWeaponType defaultWeaponType, EWeaponType boostWeaponType, List<EPerkType> perkTypes)

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			paramsSFS_.PutInt("defaultWeaponType",	(int)defaultWeaponType);

			paramsSFS_.PutInt("boostWeaponType",	(int)boostWeaponType);



			paramsSFS_.PutIntArray("perkIds",		perkTypes.Select(x => (int)x).ToArray());



			Connection.Send(new ExtensionRequest("game.Revive", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: Revive: SmartFox not logged in");

		}

	}



	public static void LeaveGame()

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			Connection.Send(new ExtensionRequest("game.Leave", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: LeaveGame: SmartFox not logged in");

		}

	}



	public static void GetLeaderboard()

	{

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			Connection.Send(new ExtensionRequest("game.GetLeaderboard", paramsSFS_, Connection.LastJoinedRoom));

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: GetLeaderboard: SmartFox not logged in");

		}

	}



	#endregion game.*



	/// <summary>
	/// Returns 0 when not logged in.
	/// </summary>
	public static int GetMyUserId()

	{

		int userId	= IsLoggedIn ? Connection.MySelf.Id : 0;



		return userId;

	}



    /// <summary>
    /// Only the direction is sent. Example: (3,4) becomes (0.6,0.8); a zero vector stays zero. "t"
    /// is seconds since startup, taken as the send time. The last argument sends over UDP when
    /// UDPIsUp is true, otherwise over TCP.
    /// </summary>
    public static void PlayerMove(Vector2 moveVector)

    {

        if(IsLoggedIn)

        {

			moveVector			= moveVector.normalized;



			ISFSObject paramsSFS_	= new SFSObject();



			paramsSFS_.PutFloat("x", moveVector.x);

			paramsSFS_.PutFloat("y", moveVector.y);



			paramsSFS_.PutFloat("t", Time.realtimeSinceStartup);



			Connection.Send(new ExtensionRequest("game.Move", paramsSFS_, Connection.LastJoinedRoom, UDPIsUp));

        }

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: PlayerMove: SmartFox not logged in");

		}

    }



    /// <summary>
    /// Unlike PlayerMove, the aim vector is not normalized, so its length reaches the server
    /// unchanged.
    /// </summary>
    public static void PlayerAim(Vector2 aimVector, bool shoot)

    {

        if (IsLoggedIn)

        {

			ISFSObject paramsSFS_	= new SFSObject();



			paramsSFS_.PutFloat("x", aimVector.x);

			paramsSFS_.PutFloat("y", aimVector.y);



            paramsSFS_.PutBool("s", shoot);



			paramsSFS_.PutFloat("t", Time.realtimeSinceStartup);



			Connection.Send(new ExtensionRequest("game.Aim", paramsSFS_, Connection.LastJoinedRoom, UDPIsUp));

        }

		else
		{

			LogWraper.LogError("ERROR: SmartFoxConnection: PlayerAim: SmartFox not logged in");
		}

    }



    public static void PlayerSprint(bool sprint)

    {

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			paramsSFS_.PutBool("a", sprint);



			Connection.Send(new ExtensionRequest("game.Sprint", paramsSFS_, Connection.LastJoinedRoom));

		}
		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: PlayerSprint: SmartFox not logged in");

		}

    }



	public static void GetLeaderBoard()

    {

		if (IsLoggedIn)

		{

			ISFSObject paramsSFS_ = new SFSObject();



			Connection.Send(new ExtensionRequest("game.GetLeaderboard", paramsSFS_, Connection.LastJoinedRoom));

		}
		else
		{

			LogWraper.LogError("ERROR: SmartFoxConnection: GetLeaderBoard: SmartFox not logged in");
		}

    }



    /// <summary>
    /// Goes out as a room public message whose text is a single space; the command and the smile id
    /// ride in the parameters.
    /// </summary>
    public static void SendSmile(ESmileType type)

    {

        if (IsLoggedIn)

        {

			ISFSObject paramsSFS_ = new SFSObject();



            paramsSFS_.PutInt("cmd", (int)EPublicMessageType.Smile);

            paramsSFS_.PutInt("smid", (int)type);
			
			Connection.Send(new PublicMessageRequest(" ", paramsSFS_, Connection.LastJoinedRoom));
        }
		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: SendSmile: SmartFox not logged in");

		}

    }



    /// <summary>

    /// Validate the value associated to the given key inside an SFSObject and SFSArray instances

    /// </summary>

    /// <param name="sfs_object">Instance of an object implementing the ISFSObject interface, which will be used to verify that the given key exists</param>

    /// <param name="key">A key to validate for existence inside the given object</param>

    /// <param name="valueType">The expected data type of the object extracted awith the given key</param>

    public static bool ValidateKey(ISFSObject sfs_object, string key, SFSDataType valueType)

    {

        // A missing key gives false. A stored NULL gives true for any expected type. For arrays, a
        // generic SFS_ARRAY is also accepted; FLOAT and DOUBLE count as one another, and so do INT
        // and LONG. Example: expecting INT with a stored LONG gives true; with a stored SHORT it
        // gives false.
        bool res = false;



        if(sfs_object.ContainsKey(key))

        {

            SFSDataType dataType = (SFSDataType)sfs_object.GetData(key).Type;



            if(dataType == SFSDataType.NULL)

            {

                res = true;

            }

            else

            {

                if(valueType == SFSDataType.INT_ARRAY)

                {

                    res = dataType == SFSDataType.INT_ARRAY || dataType == SFSDataType.SFS_ARRAY;

                }

                else if(valueType == SFSDataType.UTF_STRING_ARRAY)

                {

                    res = dataType == SFSDataType.UTF_STRING_ARRAY || dataType == SFSDataType.SFS_ARRAY;

                }

                else if(valueType == SFSDataType.FLOAT || valueType == SFSDataType.DOUBLE)

                {

					res = dataType == SFSDataType.FLOAT || dataType == SFSDataType.DOUBLE;

                }

                else if(valueType == SFSDataType.LONG || valueType == SFSDataType.INT)

                {

                    res = dataType == SFSDataType.LONG || dataType == SFSDataType.INT;

                }

                else

                {

                    res = dataType == valueType;

                }

            }

        }



        return res;

    }



	#region Event listeners methods



	#region Properties



	/// <summary>
	/// Lives on the instance, so Disconnect's destroy discards it.
	/// </summary>
	private static Dictionary<string, List<EventListenerDelegate>> EventListnersRestoreDictionary

	{

		get

		{

			if (Instance.eventListnersRestoreDictionary == null)

				Instance.eventListnersRestoreDictionary = new Dictionary<string, List<EventListenerDelegate>>();



			return Instance.eventListnersRestoreDictionary;

		}

	}



	private static Queue<BaseEvent> EventsQueue

	{

		get

		{

			if (Instance.eventsQueue == null)

				Instance.eventsQueue = new Queue<BaseEvent>();



			return Instance.eventsQueue;

		}

	}



	#endregion Properties



	/// <summary>
	/// The event-type key stays in the record even when its list becomes empty.
	/// </summary>
	public static void RemoveEventListner(string eventType, EventListenerDelegate listener)

	{

		if (IsInitialized)

		{

			Connection.RemoveEventListener(eventType, listener);

		}



		if (EventListnersRestoreDictionary.ContainsKey(eventType))

		{

			EventListnersRestoreDictionary[eventType].Remove(listener);

		}

	}



	/// <summary>
	/// While queuing or before initialization, the listener is only recorded.
	/// StopQueuingEvents(true) or Initialize_ attaches it later. Adding the same listener twice
	/// records it twice.
	/// </summary>
	public static void AddEventListener(string eventType, EventListenerDelegate listener)

	{

		if (IsInitialized && queuingEvents == false)
		{

			Connection.AddEventListener(eventType, listener);

		}



		if (!EventListnersRestoreDictionary.ContainsKey(eventType))

		{

			EventListnersRestoreDictionary[eventType] = new List<EventListenerDelegate>();

		}



		EventListnersRestoreDictionary[eventType].Add(listener);

	}



	/// <summary>
	/// Removes every listener, including this class's own handlers, then uses reflection to
	/// subscribe the queue handler to every public static string field of SFSEvent. Each event type
	/// the client raises is then captured in order.
	/// </summary>
	public static void StartQueuingEvents()

	{

		if (IsInitialized)

		{

			queuingEvents = true;



			Connection.RemoveAllEventListeners();



			List<FieldInfo> sfsEventFields = typeof(SFSEvent).GetFields(BindingFlags.Static | BindingFlags.Public).Where((field) => { return field.FieldType == typeof(string); }).ToList();



			foreach (FieldInfo field in sfsEventFields)

			{

				Connection.AddEventListener((string)field.GetValue(null), new EventListenerDelegate(Instance.OnSFSEventShouldBeQueued));

			}

		}

		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: StartQueuingEvents: SmartFox not initialized. Call SmartFoxConnection.Initialize() first");

		}

	}



	/// <summary>
	/// Removing works with a fresh delegate because C# delegates compare equal when their target
	/// and method match.
	/// </summary>
	public static void StopQueuingEvents(bool restoreEventListners)

	{

		if (IsInitialized)
		{

			if (queuingEvents)
			{

				queuingEvents = false;



				List<FieldInfo> sfsEventFields = typeof(SFSEvent).GetFields(BindingFlags.Static | BindingFlags.Public).Where((field) => { return field.FieldType == typeof(string); }).ToList();



				foreach (FieldInfo field in sfsEventFields)

				{

					Connection.RemoveEventListener((string)field.GetValue(null), new EventListenerDelegate(Instance.OnSFSEventShouldBeQueued));

				}



				if (restoreEventListners)

				{

					// Works on a copy so that listeners adding or removing listeners during the
					// replay do not break the loop.
					Dictionary<string, List<EventListenerDelegate>> eventListnersRestoreDictionary_ = new Dictionary<string, List<EventListenerDelegate>>(EventListnersRestoreDictionary);

		

					foreach (string eventType in eventListnersRestoreDictionary_.Keys.ToList())

					{

						List<EventListenerDelegate> eventListners_ = eventListnersRestoreDictionary_[eventType];



						if (eventListners_ != null && eventListners_.Count > 0)
						{

							foreach (EventListenerDelegate eventListner in eventListners_.ToList())

							{

								Connection.AddEventListener(eventType, eventListner);

							}

						}

					}



					// Queued events go straight to the recorded listeners instead of through the
					// dispatcher, so each listener receives each event exactly once.
					foreach (BaseEvent evt in EventsQueue.ToList())

					{

						if (eventListnersRestoreDictionary_.ContainsKey(evt.Type))

						{

							List<EventListenerDelegate> eventListners_ = eventListnersRestoreDictionary_[evt.Type];



							if (eventListners_ != null && eventListners_.Count > 0)
							{

								foreach (EventListenerDelegate eventListner in eventListners_.ToList())

								{

									eventListner(evt);

								}

							}

						}

					}

				}



				// Runs whether or not the events were replayed, so stale events never carry into
				// the next queuing session.
				EventsQueue.Clear();

			}
		}
		else

		{

			LogWraper.LogError("ERROR: SmartFoxConnection: StopQueuingEvents: SmartFox not initialized. Call SmartFoxConnection.Initialize() first");

		}

	}



	#endregion Event listeners methods



	#region Private methods



	/// <summary>

	/// Called by Initialize(out string)

	/// 

	/// INTERNAL METHOD

	/// </summary>

	private bool Initialize_(out string ErrorMessage)

	{

		// Null on success, including when the client already existed.
		ErrorMessage = null;



		if (!IsInitialized)

		{

			Connection = new SmartFox();



			if (!IsInitialized)

			{

				ErrorMessage = "Unknown Error. Can not create SmartFox object.";



				return false;

			}



			// Attaches the listeners recorded before this SmartFox object existed (AddEventListener
			// only records them then). Disconnect destroys this object with its records. The copy
			// protects the iteration from changes made by AddEventListener below.
			Dictionary<string, List<EventListenerDelegate>> eventListnersRestoreDictionary_ = new Dictionary<string, List<EventListenerDelegate>>(EventListnersRestoreDictionary);

		

			foreach (string eventType in eventListnersRestoreDictionary_.Keys.ToList())

			{

				List<EventListenerDelegate> eventListners_ = eventListnersRestoreDictionary_[eventType];



				if (eventListners_ != null && eventListners_.Count > 0)
				{

					foreach (EventListenerDelegate eventListner in eventListners_.ToList())

					{

						Connection.AddEventListener(eventType, eventListner);

					}

				}

			}



			// Going through AddEventListener both attaches these handlers and records them, so
			// StopQueuingEvents(true) restores them after StartQueuingEvents removed everything.
			AddEventListener(SFSEvent.UDP_INIT,				Instance.OnSFSEventUDPInit);
			AddEventListener(SFSEvent.EXTENSION_RESPONSE,	Instance.OnSFSEventExtensionResponse);
			AddEventListener(SFSEvent.PING_PONG,			Instance.OnSFSEventPingPong);
			AddEventListener(SFSEvent.ADMIN_MESSAGE,		Instance.OnSFSEventAdminMessage);



			AddEventListener(SFSEvent.LOGOUT,				Instance.OnSFSEventLogout);



			AddEventListener(SFSEvent.CONNECTION_LOST,		Instance.OnSFSEventConnectionLost);

			AddEventListener(SFSEvent.LOGOUT,				Instance.OnSFSEventLogout);

		}



		return true;

	}

	#endregion Private methods

	#endregion Methods

	#region MonoBehaviour



	/// <summary>
	/// The client holds incoming events until ProcessEvents is called. Pumping here runs every
	/// handler on the main thread at the fixed timestep rate.
	/// </summary>
	private void FixedUpdate()
	{
		if (IsInitialized)

		{
			smartFox.ProcessEvents();
		}
	}



	/// <summary>
	/// On pause, the lag monitor and UDP ping/pong are stopped but their flags are kept. On resume,
	/// those flags turn them back on with the stored settings, and then the queuing check starts.
	/// </summary>
	private void OnApplicationPause(bool paused)

	{

		if (IsInitialized)

		{

			if (!paused)

			{

				if (IsLoggedIn)

				{

					if (LagMonitorEnabled)

					{

						Connection.EnableLagMonitor(true, lagMonitorPeriodSeconds, lagMonitorQueueSize);

					}



					if (UDPIsUp)

					{

						StartUDPPingPong();

					}

				}

			}

			else

			{

				if (IsLoggedIn)

				{

					if (LagMonitorEnabled)

					{

						Connection.EnableLagMonitor(false);

					}



					if (UDPIsUp)

					{

						StopUDPPingPong();

					}

				}

			}



			if (!paused)

			{

				StartCoroutine(OnApplicationPauseCoroutine());

			}

		}

	}



	/// <summary>
	/// Starts queuing, then drains whatever the client already holds into the queue, then waits one
	/// frame before checking internet access. If the device is offline or the client is no longer
	/// connected, a synthetic CONNECTION_LOST joins the queue before the replay.
	/// </summary>
	private IEnumerator OnApplicationPauseCoroutine()

	{

		ProcessingExitFromPause = true;



		StartQueuingEvents();



		Connection.ProcessEvents();



		yield return null;



		System.Action onInternetConnectionNotAvailable = delegate()

		{

			BaseEvent evt = new BaseEvent(SFSEvent.CONNECTION_LOST);



			// Added after the events already queued, so listeners see the loss last.
			OnSFSEventShouldBeQueued(evt);



			StopQueuingEvents(true);



			ProcessingExitFromPause = false;

		};



		System.Action onInternetConnectionAvailable = delegate()

		{

			if (!IsConnected)

			{

				onInternetConnectionNotAvailable();

			}

			else

			{

				StopQueuingEvents(true);



				ProcessingExitFromPause = false;

			}

		};



		CheckForInternetConnection(onInternetConnectionAvailable, onInternetConnectionNotAvailable);

	}



	/// <summary>
	/// Disconnect runs first, while Instance can still be reached. The flag then stops Instance
	/// from creating a new object during teardown.
	/// </summary>
	private void OnApplicationQuit()

	{

		Disconnect();



		isShuttingDown = true;

	}



	/// <summary>
	/// Resetting the delay gives a fresh 5 s window. The coroutines are started by name so that
	/// StopUDPPingPong can stop them by the same names.
	/// </summary>
	private void StartUDPPingPong()

	{

		udpPongDelay = 0.0f;



		StartCoroutine("UDPPingCoroutine");

		StartCoroutine("UDPPongCoroutine");

	}

	private void StopUDPPingPong()

	{

		StopCoroutine("UDPPingCoroutine");

		StopCoroutine("UDPPongCoroutine");

	}



	#endregion MonoBehaviour



	#region UDP ping pong



	/// <summary>
	/// Sends one "up" request per second while UDPIsUp. Each reply resets udpPongDelay in
	/// OnSFSEventExtensionResponse.
	/// </summary>
	private IEnumerator UDPPingCoroutine()

	{

		while (UDPIsUp)

		{

			ISFSObject params_ = new SFSObject();



			Connection.Send(new ExtensionRequest("up", params_));



			yield return new WaitForSeconds(1.0f);

		}

	}



	/// <summary>
	/// Adds frame time each frame. Example: at 60 fps, about 300 frames without an "up" reply push
	/// the delay past 5 s. DisableUDP then clears udpIsUp, and the loop ends on the next frame.
	/// </summary>
	private IEnumerator UDPPongCoroutine()

	{

		while(UDPIsUp)

		{

			udpPongDelay += Time.deltaTime;



			if (udpPongDelay > 5.0f)

			{

				DisableUDP();

			}



			yield return null;

		}

	}



	#endregion UDP ping pong



	#region SFSEvent Delegates



	/// <summary>
	/// Uses the field directly instead of the EventsQueue property; both create the queue on first
	/// use.
	/// </summary>
	private void OnSFSEventShouldBeQueued(BaseEvent evt)

	{

		if (eventsQueue == null)

			eventsQueue = new Queue<BaseEvent>();



		eventsQueue.Enqueue(evt);

	}



	/// <summary>
	/// Only SERVER_WORKS_SCHEDULED has an effect; no code here sets the flag back to false.
	/// </summary>
	private void OnSFSEventAdminMessage(BaseEvent evt)

	{

		LogWraper.LogWarning("SmartFoxConnection: OnAdminMessage: " + evt.ToString());



		string message = evt.Params.Contains("message")?(string)evt.Params["message"]:"UNKNOWN_MESSAGE";



		switch (message)

		{

		case "SERVER_WORKS_SCHEDULED":

			serverWorksScheduled = true;

			break;

		}

	}



	private void OnSFSEventUDPInit(BaseEvent evt)

	{

		#region SFSEvent.UDP_INIT Parameters

		// Name					Type			Description

		// success				Boolean			true if the UDP channel has been initialized correctly

		// error				String			In cases where the client encounters a failure (success=false) this parameter will contain an error description




		#endregion SFSEvent.UDP_INIT Parameters



		bool success	= evt.Params.Contains("success") ? (bool)evt.Params["success"] : false;



		// A missing "success" key counts as failure.
		if (success)

		{

			udpIsUp = true;



			StartUDPPingPong();
		}

		else

		{

			udpIsUp = false;



			StopUDPPingPong();



			StatisticsManager.Instance.TrackEvent("UDPDisable", null, StatisticFlags.ALL);

		}
	}



	private void OnSFSEventExtensionResponse(BaseEvent evt)

	{

		#region SFSEvent.EXTENSION_RESPONSE Parameters

		// Name					Type			Description

		// cmd					String			The name of the command

		// params				SFSObject		Contains the parameters of the response




		#endregion SFSEvent.EXTENSION_RESPONSE Parameters



		string cmd			= (string)evt.Params["cmd"];



		SFSObject paramsSFS_	= (SFSObject)evt.Params["params"];



		// Any "up" reply proves the UDP path still works, so the timeout window restarts.
		if (cmd == "up")

		{

			udpPongDelay = 0.0f;
		}
	}



	/// <summary>
	/// A missing "lagValue" gives 0.
	/// </summary>
	private void OnSFSEventPingPong(BaseEvent evt)

	{

		#region SFSEvent.PING_PONG Parameters

		// Name					Type			Description

		// lagValue				integer			How much this request lagged behind

		#endregion SFSEvent.PING_PONG Parameters



		lagValue = Mathf.Abs(evt.Params.Contains("lagValue")?(int)evt.Params["lagValue"]:0);

	}



	/// <summary>
	/// Clears the flag so that LagMonitorEnabled and OnApplicationPause will not turn monitoring
	/// back on.
	/// </summary>
	private void OnSFSEventLogout(BaseEvent evt)

	{

		if (lagMonitorEnabled)

		{

			lagMonitorEnabled = false;



			Connection.EnableLagMonitor(false);

		}

	}



	/// <summary>
	/// Unlike logout, this also drops the UDP state and stops both ping/pong coroutines.
	/// </summary>
	private void OnSFSEventConnectionLost(BaseEvent evt)

	{

		if (lagMonitorEnabled)

		{

			lagMonitorEnabled = false;



			Connection.EnableLagMonitor(false);

		}



		udpIsUp = false;



		StopUDPPingPong();

	}



	#endregion SFSEvent Delegates



	#region Static Fields



	/// <summary>
	/// Used both in the connection config and in the login request.
	/// </summary>
	private static string zone	= "Survivio";



	/// <summary>
	/// Set only by Init; read by Connect, Address and ServerConfig.
	/// </summary>
	public static SmartFoxConnectionConfig _serverConfig;



	private static bool serverWorksScheduled = false;



	#endregion Static Fields



	#region Fields



	private SmartFox smartFox;



	private Dictionary<string, List<EventListenerDelegate>> eventListnersRestoreDictionary;



	// Use queue to preserve events list order

	private Queue<BaseEvent> eventsQueue;



	/// <summary>
	/// Kept so OnApplicationPause can re-enable the monitor with the same arguments.
	/// </summary>
	private int			lagMonitorPeriodSeconds;

	private int			lagMonitorQueueSize;

	private bool		lagMonitorEnabled;

	private int			lagValue;



	/// <summary>
	/// Seconds since the last "up" reply; past 5 it disables UDP.
	/// </summary>
	private float		udpPongDelay;
	private bool		udpIsUp;



	#endregion Fields



	#region Instance

	
	private static SmartFoxConnection mInstance	= null;

	private static bool isShuttingDown;



	protected static bool _processingExitFromPause;



	/// <summary>
	/// Static, so it survives the instance being destroyed. While true, AddEventListener only
	/// records listeners.
	/// </summary>
	public static bool queuingEvents = false;



	#endregion Instance

}
