/// <summary>
/// Payload carrying the user id of whoever killed the current king.
/// </summary>
public struct OnKingDeathMessage {
    public int killerUid;
}
