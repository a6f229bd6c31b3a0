using System;
using UnityEngine;

/// <summary>
/// Banner for kills in quick succession; the argument is the number of kills.
/// </summary>
public class ComboAchievementMessageUIManager : BaseAchievementMessageUIManager
{
	[SerializeField]
	protected ComboMessageUIAnimatorController messageUIAnimatorController;

	private static ComboAchievementMessageUIManager instance = null;

	public static ComboAchievementMessageUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindInstance<ComboAchievementMessageUIManager>();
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
	/// Two kills are a double kill, three a triple kill, more a multi kill.
	/// </summary>
	public override void AchievmentCompleted(params object[] args)
	{
		int comboKillsCount = args != null && args.Length > 0 ? Convert.ToInt32(args[0]) : 0;

		string key = GameStrings.Game_AchievementComboMultiKill;
		if (comboKillsCount <= 2)
		{
			key = GameStrings.Game_AchievementComboDoubleKill;
		}
		else if (comboKillsCount == 3)
		{
			key = GameStrings.Game_AchievementComboTripleKill;
		}

		AddMessage(GameStrings.GetLocalizedString(key));
	}
}
