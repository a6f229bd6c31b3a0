/// <summary>
/// Sent when the own player has spawned and the game is under way; it carries nothing.
/// </summary>
public struct OnGameStartedMessage
{
}
