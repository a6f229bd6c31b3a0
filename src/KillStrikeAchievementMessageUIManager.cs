using System;
using UnityEngine;

/// <summary>
/// Banner for a kill streak; the argument is the number of kills. The banner takes a title, a
/// line under it and the number.
/// </summary>
public class KillStrikeAchievementMessageUIManager : BaseAchievementMessageUIManager
{
	[SerializeField]
	protected KillStrikeMessageUIAnimatorController messageUIAnimatorController;

	private static KillStrikeAchievementMessageUIManager instance = null;

	public static KillStrikeAchievementMessageUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindInstance<KillStrikeAchievementMessageUIManager>();
			}
			return instance;
		}
	}

	protected override BaseAchievmentUIAnimatorController MessageUIAnimatorController
	{
		get
		{
			return messageUIAnimatorController;
		}
	}

	/// <summary>
	/// The line under the title has two wordings: the first for fewer than five kills, the second
	/// from five on.
	/// </summary>
	public override void AchievmentCompleted(params object[] args)
	{
		int killStrikeKillsCount = args != null && args.Length > 0 ? Convert.ToInt32(args[0]) : 0;

		string numberKey = killStrikeKillsCount < 5 ? GameStrings.Game_AchievementKillNumberStrike1 : GameStrings.Game_AchievementKillNumberStrike2;

		AddMessage(GameStrings.GetLocalizedString(GameStrings.Game_AchievementKillStrike),
		           string.Format(GameStrings.GetLocalizedString(numberKey), killStrikeKillsCount),
		           killStrikeKillsCount.ToString());
	}
}
