/// <summary>
/// Serialized in the ads settings; the number is part of the ad prefs keys.
/// </summary>
public enum EAdType
{
	Interstitial = 0,
	RewardBoostIns = 1,
	SuggestBoostType = 2,
	SuggestPerkType = 3,
	SuggestBoostPerkType = 4,
	RewardMoreMoneyType = 5,
	PerkBuy = 6,
	ShowEndGamePopUp = 7,
	AfterAllPerksAreUsedUpBeforeRespawn = 8
}
