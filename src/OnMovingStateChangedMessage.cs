/// <summary>
/// Payload reporting whether movement has now been switched on or off.
/// </summary>
public struct OnMovingStateChangedMessage {
    public bool moving;
}
