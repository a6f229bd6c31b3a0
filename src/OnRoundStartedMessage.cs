/// <summary>
/// Sent when the round timer starts; it carries nothing.
/// </summary>
public struct OnRoundStartedMessage
{
}
