/// <summary>
/// Numeric connection, login and game-join failure codes: None is -1, Undefined is 0, and specific
/// failures run from 1 to 12.
/// </summary>
public enum ESFSErrorCodes {
    None = -1,
    Undefined = 0,

    BadAppVersion = 1,
    ServerWorksScheduled = 2,
    ServerNotReachable = 3,
    NoInternetConnection = 4,
    ConnectionFailed = 5,
    ConnectionTimeOut = 6,
    ConnectionLost = 7,
    LoginFailed = 8,
    LoginTimeOut = 9,
    UdpInitFailed = 10,
    JoinGameFailed = 11,
    JoinGameTimeOut = 12
}
