/// <summary>
/// Payload carrying the error string that explains why the game was broken off.
/// </summary>
public struct OnGameBreakMessage {
	public string error;
}
