/*
 * Puts the victim's nickname into the localized kill message and passes it to AddMessage; the
 * override hands the base class the serialized animator controller.
 */
using UnityEngine;

/// <summary>
/// Banner for a kill of another player; the argument is the victim's nickname.
/// </summary>
public class OneKillAchievementMessageUIManager : BaseAchievementMessageUIManager
{
	[SerializeField]
	protected OneKillMessageUIAnimatorController messageUIAnimatorController;

	private static OneKillAchievementMessageUIManager instance = null;

	public static OneKillAchievementMessageUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				// Cached after the first FindInstance; looked up again while the reference is
				// null.
				instance = FindInstance<OneKillAchievementMessageUIManager>();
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

	public override void AchievmentCompleted(params object[] args)
	{
		// A missing or null first argument gives an empty nickname rather than an error.
		string nickname = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : string.Empty;
		AddMessage(string.Format(GameStrings.GetLocalizedString(GameStrings.Game_KilledOtherPlayer_Message), nickname));
	}
}
