/// <summary>
/// String error identifiers for connection and session failures, each spelled exactly like its
/// constant name. Apart from UNKNOWN_ERROR, the twelve entries follow the same order as the
/// ESFSErrorCodes values 1 through 12, from a bad application version to a join-game timeout.
/// </summary>
public static class SFSErrorMessages {
    public const string UNKNOWN_ERROR = "UNKNOWN_ERROR";
    public const string BAD_APPLICATION_VERSION = "BAD_APPLICATION_VERSION";
    public const string SERVER_WORKS_SCHEDULED = "SERVER_WORKS_SCHEDULED";
    public const string SERVER_NOT_REACHABLE = "SERVER_NOT_REACHABLE";
    public const string NO_INTERNET_CONNECTION = "NO_INTERNET_CONNECTION";
    public const string CONNECTION_FAILED = "CONNECTION_FAILED";
    public const string CONNECTION_TIMEOUT = "CONNECTION_TIMEOUT";
    public const string CONNECTION_LOST = "CONNECTION_LOST";
    public const string LOGIN_FAILED = "LOGIN_FAILED";
    public const string LOGIN_TIMEOUT = "LOGIN_TIMEOUT";
    public const string UDP_INIT_FAILED = "UDP_INIT_FAILED";
    public const string JOIN_GAME_FAILED = "JOIN_GAME_FAILED";
    public const string JOIN_GAME_TIMEOUT = "JOIN_GAME_TIMEOUT";
}
