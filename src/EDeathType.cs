/// <summary>
/// Arrives as "dt" on the wire.
/// </summary>
public enum EDeathType
{
	Player = 0,
	Environment = 1
}
