/// <summary>
/// None is 0: the weapon field of the "d" word is 5 bits, so every value stays below 32. The int is
/// also sent, saved in prefs and used as the weapon's prefab id; the name forms prefab paths and
/// localization keys.
/// </summary>
public enum EWeaponType
{
	None = 0,
	Desert_Eagle = 1,
	SK_E = 2,
	Railgun = 3,
	TankRobot = 4,
	Catapult = 5
}
