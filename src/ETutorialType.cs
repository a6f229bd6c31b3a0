/// <summary>
/// Saved as ints in the "tut" pref.
/// </summary>
public enum ETutorialType
{
	FirstLaunchWeaponSelectType = 0,
	FirstLaunchSelectPerkType = 1,
	PlayFirstGameType = 2,
	SuggestBoostWithVideoType = 3,
	DestroyFractionProductionBuildingType = 4,
	COMMAND_DELIVERED = 5,
	Movement = 6,
	Aiming = 7,
	GetBonusClicked = 8
}
