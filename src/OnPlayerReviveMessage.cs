/// <summary>
/// Sent when the own player comes back to life after a revive; it carries nothing.
/// </summary>
public struct OnPlayerReviveMessage
{
}
