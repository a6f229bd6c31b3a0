/*
 * Builds the post-match results screen from the last round's statistics, leaderboards and account
 * data, then routes the player on to the next scene. On enable it first checks for cases that skip
 * the screen: an interrupted round, or tutorial modes. Otherwise it takes a snapshot of the
 * player's level and max HP, refreshes the account, and then either shows an interstitial ad or
 * goes straight to SetupEndGame. SetupEndGame positions the widgets for a bottom banner or no
 * banner, switches to the Sandbox, TeamDeathMatch or FreeForAll/KillingTram layout, fills in the
 * profit counters and may show a level-up alert. The ad callbacks and the snapshot fields tie
 * these steps together, so SetupEndGame runs only after the account refresh has succeeded.
 */
using UnityEngine;
using System.Collections.Generic;
using SyvaNix.Common;
using Extensions;
using System.Linq;

/// <summary>
/// Inspector-set local Y positions for the FreeForAll/KillingTram layout: one value for when a
/// bottom banner is shown and one default. Only the Y axis is replaced when applied; X and Z keep
/// their scene values.
/// </summary>
[System.Serializable]
public class EndGameUIManagerFFARedesign
{
    /// <summary>
    /// Continue button Y used when no bottom banner is shown.
    /// </summary>
    public float defaultContinueBtnPositionY;
    public float bottomBannerContinueBtnPositionY;
    /// <summary>
    /// Frags (game statistics) group Y used when no bottom banner is shown.
    /// </summary>
    public float defaultFragsGroupPositionY;
    public float bottomBannerFragsGroupPositionY;
}

/// <summary>
/// Same pair of continue-button and frags-group Y positions, applied for TeamDeathMatch.
/// </summary>
[System.Serializable]
public class EndGameUIManagerTDMRedesign
{
    public float defaultContinueBtnPositionY;
    public float bottomBannerContinueBtnPositionY;
    public float defaultFragsGroupPositionY;
    public float bottomBannerFragsGroupPositionY;
}

/// <summary>
/// Sandbox variant: the second widget it moves is the tasks widget instead of the statistics group.
/// </summary>
[System.Serializable]
public class EndGameUIManagerSBRedesign
{
    public float defaultContinueBtnPositionY;
    public float bottomBannerContinueBtnPositionY;
    public float defaultTasksGroupPositionY;
    public float bottomBannerTasksGroupPositionY;
}

/// <summary>
/// Results screen controller; the drow colors are the title colors used when a TeamDeathMatch round
/// ends in a draw.
/// </summary>
public class EndGameUIManager : ScreenUIManager
{
    [SerializeField] protected UILabel titleLabel;
    [SerializeField] protected Color drowTitleTextColor = Color.white;
    [SerializeField] protected Color drowTitleOutlineColor = Color.white;
    [SerializeField] protected Color victoryTitleTextColor = Color.white;
    [SerializeField] protected Color victoryTitleOutlineColor = Color.white;
    [SerializeField] protected Color defeatTitleTextColor = Color.white;
    [SerializeField] protected Color defeatTitleOutlineColor = Color.white;
    [SerializeField] protected Transform tabGroupTransform;
    [SerializeField] protected UILabel tabCommandUILabel;
    [SerializeField] protected UILabel tabRewardsUILabel;
    [SerializeField] protected Transform profitGroupTransform;
    [SerializeField] protected UICounter experienceValueUICounter;
    [SerializeField] protected UILabel experienceTextUILabel;
    [SerializeField] protected UICounter softMoneyValueUICounter;
    [SerializeField] protected UICounter hardMoneyValueUICounter;
    /// <summary>
    /// Tween on the profit halo, restarted with a delay whenever the profit group is shown.
    /// </summary>
    [SerializeField] protected TweenPosition profitHaloTweenPosition;
    [SerializeField] protected UISprite leaderboardCellsFFABgUISprite;
    [SerializeField] protected UISprite leaderboardCellsTDMBgUISprite;
    [SerializeField] protected EndGameUIManagerFFARedesign endGameUIManagerFFARedesign;
    [SerializeField] protected EndGameUIManagerTDMRedesign endGameUIManagerTDMRedesign;
    [SerializeField] protected EndGameUIManagerSBRedesign endGameUIManagerSBRedesign;
    [SerializeField] protected UIButtonExt continueButton;
    [SerializeField] protected Transform gameStatisticGroupTransform;
    [SerializeField] protected GameObject gameStatisticCellPrefab;
    [SerializeField] protected UIGridExt gameStatisticsUIGridExt;
    [SerializeField] protected UILabel gameStatisticsNoDataUILabel;
    [SerializeField] protected UIScrollView statsUIScrollView;
    /// <summary>
    /// Single leaderboard is used for FreeForAll/KillingTram; the two team leaderboards are used
    /// for TeamDeathMatch.
    /// </summary>
    [SerializeField] protected LeaderboardGridUIController singleLeaderboardGridUIController;
    [SerializeField] protected LeaderboardGridUIController userTeamLeaderboardGridUIController;
    [SerializeField] protected LeaderboardGridUIController opponentsTeamLeaderboardGridUIController;
    [SerializeField] protected Color activeTabColor = Color.white;
    [SerializeField] protected Color noactiveTabColor = Color.white;
    [SerializeField] protected UITasksWidget uiTasksWidget;
    /// <summary>
    /// Anchor refreshed after the continue button and groups are moved, so the profit group follows
    /// the new layout.
    /// </summary>
    [SerializeField] protected UIAnchor2D profitGroupAnchor;

    /// <summary>
    /// Set after a successful account refresh when the level grew; cleared once the alert has been
    /// shown, so the alert appears at most once.
    /// </summary>
    private bool showLevelUp = false;
    /// <summary>
    /// Values taken before the account refresh; comparing them with the refreshed data gives the
    /// level delta and HP reward.
    /// </summary>
    private int lastMaxHealth = 0;
    private int lastUserLevel = 0;

    /// <summary>
    /// Entry point of the screen; it does nothing in edit mode so the editor can enable the object
    /// without touching game singletons.
    /// </summary>
    protected override void DoOnEnable()
    {
        if (!Application.isPlaying)
            return;

        base.DoOnEnable();

        // An interrupted round skips the results entirely.
        if (GameLogic.Instance.RoundInterruptedByUser) {
            ScreensManager.Instance.ReloadScene();
            return;
        }

        // While the Sandbox or Training tutorial is still incomplete, no results are shown and the
        // scene reloads.
        if ((GameStatisticsData.Instance.LastGameMode == EGameModeType.Sandbox && !TutorialData.Instance.IsSandboxCompleted) || (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training && !TutorialData.Instance.IsTrainingGameCompleted)) {
            ScreensManager.Instance.ReloadScene();
            return;
        }

        // A completed Training game goes straight to a Sandbox loading scene, and LastGameMode is
        // rewritten so the next screens treat it as Sandbox.
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.Training) {
            GameStatisticsData.Instance.LastGameMode = EGameModeType.Sandbox;
            ScreensManager.Instance.ReloadScene("GameLoadingUI");
            return;
        }

        ScreensManager.Instance.FadeOut();
        LeaderboardModalWindowUIManager.Instance.Hide();
        MoneyModalWindowUIManager.Instance.Hide();
        UserStatsModalWindowUIManager.Instance.Hide();
        TutorialUIManager.Instance.Hide();

        // Hides every mode-specific group first; the SwitchTo*State methods later turn back on
        // only what the current mode needs.
        NGUITools.SetActive(profitGroupTransform.gameObject, false);
        NGUITools.SetActive(singleLeaderboardGridUIController.CachedGameObject, false);
        NGUITools.SetActive(userTeamLeaderboardGridUIController.CachedGameObject, false);
        NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.CachedGameObject, false);
        NGUITools.SetActive(tabGroupTransform.gameObject, false);

        // Snapshot taken before UpdateAccountData, so the callback can detect a level-up, e.g.
        // level 4 before and 5 after makes showLevelUp true.
        lastUserLevel = UserData.Instance.Level;
        lastMaxHealth = UserData.Instance.MaxHP;

        // The indicator stays up until SetupEndGame hides it, or until an ad callback hides it
        // when no ad loads or the ad closes.
        UILoadingIndicatorFactory.Show(true);

        UserData.Instance.UpdateAccountData(this, (error) => {
            if (error == TELBEVEX.Network.ERestErrorCodes.None)
            {
                // Level-up money rewards are claimed here in the callback, before any UI is built.
                showLevelUp = lastUserLevel < UserData.Instance.Level;
                if (showLevelUp) {
                    for (int i = 0; i < GameData.Instance.LevelUpMoneyRewards.Count; i++)
                        GameData.Instance.LevelUpMoneyRewards [i].Claim();
                }

                // An interstitial is attempted only once the sandbox tutorial and the first
                // weapon-selection tutorial are finished and AdsData allows an end-game popup; the
                // ad callbacks then call SetupEndGame.
                if (TutorialData.Instance.IsSandboxCompleted && TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchWeaponSelectType) == ETutorialState.FINISHED && AdsData.Instance.CanShowInterstitialOrBanner && AdsData.Instance.CanShowAd(EAdType.ShowEndGamePopUp))
                    TryToShowInterstitialAd();
                else
                    SetupEndGame();
            }
            else
            {
                LogWraper.LogError("ERROR: EndGameUIManager: DoOnEnable: error on update account - " + error);
            }
        });
    }

    /// <summary>
    /// Builds the visible result for the last mode; it runs from the account callback or after the
    /// interstitial flow ends.
    /// </summary>
    private void SetupEndGame() 
    {
        // A bottom banner is used only when ads are allowed and no level-up alert is pending, so
        // the alert never shares the screen with the banner.
        if (AdsData.Instance.CanShowInterstitialOrBanner && !showLevelUp)
        {
            RedesignWithBottomBanner(GameStatisticsData.Instance.LastGameMode);
            AdvertiseManager.Instance.TryToShowBottomBanner();
        }
        else
        {
            RedesignWithoutBottomBanner(GameStatisticsData.Instance.LastGameMode);
        }

        // Layout is refreshed after the Y positions change, so anchored widgets pick up the moved
        // elements.
        profitGroupAnchor.Update();
        mRoot.UpdateScale();

        // Modes outside Sandbox, TeamDeathMatch, FreeForAll and KillingTram get no state switch
        // and keep the groups hidden in DoOnEnable.
        bool isSandboxMode = GameStatisticsData.Instance.LastGameMode == EGameModeType.Sandbox;
        if (isSandboxMode) {
            SwitchToSandboxState();
        }
        else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch) {
            SwitchToTDMState();
        }
        else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll || GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram) {
            SwitchToFFAState();
        }

        SetupProfitGroup();

        // While the first weapon-selection tutorial is unfinished, the alert is not shown here;
        // OnContinueButton shows it later in Sandbox.
        if (TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchWeaponSelectType) == ETutorialState.FINISHED)
        {
            ShowLevelUpIfNeeded();
        }

        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Shows the pending level-up alert and returns true if it did, so callers know not to navigate
    /// away. The HP reward is the MaxHP growth across the refresh, e.g. 100 before and 120 after
    /// gives 20. The callback name is passed only while the first weapon-selection tutorial is
    /// unfinished, so closing the alert then leads to the weapons shop.
    /// </summary>
    private bool ShowLevelUpIfNeeded() 
    {
        if (showLevelUp) {
            int hpReward = UserData.Instance.MaxHP - lastMaxHealth;
            UILevelUpAlertView.ShowAlert(UserData.Instance.Level, lastUserLevel, hpReward, gameObject, TutorialData.Instance.GetTutorialState(ETutorialType.FirstLaunchWeaponSelectType) == ETutorialState.FINISHED ? null : "OnSandboxLevelUpAlert");
            showLevelUp = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Invoked through its name, which is passed as a string to UILevelUpAlertView.ShowAlert;
    /// renaming it breaks that link. The key pressed is ignored: any choice opens the weapons shop.
    /// </summary>
    private void OnSandboxLevelUpAlert(int keyPressed) 
    {
        ScreensManager.Instance.ReloadScene("WeaponsShopUI");
    }

    /// <summary>
    /// Moves the continue button and the mode's content group to their bottom-banner Y positions,
    /// using the mode from GameStatisticsData, which is the same value SetupEndGame passes in.
    /// </summary>
    void RedesignWithBottomBanner(EGameModeType gameModeType)
    {
        switch (GameStatisticsData.Instance.LastGameMode) {
        case EGameModeType.Sandbox:
            continueButton.transform.localPosition = new Vector3(continueButton.transform.localPosition.x, endGameUIManagerSBRedesign.bottomBannerContinueBtnPositionY, continueButton.transform.localPosition.z);
            uiTasksWidget.CachedTransform.localPosition = new Vector3(uiTasksWidget.CachedTransform.localPosition.x, 
                endGameUIManagerSBRedesign.bottomBannerTasksGroupPositionY, uiTasksWidget.CachedTransform.localPosition.z);
                
            break;
        case EGameModeType.FreeForAll:
        case EGameModeType.KillingTram:
            continueButton.transform.localPosition = new Vector3(continueButton.transform.localPosition.x, endGameUIManagerFFARedesign.bottomBannerContinueBtnPositionY, continueButton.transform.localPosition.z);
            gameStatisticGroupTransform.localPosition = new Vector3(gameStatisticGroupTransform.localPosition.x, endGameUIManagerFFARedesign.bottomBannerFragsGroupPositionY, gameStatisticGroupTransform.localPosition.z);
            break;
        case EGameModeType.TeamDeathMatch:
            continueButton.transform.localPosition = new Vector3(continueButton.transform.localPosition.x, endGameUIManagerTDMRedesign.bottomBannerContinueBtnPositionY, continueButton.transform.localPosition.z);
            gameStatisticGroupTransform.localPosition = new Vector3(gameStatisticGroupTransform.localPosition.x, endGameUIManagerTDMRedesign.bottomBannerFragsGroupPositionY, gameStatisticGroupTransform.localPosition.z);
            break;
        }
    }

    /// <summary>
    /// Mirror of RedesignWithBottomBanner that applies the default Y positions instead.
    /// </summary>
    void RedesignWithoutBottomBanner(EGameModeType gameModeType)
    {
        switch (GameStatisticsData.Instance.LastGameMode) {
        case EGameModeType.Sandbox:
            continueButton.transform.localPosition = new Vector3(continueButton.transform.localPosition.x, endGameUIManagerSBRedesign.defaultContinueBtnPositionY, continueButton.transform.localPosition.z);
            uiTasksWidget.CachedTransform.localPosition = new Vector3(uiTasksWidget.CachedTransform.localPosition.x, 
                endGameUIManagerSBRedesign.defaultTasksGroupPositionY, uiTasksWidget.CachedTransform.localPosition.z);
            break;
        case EGameModeType.FreeForAll:
        case EGameModeType.KillingTram:
            continueButton.transform.localPosition = new Vector3(continueButton.transform.localPosition.x, endGameUIManagerFFARedesign.defaultContinueBtnPositionY, continueButton.transform.localPosition.z);
            gameStatisticGroupTransform.localPosition = new Vector3(gameStatisticGroupTransform.localPosition.x, endGameUIManagerFFARedesign.defaultFragsGroupPositionY, gameStatisticGroupTransform.localPosition.z);
            break;
        case EGameModeType.TeamDeathMatch:
            continueButton.transform.localPosition = new Vector3(continueButton.transform.localPosition.x, endGameUIManagerTDMRedesign.defaultContinueBtnPositionY, continueButton.transform.localPosition.z);
            gameStatisticGroupTransform.localPosition = new Vector3(gameStatisticGroupTransform.localPosition.x, endGameUIManagerTDMRedesign.defaultFragsGroupPositionY, gameStatisticGroupTransform.localPosition.z);
            break;
        }
    }

    /// <summary>
    /// Hides the bottom banner that SetupEndGame may have shown, so it does not stay up after
    /// leaving the screen.
    /// </summary>
    protected override void DoOnDisable()
    {
        base.DoOnDisable();
        AdvertiseManager.Instance.HideBottomBanner();
    }

    /// <summary>
    /// Available from the inspector context menu for previewing; the isPlaying guard keeps
    /// TasksManager out of edit-mode runs. Sandbox always shows the victory title and swaps the
    /// leaderboards and statistics for the tasks widget.
    /// </summary>
    [ContextMenu("SwitchToSandboxState")]
    void SwitchToSandboxState()
    {
        titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_YouWin));
        titleLabel.color = victoryTitleTextColor;
        titleLabel.effectColor = victoryTitleOutlineColor;

        NGUITools.SetActive(tabGroupTransform.gameObject, false);
        NGUITools.SetActive(singleLeaderboardGridUIController.CachedGameObject, false);
        NGUITools.SetActive(userTeamLeaderboardGridUIController.CachedGameObject, false);
        NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.CachedGameObject, false);
        NGUITools.SetActive(gameStatisticGroupTransform.gameObject, false);

        NGUITools.SetActive(uiTasksWidget.CachedGameObject, true);

        if (Application.isPlaying)
        {
            uiTasksWidget.Setup(TasksManager.Tasks);
        }

        continueButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Next));
    }

    /// <summary>
    /// FreeForAll/KillingTram layout. Any result other than Win shows the game-over title. In edit
    /// mode the victory title is used as a preview.
    /// </summary>
    [ContextMenu("SwitchToFFAState")]
    void SwitchToFFAState()
    {
        NGUITools.SetActive(uiTasksWidget.CachedGameObject, false);

        if (Application.isPlaying)
        {
            if (GameStatisticsData.Instance.RoundResult == EGameResultType.Win)
            {
                titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_YouWin));
                titleLabel.color = victoryTitleTextColor;
                titleLabel.effectColor = victoryTitleOutlineColor;
            }
            else
            {
                titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_GameOver));
                titleLabel.color = defeatTitleTextColor;
                titleLabel.effectColor = defeatTitleOutlineColor;
            }
        }
        else
        {
            titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_YouWin));
            titleLabel.color = victoryTitleTextColor;
            titleLabel.effectColor = victoryTitleOutlineColor;
        }

        // The statistics grid is filled while its group is active, then ShowCommandTabContent
        // makes the leaderboard tab the default and hides that group again.
        NGUITools.SetActive(tabGroupTransform.gameObject, true);
        tabCommandUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_TabFFACommandTitle));
        tabRewardsUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_TabRewardsTitle));

        SetupGameStatistics();

        // KillingTram also passes FreeForAll here; SetupLeaderboards treats both alike.
        SetupLeaderboards(EGameModeType.FreeForAll);

        ShowCommandTabContent();

        continueButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Continue));
    }

    /// <summary>
    /// TeamDeathMatch layout with a separate title for each result: Draw, Win and Lose. A result
    /// outside those three leaves the title unchanged, and edit mode leaves the title untouched.
    /// </summary>
    [ContextMenu("SwitchToTDMState")]
    void SwitchToTDMState()
    {
        NGUITools.SetActive(uiTasksWidget.CachedGameObject, false);

        if (Application.isPlaying)
        {
            switch (GameStatisticsData.Instance.RoundResult)
            {
            case EGameResultType.Draw:
                titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_Draw));
                titleLabel.color = drowTitleTextColor;
                titleLabel.effectColor = drowTitleOutlineColor;
                break;
            case EGameResultType.Win:
                titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_Victory));
                titleLabel.color = victoryTitleTextColor;
                titleLabel.effectColor = victoryTitleOutlineColor;
                break;
            case EGameResultType.Lose:
                titleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_Defeat));
                titleLabel.color = defeatTitleTextColor;
                titleLabel.effectColor = defeatTitleOutlineColor;
                break;
            }
        }

        NGUITools.SetActive(tabGroupTransform.gameObject, true);
        tabCommandUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_TabTDMCommandTitle));
        tabRewardsUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_TabRewardsTitle));

        SetupGameStatistics();

        SetupLeaderboards(EGameModeType.TeamDeathMatch);

        ShowCommandTabContent();

        continueButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Continue));
    }

    /// <summary>
    /// Shows the profit group only when at least one of experience, soft money or hard money is
    /// positive; each positive counter animates from 0 up to its value over 0.75 seconds.
    /// </summary>
    void SetupProfitGroup()
    {
        if ((GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.ExperienceProfit] > 0) ||
            (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] > 0) ||
            (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] > 0))
        {
            NGUITools.SetActive(profitGroupTransform.gameObject, true);

            float duration = 0.75f;

            if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.ExperienceProfit] > 0)
            {
                NGUITools.SetActive(experienceValueUICounter.CachedGameObject, true);

                experienceTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_XPText));

                // Resets to 0 first so the animated SetCount counts up from zero rather than from
                // a value left by a previous showing.
                experienceValueUICounter.SetCount(0);
                experienceValueUICounter.SetCount(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.ExperienceProfit], duration);
            }
            else
            {
                NGUITools.SetActive(experienceValueUICounter.CachedGameObject, false);
            }

            if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit] > 0)
            {
                softMoneyValueUICounter.SetCount(0);
                softMoneyValueUICounter.SetCount(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.SoftMoneyProfit], duration);
            }
            else
            {
                NGUITools.SetActive(softMoneyValueUICounter.CachedGameObject, false);
            }

            if (GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit] > 0)
            {
                hardMoneyValueUICounter.SetCount(0);
                hardMoneyValueUICounter.SetCount(GameStatisticsData.Instance.RoundStatistics[EGameRoundStatisticType.HardMoneyProfit], duration);
            }
            else
            {
                NGUITools.SetActive(hardMoneyValueUICounter.CachedGameObject, false);
            }

            // Unity object truth test: the halo is optional, and this skips it when it is
            // unassigned or destroyed.
            if (profitHaloTweenPosition)
            {
                // Rewinds the tween to its start and replays it after one second, roughly once the
                // 0.75 second counters have finished.
                profitHaloTweenPosition.delay = 1.0f;
                profitHaloTweenPosition.Sample(0.0f, false);
                profitHaloTweenPosition.enabled = true;
            }
        }
        else
        {
            NGUITools.SetActive(profitGroupTransform.gameObject, false);
        }
    }

    /// <summary>
    /// Fills the statistics grid with one cell for each positive round statistic, excluding the
    /// profit entries shown in the profit group and the kill streak.
    /// </summary>
    void SetupGameStatistics()
    {
        NGUITools.SetActive(gameStatisticGroupTransform.gameObject, true);

        if (Application.isPlaying && GameStatisticsData.Instance.RoundStatistics != null && GameStatisticsData.Instance.RoundStatistics.Count > 0)
        {
            var gameRoundStatisticsKeys = GameStatisticsData.Instance.RoundStatistics.Keys.ToList();
            // Orders keys by descending value, e.g. UserScore 120 before UserFrags 5, so the
            // largest statistics come first in the grid.
            gameRoundStatisticsKeys.Sort((EGameRoundStatisticType x, EGameRoundStatisticType y) =>
            {
                if (x == EGameRoundStatisticType.UserFrags && y == EGameRoundStatisticType.UserFrags)
                    return 0;
                
                return GameStatisticsData.Instance.RoundStatistics[y].CompareTo(GameStatisticsData.Instance.RoundStatistics[x]);
            });
            
            var skippableKeys = new HashSet<EGameRoundStatisticType> { 
                EGameRoundStatisticType.ExperienceProfit, 
                EGameRoundStatisticType.SoftMoneyProfit, 
                EGameRoundStatisticType.HardMoneyProfit,
                EGameRoundStatisticType.UserKillStreak 
            };
            
            for (int i = 0; i < gameRoundStatisticsKeys.Count; i++)
            {
                var key = gameRoundStatisticsKeys[i];
                int value = GameStatisticsData.Instance.RoundStatistics[key];
                // Zero or negative values get no cell, and neither do skippable keys.
                if (value <= 0 || skippableKeys.Contains(key))
                    continue;
                
                GameObject cellGameObj = gameStatisticsUIGridExt.AddCell(gameStatisticCellPrefab, true);
                GameStatisticCellUIController statisticCellUIController = cellGameObj.GetComponent<GameStatisticCellUIController>();
                if (statisticCellUIController)
                {
                    // UserScore is shown as a plain number; every other statistic gets an "x"
                    // prefix, e.g. 5 frags shows as "x5".
                    string format = string.Empty;
                    switch (key)
                    {
                        case EGameRoundStatisticType.UserScore:
                            format = "{0}";
                            break;
                        default:
                            format = "x{0}";
                            break;
                    }
                    statisticCellUIController.Setup(key, value, format);
                }
            }

            // The grid is repositioned and the scroll view reset after all cells are added, so the
            // layout reflects the final cell count.
            gameStatisticsUIGridExt.Reposition();
            statsUIScrollView.ResetPosition();

            if (gameStatisticsNoDataUILabel)
            {
                gameStatisticsNoDataUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.EndGame_GameStatisticNoDataToDisplayText));
                // The no-data label is visible only when the grid ended up with no child cells.
                NGUITools.SetActive(gameStatisticsNoDataUILabel.cachedGameObject, gameStatisticsUIGridExt.transform.childCount == 0);
            }
        }
    }

    /// <summary>
    /// Shows the leaderboard controllers for the mode and, in play mode, fills them from
    /// GameLogic's leaderboard manager.
    /// </summary>
    void SetupLeaderboards(EGameModeType gameMode)
    {
        if (gameMode == EGameModeType.TeamDeathMatch)
        {
            NGUITools.SetActive(singleLeaderboardGridUIController.CachedGameObject, false);
            NGUITools.SetActive(userTeamLeaderboardGridUIController.CachedGameObject, true);
            NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.CachedGameObject, true);

            if (Application.isPlaying)
            {
                // The user's team is found from the user id; both its player list and its round
                // score feed the user-team grid.
                int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(GameLogic.Instance.UserId);
                string userTeamTitle = GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardUserTeamTitle);
                this.userTeamLeaderboardGridUIController.UpdateWithData(userTeamTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(userTeamId), true);
                this.userTeamLeaderboardGridUIController.UpdateTeamRoundScore(GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(userTeamId));

                List<int> opponentsTeamsIds = GameLogic.Instance.LeaderBoardManager.GetOpponentsTeamsIds(userTeamId);
                // Only the first opponent team is shown; with no opponents the id -1 is passed to
                // the leaderboard manager.
                int opponentsUserTeamId = opponentsTeamsIds != null && opponentsTeamsIds.Count > 0 ? opponentsTeamsIds[0] : -1;
                string opponentsTeamTitle = GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardOpponentsTeamTitle);
                this.opponentsTeamLeaderboardGridUIController.UpdateWithData(opponentsTeamTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(opponentsUserTeamId), false);
                this.opponentsTeamLeaderboardGridUIController.UpdateTeamRoundScore(GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(opponentsUserTeamId));
            }
        }
        else if (gameMode == EGameModeType.FreeForAll || gameMode == EGameModeType.KillingTram)
        {
            NGUITools.SetActive(userTeamLeaderboardGridUIController.CachedGameObject, false);
            NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.CachedGameObject, false);
            NGUITools.SetActive(singleLeaderboardGridUIController.CachedGameObject, true);

            if (Application.isPlaying)
            {
                string leaderBoardTitle = GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardTitle);
                this.singleLeaderboardGridUIController.UpdateWithData(leaderBoardTitle, GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardData(), true);
            }
        }
    }

    /// <summary>
    /// Also drops the interstitial callbacks, so an ad event arriving after teardown does not run
    /// SetupEndGame.
    /// </summary>
    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        RemoveInterstitialAdCallbascks();
    }

    /// <summary>
    /// Outside Sandbox, continue reloads the default scene. In Sandbox it may swap the weapon, show
    /// a deferred level-up alert, or open the weapons shop.
    /// </summary>
    public void OnContinueButton()
    {
        if (GameStatisticsData.Instance.LastGameMode != EGameModeType.Sandbox)
        {
            ScreensManager.Instance.ReloadScene();
        }
        else
        {
            // If the tutorial purchase weapon is currently equipped and is not the Railgun, the
            // Railgun is equipped instead.
            if (WeaponData.Instance.CurrentWeapon == TutorialData.Instance.BuyWeaponType && TutorialData.Instance.BuyWeaponType != EWeaponType.Railgun)
                WeaponData.Instance.CurrentWeapon = EWeaponType.Railgun;
            
            // When the alert is shown, navigation waits for OnSandboxLevelUpAlert instead.
            if (!ShowLevelUpIfNeeded()) {
                ScreensManager.Instance.ReloadScene("WeaponsShopUI");
            }
        }
    }

    /// <summary>
    /// Leaderboard tab: highlights its label, hides the statistics group and, in play mode, shows
    /// the leaderboards for the last mode.
    /// </summary>
    void ShowCommandTabContent()
    {
        tabCommandUILabel.color = activeTabColor;
        tabRewardsUILabel.color = noactiveTabColor;
        NGUITools.SetActive(gameStatisticGroupTransform.gameObject, false);

        if (Application.isPlaying)
        {
            if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
            {
                NGUITools.SetActive(userTeamLeaderboardGridUIController.CachedGameObject, true);
                NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.CachedGameObject, true);
            }
            else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll || GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
            {
                NGUITools.SetActive(singleLeaderboardGridUIController.CachedGameObject, true);
            }
        }
    }

    /// <summary>
    /// Rewards tab: the reverse of ShowCommandTabContent; leaderboards are hidden and the
    /// statistics group is shown.
    /// </summary>
    void ShowRewardsTabContent()
    {
        tabRewardsUILabel.color = activeTabColor;
        tabCommandUILabel.color = noactiveTabColor;

        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
        {
            NGUITools.SetActive(userTeamLeaderboardGridUIController.CachedGameObject, false);
            NGUITools.SetActive(opponentsTeamLeaderboardGridUIController.CachedGameObject, false);
        }
        else if (GameStatisticsData.Instance.LastGameMode == EGameModeType.FreeForAll || GameStatisticsData.Instance.LastGameMode == EGameModeType.KillingTram)
        {
            NGUITools.SetActive(singleLeaderboardGridUIController.CachedGameObject, false);
        }

        NGUITools.SetActive(gameStatisticGroupTransform.gameObject, true);
    }

    /// <summary>
    /// Tab button handlers; each only switches which content is visible and rebuilds nothing.
    /// </summary>
    public void OnCommandTabClicked()
    {
        ShowCommandTabContent();
    }

    public void OnRewardsTabClicked()
    {
        ShowRewardsTabContent();
    }

    /// <summary>
    /// Starts the ad flow; the callbacks registered here decide whether SetupEndGame runs after the
    /// ad closes or at once when no ad loads.
    /// </summary>
    void TryToShowInterstitialAd()
    {
        UILoadingIndicatorFactory.Show(true);
        SetInterstitialAdCallbacks();
        AdvertiseManager.Instance.TryToLoadInterstitialAd();
    }

    /// <summary>
    /// Shows the ad as soon as it loads; the screen is built later in OnInterstitialAdClosed.
    /// </summary>
    protected override void OnInterstitialAdLoaded()
    {
        base.OnInterstitialAdLoaded();
        AdvertiseManager.Instance.ShowInterstitialAd();
    }

    /// <summary>
    /// No ad available: the callbacks are removed so they cannot fire again, then the screen is
    /// built straight away.
    /// </summary>
    protected override void OnInterstitialAdNotLoaded()
    {
        base.OnInterstitialAdNotLoaded();
        UILoadingIndicatorFactory.Hide();
        RemoveInterstitialAdCallbascks();
        SetupEndGame();
    }

    /// <summary>
    /// A closed ad counts as one end-game popup view in AdsData before the screen is built.
    /// </summary>
    protected override void OnInterstitialAdClosed()
    {
        base.OnInterstitialAdClosed();
        AdsData.Instance.IncrementAdViews(EAdType.ShowEndGamePopUp);
        UILoadingIndicatorFactory.Hide();
        RemoveInterstitialAdCallbascks();
        SetupEndGame();
    }
}
