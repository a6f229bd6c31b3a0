/// <summary>
/// Serialized in every reward item. The level-up list sorts by the number, so money comes before
/// weapons, perks and health.
/// </summary>
public enum ERewardType
{
	WEAPON_BOOST = 0,
	MONEY = 1,
	SKIN = 2,
	WEAPON = 3,
	PERK = 4,
	REMOVE_ADS = 5,
	LIVES = 6,
	PackOffer = 7
}
