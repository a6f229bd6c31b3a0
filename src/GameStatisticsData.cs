/*
 * Keeps the player's statistics for the last round and the current life. Instance is reached
 * through the user data object and does not create its own singleton. Round counters are filled
 * from a SmartFox SFSObject sent after a round and reset by ClearRoundStatistics. Life counters
 * are plain properties reset by ClearLifeStatistics.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;

public class GameStatisticsData : IUserData
{
	/// <summary>
	/// Weapon types of the boosts used in the last game; emptied when round statistics are cleared.
	/// </summary>
	private List<EWeaponType> usedBoostsLastGame = new List<EWeaponType>();
	private Dictionary<EGameRoundStatisticType, int> roundStatistics = new Dictionary<EGameRoundStatisticType, int>();

	#region Getters/Setters

	public static GameStatisticsData Instance
	{
		get
		{
			return UserData.Instance.gameStatisticsData;
		}
	}

	public EGameModeType LastGameMode
	{
		get;
		set;
	}

	public List<EWeaponType> UsedBoostsLastGame
	{
		get
		{
			return usedBoostsLastGame;
		}
		set
		{
			usedBoostsLastGame = value;
		}
	}

	public int LifeSoftMoneyProfit
	{
		get;
		set;
	}

	public int LifeHardMoneyProfit
	{
		get;
		set;
	}

	public int LifeZombieFrags
	{
		get;
		set;
	}

	public int LifePlayerFrags
	{
		get;
		set;
	}

	public EGameResultType RoundResult
	{
		get;
		set;
	}

	public Dictionary<EGameRoundStatisticType, int> RoundStatistics
	{
		get
		{
			// When the map is null or empty, it is rebuilt with an entry of 0 for every statistic
			// type, so lookups by any type succeed.
			if (roundStatistics == null || roundStatistics.Count == 0)
			{
				roundStatistics = new Dictionary<EGameRoundStatisticType, int>();
				foreach (EGameRoundStatisticType statisticType in AppTypesEnumValues.EGameRoundStatisticTypeValues)
				{
					roundStatistics[statisticType] = 0;
				}
			}

			return roundStatistics;
		}
	}

	/// <summary>
	/// Each short server key maps to one statistic; a key missing from the packet leaves that
	/// counter unchanged. Writes go straight to the field, not through the RoundStatistics getter.
	/// </summary>
	public void ParseLastRoundStatisticsData(ISFSObject sfsData)
	{
		if (sfsData.ContainsKey("tsexp")) 
		{
			roundStatistics[EGameRoundStatisticType.ExperienceProfit] = sfsData.GetInt("tsexp");
		}

		if (sfsData.ContainsKey("tskp")) 
		{
			roundStatistics[EGameRoundStatisticType.UserFrags] = sfsData.GetInt("tskp");
		}

		if (sfsData.ContainsKey("tskz")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Zombie_Frags] = sfsData.GetInt("tskz");
		}

		if (sfsData.ContainsKey("tskt")) 
		{
			roundStatistics[EGameRoundStatisticType.TanksKills] = sfsData.GetInt("tskt");
		}

		if (sfsData.ContainsKey("tske")) 
		{
			roundStatistics[EGameRoundStatisticType.ExcavatorKills] = sfsData.GetInt("tske");
		}

		if (sfsData.ContainsKey("tsks")) 
		{
			roundStatistics[EGameRoundStatisticType.UserKillStreak] = sfsData.GetInt("tsks");
		}

		if (sfsData.ContainsKey("tsdk")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Masterr_Frags] = sfsData.GetInt("tsdk");
		}

		if (sfsData.ContainsKey("tstk")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Titan_Frags] = sfsData.GetInt("tstk");
		}

		if (sfsData.ContainsKey("tsmk")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Toxic_Frags] = sfsData.GetInt("tsmk");
		}

		if (sfsData.ContainsKey("tsdb")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Destroyed_Boxes] = sfsData.GetInt("tsdb");
		}

		if (sfsData.ContainsKey("tsct")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Toxic_Containers] = sfsData.GetInt("tsct");
		}

		if (sfsData.ContainsKey("tskm")) 
		{
			roundStatistics[EGameRoundStatisticType.Round_Master] = sfsData.GetInt("tskm");
		}
	}

	public void ClearRoundStatistics()
	{
		RoundResult = EGameResultType.None;
		// Reading RoundStatistics here also builds the zeroed map if it was empty.
		if (RoundStatistics != null && RoundStatistics.Count > 0)
		{
			// Keys are copied first because enumerating Keys while assigning through the indexer
			// can invalidate the enumerator.
			List<EGameRoundStatisticType> keys = new List<EGameRoundStatisticType>(RoundStatistics.Keys);
			foreach (EGameRoundStatisticType key in keys)
			{
				RoundStatistics[key] = 0;
			}
		}

		UsedBoostsLastGame.Clear();
	}

	public void ClearLifeStatistics()
	{
		LifeHardMoneyProfit = 0;
		LifePlayerFrags = 0;
		LifeSoftMoneyProfit = 0;
		LifeZombieFrags = 0;
	}

	#endregion

	#region IUserData

	/// <summary>
	/// Intentionally empty; state starts from field initializers.
	/// </summary>
	public void Init()
	{

	}

	#endregion
}
