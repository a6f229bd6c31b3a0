/// <summary>
/// Sent and received as "smid"; None (0) is no smile.
/// </summary>
public enum ESmileType
{
	None = 0,
	ANGER = 1,
	FUCKUP = 2,
	NO_GUN = 3,
	POOL = 4,
	ROFL = 5
}
