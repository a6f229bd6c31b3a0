/// <summary>
/// Short item-variable keys for a player's user id, stamina, flags and data.
/// </summary>
public static class PlayerGameMMOItemVariables {
    public const string UserId = "uid";
    public const string Stamina = "st";
    public const string Flags = "f";
    public const string Data = "d";
}
