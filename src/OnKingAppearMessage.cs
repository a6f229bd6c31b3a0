/// <summary>
/// Payload carrying the user id of the player who has become king.
/// </summary>
public struct OnKingAppearMessage {

    public int kingUid;
}
