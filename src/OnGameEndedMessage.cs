/// <summary>
/// Payload carrying the game mode type of the game that has just ended.
/// </summary>
public struct OnGameEndedMessage 
{
	public EGameModeType type;
}
