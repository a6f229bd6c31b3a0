/// <summary>
/// Sent to the game server by name ("gameMode").
/// </summary>
public enum EGameModeType
{
	Training = 0,
	Sandbox = 1,
	FreeForAll = 2,
	TeamDeathMatch = 3,
	KillingTram = 4
}
