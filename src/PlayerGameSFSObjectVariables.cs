/// <summary>
/// Holds the key for reading a player's base stamina from keyed data.
/// </summary>
public static class PlayerGameSFSObjectVariables {
    public const string BaseStamina = "baseStamina";
}
