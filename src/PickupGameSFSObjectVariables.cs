/// <summary>
/// Keys for reading a pickup's type and its entity id from keyed data.
/// </summary>
public static class PickupGameSFSObjectVariables {
    public const string pickupType = "pickupType";
    public const string entityID = "entityID";
}
