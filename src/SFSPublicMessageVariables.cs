/// <summary>
/// Keys for public message payloads: command, data, error, sender and smile id.
/// </summary>
public static class SFSPublicMessageVariables {
    public const string Cmd = "cmd";
    public const string Data = "data";
    public const string Error = "error";

    public const string Sender = "sender";
    public const string SmileId = "smid";
}
