/// <summary>
/// Round statistics: the first twelve come from the game-over answer (tsexp, tskp, tskz, tskt,
/// tske, tsks, tsdk, tstk, tsmk, tsdb, tsct, tskm), the rest are counted on the client. The name
/// forms the sprite name "icon_&lt;name&gt;".
/// </summary>
public enum EGameRoundStatisticType
{
	ExperienceProfit = 0,
	UserFrags = 1,
	Round_Zombie_Frags = 2,
	TanksKills = 3,
	ExcavatorKills = 4,
	UserKillStreak = 5,
	Round_Masterr_Frags = 6,
	Round_Titan_Frags = 7,
	Round_Toxic_Frags = 8,
	Round_Destroyed_Boxes = 9,
	Round_Toxic_Containers = 10,
	Round_Master = 11,
	SoftMoneyProfit = 12,
	HardMoneyProfit = 13,
	UserScore = 14
}
