/// <summary>
/// Payload carrying the user id of whoever fired a shot.
/// </summary>
public struct OnShootMessage {
    public int shooterUid;
}
