/// <summary>
/// Arrives as "pickupType" on the wire; the name is a folder of the pickup prefab path.
/// </summary>
public enum EPickupType
{
	Undefined = 0,
	BONUSES = 1,
	INGAME_WEAPONS = 2,
	PERKS = 3
}
