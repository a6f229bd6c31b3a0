/*
 * Maps age groups and perk types to analytics event names, and holds the string constants used as
 * event names, name formats and parameter keys. AgeRange and BuyPerkName read the two static
 * dictionaries; for the unset enum value they log an error and return an empty string instead of
 * looking it up. Everything else is a plain constant. Some values end with an underscore or carry
 * {0} and {1} placeholders, so they form a full name only once a suffix is appended or the format
 * is filled.
 */
using SyvaNix.Common;
using System.Collections.Generic;

internal static class StatisticsEventsNames
{
    /// <summary>
    /// Public and static, so any caller can change its entries at run time. The numbers in a value
    /// do not track the enum's range: AGE_15_19 gives "ageGroup18_24" and AGE_0_14 gives
    /// "ageGroup17less". NotSetUp has no entry here, which is why AgeRange checks for it first.
    /// </summary>
    public static Dictionary<EUserAgeType, string> AgeRangeDict = new Dictionary<EUserAgeType, string>
        {
            {EUserAgeType.AGE_0_14, "ageGroup17less"},
            {EUserAgeType.AGE_15_19, "ageGroup18_24"},
            {EUserAgeType.AGE_20_30, "ageGroup25_34"},
            {EUserAgeType.AGE_30_plus, "ageGroup35older"}
        };

    /// <summary>
    /// Six perk types share three names: each Super and Perm pair for one effect maps to the same
    /// value. For example, SuperArmor and ArmorPerm both give "buyArmorPackCons", so the returned
    /// name cannot tell them apart.
    /// </summary>
    public static Dictionary<EPerkType, string> PerkNamesDict = new Dictionary<EPerkType, string>
        {
            {EPerkType.SuperArmor, "buyArmorPackCons"},
            {EPerkType.SuperHealthRegen, "buyRegenPackCons"},
            {EPerkType.SuperPowerIncrease, "buyDamagePackCons"},
            {EPerkType.ArmorPerm, "buyArmorPackCons"},
            {EPerkType.HealRegenPerm, "buyRegenPackCons"},
            {EPerkType.DamagePerm, "buyDamagePackCons"}
        };

    #region Statistics Events Names

    /// <summary>
    /// Returns the dictionary value for a set age group. NotSetUp is handled before the lookup
    /// because it has no key; any other value missing from AgeRangeDict would reach the indexer and
    /// throw KeyNotFoundException.
    /// </summary>
    public static string AgeRange(EUserAgeType ageRange)
    {
        if (ageRange == EUserAgeType.NotSetUp)
        {
            LogWraper.LogError("Trying to get localized string for Undefined Age Range!");
            return string.Empty;
        }

        // The Dictionary indexer throws KeyNotFoundException when the key is absent; it does not
        // return null.
        return AgeRangeDict[ageRange];
    }

    /// <summary>
    /// Follows the same pattern as AgeRange: UNDEFINED is logged and yields an empty string, and
    /// every other type goes to the PerkNamesDict indexer.
    /// </summary>
    public static string BuyPerkName(EPerkType type)
    {
        if (type == EPerkType.UNDEFINED)
        {
            LogWraper.LogError("Trying to get localized string for Undefined EPerkType!");
            return string.Empty;
        }

        // A perk type with no entry in PerkNamesDict throws KeyNotFoundException here.
        return PerkNamesDict[type];
    }
    #region Gameplay

    /// <summary>
    /// Each of the FFA, TDM and KING prefixes has two start-button names: one with a Times prefix
    /// and one without.
    /// </summary>
    public const string AppLaunch = "AppLaunch";
    public const string TimesFFAStartButtonPress = "TimesFFAStartButtonPress";
    public const string FFAStartButtonPress = "FFAStartButtonPress";
    public const string TimesTDMStartButtonPress = "TimesTDMStartButtonPress";
    public const string TDMStartButtonPress = "TDMStartButtonPress";
    public const string TimesKINGStartButtonPress = "TimesKINGStartButtonPress";
    public const string KINGStartButtonPress = "KINGStartButtonPress";

    public const string FFAGameOver = "FFAGameOver";
    public const string TDMGameOver = "TDMGameOver";
    public const string KINGGameOver = "KINGGameOver";
    public const string SandboxDeath = "SandboxDeath";
    public const string FFADeath = "FFADeath";
    public const string TDMDeath = "TDMDeath";
    public const string KINGDeath = "KINGDeath";
    public const string FFARespawn = "FFARespawn";
    public const string TDMRespawn = "TDMRespawn";
    public const string KINGRespawn = "KINGRespawn";

    public const string KillPlayer = "KillPlayer";

    /// <summary>
    /// The trailing underscore leaves this value as a prefix rather than a complete name.
    /// </summary>
    public const string SmileWasSend = "SmileWasSend_";

    /// <summary>
    /// Filled with string.Format, for example string.Format(StartWeaponPurchaseEventNameFormat,
    /// "Rifle") gives "Rifle_StartWeaponPurchase".
    /// </summary>
    public const string StartWeaponPurchaseEventNameFormat = "{0}_StartWeaponPurchase";

    /// <summary>
    /// Several values here differ from their constant names. GameLifeTimer holds "GameTimer", and
    /// the GameLife…PerMinute constants drop "Life" from their values.
    /// </summary>
    public const string GameLifeTimer = "GameTimer";
    public const string GameLifeSoftMoneyPerMinute = "GameSoftMoneyPerMinute";
    public const string GameLifeHardMoneyPerMinute = "GameHardMoneyPerMinute";
    public const string GameLifeZFragsPerMinute = "GameZFragsPerMinute";
    public const string GameLifePFragsPerMinute = "GamePFragsPerMinute";
    public const string GameRoundSoftMoney = "GameRoundSoftMoney";
    public const string GameRoundHardMoney = "GameRoundHardMoney";
    public const string GameRoundEXP = "GameRoundEXP";

    /// <summary>
    /// Takes two placeholders: string.Format(ConnectionTestEventNameFormat, "A", "B") gives
    /// "LAG_A_B".
    /// </summary>
    public const string ConnectionTestEventNameFormat = "LAG_{0}_{1}";
    public const string ConnectionUDPDisable = "UDPDisable";
    /// <summary>
    /// These values differ from their constant names: GlobalZFrags holds "TimesZombieKilled" and
    /// GlobalPFrags holds "TimesPlayerKilled".
    /// </summary>
    public const string GlobalZFrags = "TimesZombieKilled";
    public const string GlobalPFrags = "TimesPlayerKilled";

    #endregion

    #region User

    public const string RestorePurchasesButtonPress = "RestorePurchasesButtonPress";
    public const string SfxMuteOffButtonPress = "SfxMuteOffButtonPress";
    public const string SfxMuteOnButtonPress = "SfxMuteOnButtonPress";
    public const string MusicMuteOffButtonPress = "MusicMuteOffButtonPress";
    public const string MusicMuteOnButtonPress = "MusicMuteOnButtonPress";

    public const string ConnectToFacebookButtonPress = "ConnectToFacebookButtonPress";
    public const string FacebookLoginSuccess = "FacebookLoginSuccess";

    public const string AdsRewardableFreeGift = "AdsRewardableFreeGift";
    public const string AdsRewardableMoreMoneyClickedNo = "AdsRewardableMoreMoneyClickedNo";
    public const string AdsRewardableMoreMoneyClickedYes = "AdsRewardableMoreMoneyClickedYes";
    public const string AdsRewardableSuggestBoostClickedNo = "AdsRewardableSuggestBoostClickedNo";
    public const string AdsRewardableSuggestBoostClickedYes = "AdsRewardableSuggestBoostClickedYes";
    public const string AdsRewardableDoubleGift = "AdsRewardableDoubleGift";
    public const string AdsRewardablePerks = "AdsRewardablePerks";
    public const string ClickedYesPopupSuggestPerks = "ClickedYesPopupSuggestPerks";
    public const string ClickedNoPopupSuggestPerks = "ClickedNoPopupSuggestPerks";

    public const string SuperArmorPerksForAdPressed = "SuperArmorPerksForAdPressed";
    public const string SuperHealthRegenPerksForAdPressed = "SuperHealthRegenPerksForAdPressed";
    public const string SuperPowerIncreasePerksForAdPressed = "SuperPowerIncreasePerksForAdPressed";

    /// <summary>
    /// This value carries a {0} placeholder even though its name lacks "Format", unlike
    /// StartWeaponPurchaseEventNameFormat. Used unformatted, it keeps the literal braces.
    /// </summary>
    public const string RealPurchaseInitiated = "{0}_RealPurchaseInitiated";
    public const string RealPurchase = "RealPurchase";
    public const string InGamePurchase = "InGamePurchase";

    /// <summary>
    /// The value "TimesNicknameChanged" carries a Times prefix that the constant name lacks.
    /// </summary>
    public const string NicknameChanged = "TimesNicknameChanged";

    public const string AdsInterstitial = "AdsInterstitial";
    public const string AdsInterstitialTimesShown = "AdsInterstitialTimesShown";
    public const string AdsInterstitialClicked = "AdsInterstitialClicked";

    public const string AdsRewardable = "AdsRewardable";
    public const string AdsRewardableTimesShown = "AdsRewardableTimesShown";
    public const string AdsRewardableClicked = "AdsRewardableClicked";

    public const string AdsBanner = "AdsBanner";
    public const string AdsBannerTimesShown = "AdsBannerTimesShown";
    public const string AdsBannerClicked = "AdsBannerClicked";

    /// <summary>
    /// The values spell "Joytick" while the constant names spell "Joystick"; the value is the event
    /// name. The numbered steps run 1 to 4 after the Start entry.
    /// </summary>
    public const string TutorialJoystickStart = "TutorialJoytick_Start";
    public const string TutorialJoystickMovementDone = "TutorialJoytick_1_Movement_done";
    public const string TutorialJoystickAimingStart = "TutorialJoytick_2_Aiming_start";
    public const string TutorialJoystickAimingDone = "TutorialJoytick_3_Aiming_done";
    public const string TutorialJoystickAimingRenew = "TutorialJoytick_4_Aiming_renew";
    public const string SandboxIsLaunched = "SandboxIsLaunched";
    /// <summary>
    /// Like SmileWasSend, this value and TrainingTaskIsCompleted end with an underscore, so each is
    /// a prefix rather than a whole name.
    /// </summary>
    public const string SandboxTaskIsCompleted = "SandboxTaskIsCompleted_";
    public const string SandboxIsCompleted = "SandboxIsCompleted";
    public const string TrainingIsLaunched = "TrainingIsLaunched";
    public const string TrainingTaskIsCompleted = "TrainingTaskIsCompleted_";
    public const string TrainingIsCompleted = "TrainingIsCompleted";
    
    public const string GiftNotificationAccepted = "GiftNotificationAccepted";
    public const string GiftNotificationCanceled = "GiftNotificationCanceled";

    public const string SmartNewsAcceptButtonWasPressed = "SmartNewsAcceptButtonWasPressed";
    public const string SmartNewsExitButtonWasPressed = "SmartNewsExitButtonWasPressed";
    public const string SmartNewsWasShowing = "SmartNewsWasShowing";

    public const string RequestStarted = "RequestStarted";
    public const string RequestSucceed = "RequestSucceed";
    public const string RequestFailed = "RequestFailed";

    /// <summary>
    /// These values are short keys rather than event-style names; ParamProccessingTime, for
    /// example, holds only "ptime".
    /// </summary>
    public const string ParamDevUI = "devUI";
    public const string ParamError = "error";
    public const string ParamErrorCode = "errorCode";
    public const string ParamErrorDomain = "errorDomain";
    public const string ParamType = "type";
    public const string ParamProccessingTime = "ptime";

    /// <summary>
    /// For each CN-prefixed constant, the value equals the constant's name.
    /// </summary>
    public const string CNSmartfoxStartConnect = "CNSmartfoxStartConnect";
    public const string CNSmartfoxConnected = "CNSmartfoxConnected";
    public const string CNSmartfoxError = "CNSmartfoxError";
    public const string CNSmartfoxLogined = "CNSmartfoxLogined";
    public const string CNSmartfoxUDPInited = "CNSmartfoxUDPInited";
    public const string CNSmartfoxGameJoined = "CNSmartfoxGameJoined";

    public const string CNGameLogicInited = "CNGameLogicInited";
    public const string CNGameLogicReadyGame = "CNGameLogicReadyGame";
    public const string CNGameLogicPlayerSpawned = "CNGameLogicPlayerSpawned";
    public const string CNGameLogicPlayerNotSpawned = "CNGameLogicPlayerNotSpawned";
    public const string CNGameLogicStoppedGameByError = "CNGameLogicStoppedGameByError";
    public const string CNGameLogicStoppedGameByLogic = "CNGameLogicStoppedGameByLogic";

    public const string SkipAgePopup = "SkipAgePopup";

    #endregion

    #endregion
}
