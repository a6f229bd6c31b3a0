/// <summary>
/// Sent when a zombie killed the own player; it carries nothing.
/// </summary>
public struct OnPlayerKilledByZombieMessage
{
}
