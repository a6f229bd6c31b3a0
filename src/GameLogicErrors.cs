/// <summary>
/// String error identifiers for an unknown server error, a connection never established, and a lost
/// connection.
/// </summary>
public static class GameLogicErrors {
    public const string UNKNOWN_SERVER_ERROR = "UNKNOWN_SERVER_ERROR";
    public const string CONNECTION_NOT_ESTABILISHED = "CONNECTION_NOT_ESTABILISHED";
    public const string CONNECTION_LOST = "CONNECTION_LOST";
}
