/// <summary>
/// Payload reporting whether aiming is now switched on or off.
/// </summary>
public struct OnAimingStateChangedMessage {
    public bool aiming;
}
