/// <summary>
/// Win, Lose or Draw as a game's outcome; None is zero.
/// </summary>
public enum EGameResultType
{
	None = 0,
	Win = 1,
	Lose = 2,
	Draw = 3
}
