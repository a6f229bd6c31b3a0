/// <summary>
/// Values are the server's perk bit indices (bit 8 + value of the "f" word), so they stay within
/// 0..23. UNDEFINED is 0, the value of an unset serialized field. The name forms sprite names,
/// prefs keys and localization keys.
/// </summary>
public enum EPerkType
{
	UNDEFINED = 0,
	MEDIKIT = 1,
	GRENADE_VEST_1 = 2,
	DAMAGE_REDUCE_20 = 3,
	DAMAGE_REDUCE_40 = 4,
	SuperArmor = 5,
	SuperHealthRegen = 6,
	SuperPowerIncrease = 7,
	ArmorPerm = 8,
	HealRegenPerm = 9,
	DamagePerm = 10
}
