/// <summary>
/// Sent when the surroundings (an explosion) killed the own player; it carries nothing.
/// </summary>
public struct OnPlayerKilledByEnvironmentMessage
{
}
