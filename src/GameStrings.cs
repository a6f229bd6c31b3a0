/*
 * Picks a language for the game, loads the matching localization text asset, and turns keys into
 * translated strings. The static constructor sets the locale from the system language the first
 * time the class is used. The Instance getter then lazily creates the singleton, loads the asset
 * for that locale, falling back to any asset in the folder, hands it to Localization and checks
 * every key field against it. GetLocalizedString and the typed helpers build keys, often from enum
 * names, and look them up through that singleton. SetCustomLocale stores a new locale and drops
 * the singleton so the next access reloads.
 */
using System;
using UnityEngine;
using SyvaNix.Common;

public class GameStrings {

	/// <summary>
	/// Null until the first Instance access in play mode, and set back to null by SetCustomLocale
	/// so the next access loads the new language.
	/// </summary>
	protected static GameStrings mInstance = null;

	/// <summary>
	/// Runs once, before any static member of the class is first used, so CurrentLocale is set from
	/// the system language before Instance reads it; whatever CurrentLocale held before is
	/// overwritten at that point.
	/// </summary>
	static GameStrings() {
		SetUpLocale();
	}
	
	/// <summary>
	/// Lazy singleton; the object holds no data of its own, and building it is what loads the
	/// shared Localization table.
	/// </summary>
	public static GameStrings Instance {
		get {
			// Outside play mode inside the editor no asset is loaded and null is returned;
			// GetLocalizedString checks isPlaying for the same reason before using the instance.
			if (Application.isEditor && !Application.isPlaying) {
				return null;
			}			
		
			if (mInstance == null) {
				// Assigned before loading so that CheckLocalization, which reads Instance again,
				// gets this object instead of starting a second load.
				mInstance = new GameStrings();
				string path = "Localization/";
				// The asset name is the locale code indexed by CurrentLocale, so a code C gives
				// the Resources path "Localization/C".
				string filename = path + GameConstants.LocaleCodes[PlayerPrefsManager.CurrentLocale];

				TextAsset textAsset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
				if (textAsset == null) {
					LogWraper.LogError(string.Format("ERROR: GameStrings: Localization TextAsset at path: {0} not found", filename));
					// Fallback: every TextAsset under the folder is loaded and whichever the array
					// holds first is used, so the game still shows text in some language.
					UnityEngine.Object[] objs = Resources.LoadAll(path, typeof(TextAsset));
					if (objs != null && objs.Length > 0) {
						textAsset = objs[0] as TextAsset;
						LogWraper.LogWarning("WARNING: GameStrings: Load localization text asset from path: " + path + textAsset.name);
					} else {
						LogWraper.LogError(string.Format("ERROR: GameStrings: No one TextAsset found at path: {0}", path));	
					}
				}

 				// If neither load found an asset, the singleton stays created but nothing is
 				// loaded, and later Instance calls do not retry until SetCustomLocale clears it.
 				if (textAsset != null) {
					Localization.Load(textAsset);
					// The language name comes from the asset actually loaded, so after a fallback
					// it names the fallback file, not the requested locale.
					Localization.language = textAsset.name;
					CheckLocalization();
				}
			}
			return mInstance;
		}
	}
	

	/// <summary>
	/// Clearing the instance is what makes the change take effect; the new asset is only loaded on
	/// the next Instance access.
	/// </summary>
	public static void SetCustomLocale(GameConstants.ELocale locale) {
		PlayerPrefsManager.CurrentLocale = locale;
		mInstance = null;
	}
	
	/// <summary>
	/// Maps the device language to a supported locale: Ukrainian, Russian and Belarusian all share
	/// the Russian locale, and any language not listed here falls back to English.
	/// </summary>
	protected static void SetUpLocale() {
		switch (Application.systemLanguage) {
			case SystemLanguage.Ukrainian:
			case SystemLanguage.Russian:
			case SystemLanguage.Belarusian:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.Russian;
				break;
			case SystemLanguage.German:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.German;
				break;
			case SystemLanguage.Spanish:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.Spanish;
				break;
			case SystemLanguage.Arabic:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.Arabic;
				break;
			case SystemLanguage.Thai:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.Thai;
				break;
			case SystemLanguage.Portuguese:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.Portuguese;
				break;
			default:
				PlayerPrefsManager.CurrentLocale = GameConstants.ELocale.English;
				break;
		}
	}

	/// <summary>
	/// Static entry point for all lookups; outside play mode it returns an empty string and never
	/// touches the instance or the asset.
	/// </summary>
	public static string GetLocalizedString(string key) {
		if (Application.isPlaying) {
			return Instance.GetLocalizedString_(key);
		} else {
			return string.Empty;

		}
	}
	
	/// <summary>
	/// A result equal to the key is treated as a missing translation: it is logged but still
	/// returned, so the raw key shows in the UI.
	/// </summary>
	protected string GetLocalizedString_(string key) {
		string translation = Localization.Get(key);
		if (translation.Equals(key)) {
			LogWraper.LogWarning("WARNING: GameStrings: Localized string not found: " + key);
		}
		return translation;
	}




	/// <summary>
	/// The key is the enum name plus "_WeaponTitle", so a type named X looks up "X_WeaponTitle".
	/// </summary>
	public static string GetLocalizedWeaponTitle(EWeaponType type)
	{
		// The weapon item is only used as an existence check; a type with no weapon data logs an
		// error and yields an empty string instead of a lookup.
		WeaponItem item = WeaponData.Instance.GetWeapon(type);
		if (item != null)
		{
			return GetLocalizedString(string.Format("{0}_WeaponTitle", type.ToString()));
		}
		LogWraper.LogError("ERROR: GameStrings: GetLocalizedWeaponTitle: Unknown weapon type: " + type.ToString());
		return string.Empty;
	}

	/// <summary>
	/// Unlike weapons and perks, skins are not checked against any data, so every skin type goes
	/// straight to a "{name}_SkinTitle" lookup.
	/// </summary>
	public static string GetLocalizedSkinTitle(ESkinType type)
	{
		return GetLocalizedString(string.Format("{0}_SkinTitle", type.ToString()));
	}

	public static string GetLocalizedPerkTitle(EPerkType type)
	{
		// Same gate as the weapon title: the perk must exist in PerkData, otherwise an error is
		// logged and an empty string is returned.
		PerkItem item = PerkData.Instance.GetPerk(type);
		if (item != null)
		{
			return GetLocalizedString(string.Format("{0}_PerkTitle", type.ToString()));
		}
		LogWraper.LogError("ERROR: GameStrings: GetLocalizedPerkTitle: Unknown perk type: " + type.ToString());
		return string.Empty;
	}

	/// <summary>
	/// The translation of "{name}_PerkDescriptionFormat" is used as a format string with PerkValue
	/// filling {0}; for example, the format "Damage +{0}%" with PerkValue 15 gives "Damage +15%".
	/// </summary>
	public static string GetLocalizedPerkDescription(EPerkType type)
	{
		PerkItem item = PerkData.Instance.GetPerk(type);
		if (item != null)
		{
			string descriptionFormat = GetLocalizedString(string.Format("{0}_PerkDescriptionFormat", type.ToString()));
			// The perk is looked up a second time for the value; if that lookup is null the result
			// is an empty string rather than the unformatted text.
			PerkItem powerUpItem = PerkData.Instance.GetPerk(type);
			return (powerUpItem != null) ? string.Format(descriptionFormat, powerUpItem.PerkValue) : string.Empty;
		}
		LogWraper.LogError("ERROR: GameStrings: GetLocalizedPerkDescription: Unknown perk type: " + type.ToString());
		return string.Empty;
	}

	/// <summary>
	/// Same pattern as GetLocalizedPerkDescription but with the "{name}_PerkOver" key, also filling
	/// {0} with the perk's PerkValue.
	/// </summary>
	public static string GetLocalizedPerkOver(EPerkType type){
		PerkItem item = PerkData.Instance.GetPerk(type);
		if (item != null)
		{
			string descriptionFormat = GetLocalizedString(string.Format("{0}_PerkOver", type.ToString()));
			PerkItem powerUpItem = PerkData.Instance.GetPerk(type);
			return (powerUpItem != null) ? string.Format(descriptionFormat, powerUpItem.PerkValue) : string.Empty;
		}
		LogWraper.LogError("ERROR: GameStrings: GetLocalizedPerkOver: Unknown perk type: " + type.ToString());
		return string.Empty;
	}
	
	/// <summary>
	/// Walks every public static field of type string by reflection, treats its value as a key, and
	/// warns when the loaded language has no translation for it.
	/// </summary>
	public static void CheckLocalization(){
		// Only fields are found here, so keys exposed as properties or built by methods, such as
		// SFS_OldVersionErrorAV_Message or Offers_OfferName, are never checked.
		System.Reflection.FieldInfo[] fields = GameStrings.Instance.GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
		foreach (System.Reflection.FieldInfo field in fields) {
			if (field.FieldType == typeof(string)) {
				string key = (string)field.GetValue(null);
				string translation = Localization.Get(key);
				
				// A key counts as missing when the lookup gives an empty result or gives the key
				// back unchanged.
				if (string.IsNullOrEmpty(translation) || translation.Equals(key)) {
					LogWraper.LogWarning("WARNING: Localized string not found for key: \"" + key + "\" in Language: \"" + Localization.language + "\"");
				}
			}
		}		
	}
	
	
	#region LOCALIZATION_STRINGS
	/// <summary>
	/// Each field holds a lookup key for GetLocalizedString, not the text itself; the value is the
	/// field's own name, so warnings from CheckLocalization point straight at the field.
	/// </summary>
	public static string TimeDays = "TimeDays";
	
	public static string TimeHour = "TimeHour";
	
	public static string TimeMinutes = "TimeMinutes";
	
	public static string TimeSeconds = "TimeSeconds";

	public static string ErrorAV_Title = "ErrorAV_Title";
	
	public static string WarningAV_Title = "WarningAV_Title";

	public static string OopsAV_Title = "OopsAV_Title";
	
	public static string NotEnoughMoneyAV_Message = "NotEnoughMoneyAV_Message";

	public static string BuyWithHardMoney = "BuyWithHardMoney";
	
	public static string Common_AddMoney = "Common_AddMoney";

	public static string Common_Close = "Common_Close";

	public static string Common_Play = "Common_Play";

	public static string Common_Cancel = "Common_Cancel";
	
	public static string Common_Buy = "Common_Buy";

	public static string Common_Continue = "Common_Continue";
	
	public static string Common_Ok = "Common_Ok";
	
	public static string Common_Yes = "Common_Yes";
	
	public static string Common_No = "Common_No";

	public static string Common_Free = "Common_Free";
	
	public static string Common_Game = "Common_Game";

	public static string Common_Next = "Common_Next";
	
	public static string Common_Back = "Common_Back";
	
	public static string Common_Facebook = "Common_Facebook";
	
	public static string Common_ClaimWithNumber = "Common_ClaimWithNumber";

	public static string Common_Watch = "Common_Watch";

	public static string Common_Get = "Common_Get";

	public static string Common_AdLoading = "Common_AdLoading";
	
	public static string Connection_LostError = "Connection_LostError";

	public static string Connection_CreateError = "Connection_CreateError";

	public static string SFS_InitErrorAV_Message = "SFS_InitErrorAV_Message";

	public static string SFS_BadResponseErrorAV_Message = "SFS_BadResponseErrorAV_Message";

	public static string SFS_CommonErrorAV_Message = "SFS_CommonErrorAV_Message";

	public static string SFS_ConnectionResponseTimeoutAV_Message = "SFS_ConnectionResponseTimeoutAV_Message";

	public static string WarningLoseProfitAV_Title = "WarningLoseProfitAV_Title";

	public static string WarningLoseProfitAV_Message = "WarningLoseProfitAV_Message";

	public static string WarningLoseProfitValueBotAV_Message = "WarningLoseProfitValueBotAV_Message";

	public static string WarningLoseProfitValueTopAV_Message = "WarningLoseProfitValueTopAV_Message";

	public static string WarningLoseProfitAV_Cancel = "WarningLoseProfitAV_Cancel";

	public static string WarningLoseProfitAV_Confirm = "WarningLoseProfitAV_Confirm";
	
	public static string PerkBuyAV_RequiredLevel = "PerkBuyAV_RequiredLevel";
	
	/// <summary>
	/// A property rather than a field, and its key differs from its name; CheckLocalization does
	/// not see it because it only reads fields.
	/// </summary>
	public static string SFS_OldVersionErrorAV_Message {
		get {return "SFS_OldVersionAndroidErrorAV_Message";}
	}

	public static string SFS_OldVersionErrorAV_ConfirmBtn = "SFS_OldVersionErrorAV_ConfirmBtn";

	public static string SFS_TechnicalWorkErrorAV_Message = "SFS_TechnicalWorkErrorAV_Message";

	public static string SFS_TechnicalWorkErrorAV_ConfirmBtn = "SFS_TechnicalWorkErrorAV_ConfirmBtn";

	public static string SFS_LoginErrorAV_Message = "SFS_LoginErrorAV_Message";

	public static string SFS_InitUDPErrorAV_Message = "SFS_InitUDPErrorAV_Message";

	public static string FB_ConnectErrorAV_Message = "FB_ConnectErrorAV_Message";

	public static string MaintenanceWorkAV_title = "MaintenanceWorkAV_title";
	
	public static string MaintenanceWorkAV_message = "MaintenanceWorkAV_message";
	
	public static string ResourcesManager_DownloadAssetsErrorAV_message = "ResourcesManager_DownloadAssetsErrorAV_message";

	public static string ResourcesManager_DownloadAssetsErrorAV_confirmButton = "ResourcesManager_DownloadAssetsErrorAV_confirmButton";

	public static string ResourcesManager_LoadAssetsErrorAV_message = "ResourcesManager_LoadAssetsErrorAV_message";

	public static string ResourcesManager_LoadAssetsErrorAV_confirmButton = "ResourcesManager_LoadAssetsErrorAV_confirmButton";

	public static string MainLobby_NicknameInputDefault = "MainLobby_NicknameInputDefault";

	public static string MainLobby_GetReady = "MainLobby_GetReady";
	
	public static string MainLobby_WeaponShopTitle = "MainLobby_WeaponShopTitle";	

	public static string MainLobby_Play = "MainLobby_Play";

	public static string Game_KilledOtherPlayer_Message = "Game_KilledOtherPlayer_Message";
	
	public static string Game_LeaderboardTitle = "Game_LeaderboardTitle";
		
	public static string Game_LeaderboardUserTeamTitle = "Game_LeaderboardUserTeamTitle";
	
	public static string Game_LeaderboardOpponentsTeamTitle = "Game_LeaderboardOpponentsTeamTitle";
	
	public static string Game_Leaderboard_DeadPlayerName = "Game_Leaderboard_DeadPlayerName";
	
	public static string Game_LeaderboardPositionTitle = "Game_LeaderboardPositionTitle";

	public static string Game_LeaderboardLevelTitle = "Game_LeaderboardLevelTitle";
	
	public static string Game_LeaderboardNicknameTitle = "Game_LeaderboardNicknameTitle";

	public static string Game_LeaderboardScoreTitle = "Game_LeaderboardScoreTitle";
		
	public static string Game_LeaderboardScoreRoundTitle = "Game_LeaderboardScoreRoundTitle";

	public static string Game_LeaderboardNoDataToDisplayText = "Game_LeaderboardNoDataToDisplayText";

	/// <summary>
	/// The key must match the localization file character for character, so this field's value and
	/// the entry in the text asset have to be spelled the same.
	/// </summary>
	public static string Game_LeaderboardWaitingForОpponent = "Game_LeaderboardWaitingForОpponent";

	public static string Game_LeaderboardWaitingForRoundStart = "Game_LeaderboardWaitingForRoundStart";

	public static string Game_SprintButtonTitle = "Game_SprintButtonTitle";

	public static string Game_AchievementComboDoubleKill = "Game_AchievementComboDoubleKill";

	public static string Game_AchievementComboTripleKill = "Game_AchievementComboTripleKill";

	public static string Game_AchievementComboMultiKill = "Game_AchievementComboMultiKill";

	public static string Game_AchievementKillStrike = "Game_AchievementKillStrike";

	public static string Game_AchievementKillNumberStrike1 = "Game_AchievementKillNumberStrike1";

	public static string Game_AchievementKillNumberStrike2 = "Game_AchievementKillNumberStrike2";
	
	public static string Game_TaskTitle = "Game_TaskTitle";
	
	public static string Game_TaskMissionCompleted = "Game_TaskMissionCompleted";

	public static string Game_TaskKillZombie = "Game_TaskKillZombie";
	
	public static string Game_TaskKillZombies = "Game_TaskKillZombies";

	public static string Game_TaskKillPlayer = "Game_TaskKillPlayer";
	
	public static string Game_TaskKillPlayers = "Game_TaskKillPlayers";

	public static string Game_TaskFindNewWeapon = "Game_TaskFindNewWeapon";

	public static string Game_GoToEvacMessage = "Game_GoToEvacMessage";

	public static string Game_TaskDestroyObjects = "Game_TaskDestroyObjects";
	
	public static string Game_RoundResultTitle_TDM_Win = "Game_RoundResultTitle_TDM_Win";
	
	public static string Game_RoundResultTitle_TDM_Defeat = "Game_RoundResultTitle_TDM_Defeat";	

	public static string Game_RoundResultTitle_TDM_Draw = "Game_RoundResultTitle_TDM_Draw";

	public static string Game_RoundResultTitle_FFA = "Game_RoundResultTitle_FFA";

	public static string Game_RoundResultTitle_KING = "Game_RoundResultTitle_KING";

	public static string Game_PerkSlotsTitle = "Game_PerkSlotsTitle";
	
	public static string Game_PerkTableTitle = "Game_PerkTableTitle";
		
	public static string Game_PerkSlotRemove = "Game_PerkSlotRemove";
	
	public static string Game_PerkSlotAdd = "Game_PerkSlotAdd";
	
	public static string Game_KingAppearUserMessage = "Game_KingAppearUserMessage";

	public static string Game_KingAppearOpponentMessage = "Game_KingAppearOpponentMessage";

	public static string Game_KingKilledUserMessage = "Game_KingKilledUserMessage";

	public static string Game_KingKilledOpponentMessage = "Game_KingKilledOpponentMessage";
		
	public static string Game_KingRoundStartMessage = "Game_KingRoundStartMessage";

	public static string Death_Title = "Death_Title";
	
	public static string Death_KilledByHumanText = "Death_KilledByHumanText";

	public static string Death_KilledByZombieText = "Death_KilledByZombieText";

	public static string Death_KilledByEnvironmentText = "Death_KilledByEnvironmentText";
	
	public static string Death_KilledByZombieTitle = "Death_KilledByZombieTitle";
	
	public static string Death_KilledByEnvironmentTitle = "Death_KilledByEnvironmentTitle";
	
	public static string Death_ReviveButtonTitle = "Death_ReviveButtonTitle";
	
	public static string Death_ExitButtonTitle = "Death_ExitButtonTitle";
	 
	public static string Death_WeaponsTitle = "Death_WeaponsTitle";

	public static string Death_BoostsTitle = "Death_BoostsTitle";

	
	public static string EndGame_GameOver = "EndGame_GameOver";
	
	public static string EndGame_YouWin = "EndGame_YouWin";

	public static string EndGame_Draw = "EndGame_Draw";

	public static string EndGame_Victory = "EndGame_Victory";

	public static string EndGame_Defeat = "EndGame_Defeat";

	public static string EndGame_TabTDMCommandTitle = "EndGame_TabTDMCommandTitle";
		
	public static string EndGame_TabFFACommandTitle = "EndGame_TabFFACommandTitle";
		
	public static string EndGame_TabRewardsTitle = "EndGame_TabRewardsTitle";
		
	public static string EndGame_GiftButtonClaimTitle = "EndGame_GiftButtonClaimTitle";
		
	public static string EndGame_GiftButtonWaitTitleFormat = "EndGame_GiftButtonWaitTitleFormat";
	
	public static string EndGame_AdButtonEarnedRightTitle = "EndGame_AdButtonEarnedRightTitle";
	
	public static string EndGame_RateButtonTitle = "EndGame_RateButtonTitle";

	public static string EndGame_GameStatisticNoDataToDisplayText = "EndGame_GameStatisticNoDataToDisplayText";
		
	public static string EndGame_XPText = "EndGame_XPText";
	
	
	public static string ExpModalWindow_LevelTitleTemplate = "ExpModalWindow_LevelTitleTemplate";
	

	/// <summary>
	/// The keys in this group are read the same way as all others: by passing the field to
	/// GetLocalizedString, and by the reflection check when a language loads.
	/// </summary>
	public static string  Settings_MuteSfxOnButtonTitle = "Settings_MuteSfxOnButtonTitle";

	public static string Settings_MuteSfxOffButtonTitle = "Settings_MuteSfxOffButtonTitle";

	public static string Settings_MuteMusicOnButtonTitle = "Settings_MuteMusicOnButtonTitle";
	
	public static string Settings_MuteMusicOffButtonTitle = "Settings_MuteMusicOffButtonTitle";
	
	public static string Settings_ConnectToFbButtonTitle = "Settings_ConnectToFbButtonTitle";
	
	public static string Settings_LogoutFromFbButtonTitle = "Settings_LogoutFromFbButtonTitle";

	public static string Settings_ConnectToFbButtonIcn = "Settings_ConnectToFbButtonIcn";
	
	public static string Settings_LogoutFromFbButtonIcn = "Settings_LogoutFromFbButtonIcn";
	
	public static string Settings_RestorePurchasesButtonTitle = "Settings_RestorePurchasesButtonTitle";
	
	public static string Settings_SaveBatteryButtonTitle = "Settings_SaveBatteryButtonTitle";

	public static string Settings_SaveBatteryOnButtonTitle = "Settings_SaveBatteryOnButtonTitle";

	public static string Settings_SaveBatteryOffButtonTitle = "Settings_SaveBatteryOffButtonTitle";

	public static string Settings_HapticFeedbackButtonTitle = "Settings_HapticFeedbackButtonTitle";

	public static string Settings_HapticFeedbackIcnOn = "Settings_HapticFeedbackIcnOn";

	public static string Settings_HapticFeedbackIcnOff = "Settings_HapticFeedbackIcnOff";

	public static string Settings_VersionNumberTitle = "Settings_VersionNumberTitle";
	/// <summary>
	/// These keys are checked for a translation like every other string field, since
	/// CheckLocalization does not care how the declarations are aligned.
	/// </summary>
	public static string Settings_iCloud_Button_Title	= "Settings_iCloud_Button_Title";
	public static string Settings_iCloud_Logined_Sign	= "Settings_iCloud_Logined_Sign";
	public static string Settings_iCloud_Not_Logined_Sign	= "Settings_iCloud_Not_Logined_Sign";
	public static string Settings_iCloud_Message_Not_Logined	= "Settings_iCloud_Message_Not_Logined";
	public static string Settings_iCloud_Message_Title	= "Settings_iCloud_Message_Title";
	public static string Settings_iCloud_Message_Logined	= "Settings_iCloud_Message_Logined";
	
	public static string Setting_FacebookExistingAccountTitle = "Setting_FacebookExistingAccountTitle";
	public static string Setting_FacebookExistingAccountMessage = "Setting_FacebookExistingAccountMessage";
	public static string Setting_FacebookExistingPopupLvlString = "Setting_FacebookExistingPopupLvlString";
	public static string Setting_FacebookExistingSelectTitle = "Setting_FacebookExistingSelectTitle";

	public static string WeaponsShop_Buy = "WeaponsShop_Buy";
	
	public static string WeaponsShop_Select = "WeaponsShop_Select";
	
	public static string WeaponsShop_DamageChar = "WeaponsShop_DamageChar";
	
	public static string WeaponsShop_SpeedChar = "WeaponsShop_SpeedChar";
	
	public static string WeaponsShop_RateChar = "WeaponsShop_RateChar";
	
	public static string WeaponsShop_Selected = "WeaponsShop_Selected";

	public static string WeaponsShop_RequiredLevel = "WeaponsShop_RequiredLevel";
	
	
	public static string FreeGift_TimerFormat = "FreeGift_TimerFormat";
	
	public static string FreeGift_SuggestLocalNotificationAlertMessageFormat = "FreeGift_SuggestLocalNotificationAlertMessageFormat";
	
	public static string FreeGift_DoubleRewardButtonTitle = "FreeGift_DoubleRewardButtonTitle";
	
	public static string FreeGift_DoubleRewardTitle = "FreeGift_DoubleRewardTitle";
	
	public static string FreeGift_DoubleRewardMessage = "FreeGift_DoubleRewardMessage";
	
	
	public static string MoreMoneyForVideoButtonTitle = "MoreMoneyForVideoButtonTitle";

	public static string MoreMoneySuggestPopupTitle = "MoreMoneySuggestPopupTitle";

	public static string MoreMoneySuggestPopupMessage = "MoreMoneySuggestPopupMessage";

	public static string MoreMoneyGotTitle = "MoreMoneyGotTitle";
	
	public static string MoreMoneyGot1 = "MoreMoneyGot1";
	
	public static string MoreMoneyGotMore1 = "MoreMoneyGotMore1";
	
	public static string SuggestBoostMessageTitle = "SuggestBoostMessageTitle";
	
	
	public static string LocalNotification_FreeGift = "LocalNotification_FreeGift";
	
	
	public static string InAppPurchase_GetProductsListErrorAV_Message = "InAppPurchase_GetProductsListErrorAV_Message";

	public static string InAppPurchase_InitError_Message = "InAppPurchase_InitError_Message";

	public static string InAppPurchase_PurchaseCompletedNotificationAV_Title = "InAppPurchase_PurchaseCompletedNotificationAV_Title";

	public static string InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage = "InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage";

	public static string InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage = "InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage";
	
	public static string InAppPurchase_PurchaseFailedNotificationAV_Title = "InAppPurchase_PurchaseFailedNotificationAV_Title";

	public static string InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage = "InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage";

	public static string InAppPurchase_AbortPurchase = "InAppPurchase_AbortPurchase";
	
	public static string InAppPurchase_RestoreFailedNotificationAV_Title = "InAppPurchase_RestoreFailedNotificationAV_Title";

	public static string InAppPurchase_RestoreFailedNotificationAV_DefaultMessage = "InAppPurchase_RestoreFailedNotificationAV_DefaultMessage";

	/// <summary>
	/// Like every key in this region, each of these is checked for a translation each time a
	/// language loads.
	/// </summary>
	public static string InAppPurchase_Money_Soft_Description_1  = "InAppPurchase_Money_Soft_Description_1";
	
	public static string InAppPurchase_Money_Soft_Description_2  = "InAppPurchase_Money_Soft_Description_2";
	
	public static string InAppPurchase_Money_Soft_Description_3  = "InAppPurchase_Money_Soft_Description_3";

	public static string InAppPurchase_Money_Soft_Description_4  = "InAppPurchase_Money_Soft_Description_4";

	public static string InAppPurchase_Money_Hard_Description_5  = "InAppPurchase_Money_Hard_Description_5";
	
	public static string InAppPurchase_Money_Hard_Description_6  = "InAppPurchase_Money_Hard_Description_6";
	
	public static string InAppPurchase_Money_Hard_Description_7  = "InAppPurchase_Money_Hard_Description_7";
	
	public static string InAppPurchase_Money_Hard_Description_8  = "InAppPurchase_Money_Hard_Description_8";

	
	public static string LevelUp_TitleAV = "LevelUp_TitleAV";

	public static string LevelUp_BtnTitleAV = "LevelUp_BtnTitleAV";

	public static string LevelUp_NewAV = "LevelUp_NewAV";
	
	
	public static string Shop_InAppPurchasesListEmpty_Description = "Shop_InAppPurchasesListEmpty_Description";
	
	
	public static string AdVideoNotAvailableAV_Message = "AdVideoNotAvailableAV_Message";
	
	
	public static string TutorialMovementJoystick = "TutorialMovementJoystick";
	
	public static string TutorialAimingJoystick = "TutorialAimingJoystick";
	
	
	public static string PerkAddSuggestTitle = "PerkAddSuggestTitle";
	
	public static string PerkAddSuggestMessage = "PerkAddSuggestMessage";
	
	public static string PerkAddSuggestAddButtonTitile = "PerkAddSuggestAddButtonTitile";
	
	public static string PerkAddSuggestCancelButtonTitile = "PerkAddSuggestCancelButtonTitile";

	public static string PerkDescription1AD = "PerkDescription1AD";
	
	public static string PerkDescription2AD = "PerkDescription2AD";
	
	
	public static string AgeQuestionnaireAlertTitle = "AgeQuestionnaireAlertTitle";
	
	public static string AgeQuestionnaireAlertMessage = "AgeQuestionnaireAlertMessage";
	
	/// <summary>
	/// Builds the key from the enum's integer value, so a range with value 2 gives
	/// "AgeQuestionnaireAlertOptions2"; NotSetUp logs an error but still returns its key.
	/// </summary>
	public static string AgeQuestionnaireAlertOptions(EUserAgeType ageRange){
		if (ageRange == EUserAgeType.NotSetUp) {
			LogWraper.LogError("GameStrings: AgeQuestionnaireAlertOptions: Trying to get localized string for Undefined Age Range!");
		}
		// The returned key still has to be passed to GetLocalizedString to get the translated
		// text.
		return "AgeQuestionnaireAlertOptions" + (int)ageRange;
	}
	
	
	public static string Common_NoAds_Title = "Common_NoAds_Title";
	
	
	public static string Offers_LastChanceTitle = "Offers_LastChanceTitle";
	
	public static string Offers_OfferAlertTitle = "Offers_OfferAlertTitle";
	
	/// <summary>
	/// The key is "Offers_OfferName" plus the integer value of the type; Undefined logs an error
	/// but still returns a key.
	/// </summary>
	public static string Offers_OfferName(EOffersType type){
		if (type == EOffersType.Undefined) {
			LogWraper.LogError("GameStrings: Offers_OfferName: Trying to get localized string for Undefined type!");
		}
		return "Offers_OfferName" + (int)type;
	}
	
	/// <summary>
	/// The key prefix is "Offers_LocalNotification", not the method name, so a type with value 3
	/// gives "Offers_LocalNotification3"; as with the other builders, Undefined is only logged.
	/// </summary>
	public static string Offers_OfferNotification(EOffersType type){
		if (type == EOffersType.Undefined) {
			LogWraper.LogError("GameStrings: Offers_OfferNotification: Trying to get localized string for Undefined type!");
		}
		return "Offers_LocalNotification" + (int)type;
	}
	#endregion
}
