/// <summary>
/// Numbered kinds of in-game message: combo, kill strike, single kill and simple message.
/// </summary>
public enum GameMessageType {
	Undefined = 0,
	Combo = 1,
	KillStrike = 2,
	OneKill = 3,
    SimpleMessage = 4
}
