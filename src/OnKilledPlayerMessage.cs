/// <summary>
/// Payload carrying the nickname that belongs to a player-kill event.
/// </summary>
public struct OnKilledPlayerMessage {
    public string nickname;
}
