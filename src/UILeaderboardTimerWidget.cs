/*
 * Drives an in-match HUD row made of a round timer, team scores with a crown, the local user's
 * leaderboard position, a waiting-for-opponent label, a last-seconds countdown and a round result
 * banner. Show resets every part for the current game mode. Listeners attached in Awake then keep
 * the row current until OnDestroy detaches them: game-ended and round-started messages,
 * leaderboard updates and timer ticks. All match state is read from the GameLogic.Instance and
 * GameStatisticsData.Instance singletons. The two public Update methods let other code refresh the
 * counters.
 */
using UnityEngine;
using Extensions;
using SyvaNix.Common;
using System.Collections;

public class UILeaderboardTimerWidget : CachedMonoBehaviour
{
    [SerializeField]
    protected UIAlignemt2D firstRowUIAlignemt2D;

    [SerializeField]
    protected UIRoundTimerWidget uiRoundTimerWidget;

    [SerializeField]
    protected UICounter userTeamUICounter;

    [SerializeField]
    protected UICounter opponentTeamUICounter;

    [SerializeField]
    protected UICounter userPositionUICounter;

    [SerializeField]
    protected UILabel waitingForОpponentUILabel;

    [SerializeField]
    protected UILabel lastLeftSecondsUILabel;

    [SerializeField]
    protected UILabel resultRoundUILabel;

    [SerializeField]
    protected UIAnchor2D crownUIAnchor2D;

    /// <summary>
    /// Local position used when the position counter is parented to this widget in team deathmatch.
    /// </summary>
    [SerializeField]
    protected Vector3 userPositionUICounterTeamPosition = Vector3.zero;

    /// <summary>
    /// Local position used when the position counter is parented to the first-row alignment in the
    /// single-player modes.
    /// </summary>
    [SerializeField]
    protected Vector3 userPositionUICounterSinglePosition = Vector3.zero;

    /// <summary>
    /// Countdown threshold: a timer tick from 1 up to this value starts the last-seconds countdown.
    /// </summary>
    [SerializeField]
    protected int lastLeftSecondsCount = 5;

    [SerializeField]
    protected Color resultRoundTDMWinColor = Color.white;

    [SerializeField]
    protected Color resultRoundTDMDefeatColor = Color.white;

    [SerializeField]
    protected Color resultRoundTDMDrawColor = Color.white;

    [SerializeField]
    protected Color resultRoundFFAColor = Color.white;

    [SerializeField]
    protected Color resultRoundKINGColor = Color.white;

    /// <summary>
    /// Handle of the running countdown. While it is non-null, no new countdown starts, and only
    /// Show clears it, so the countdown starts at most once per Show call.
    /// </summary>
    private Coroutine showLastSecondsAnimationCoroutine;

    public void Show()
    {
        NGUITools.SetActive(CachedGameObject, true);
        // Clearing the handle lets the countdown start again for the new round.
        showLastSecondsAnimationCoroutine = null;

        HideWaitingForОpponent();
        // Infinity rounds have no timer, so the waiting label can appear here only when a timed
        // round has not started its timer yet.
        if (!GameLogic.Instance.IsInfinityRound)
        {
            uiRoundTimerWidget.Show();
            if (!GameLogic.Instance.RoundTimerStarted)
            {
                ShowWaitingForОpponent();
            }
        }
        else
        {
            uiRoundTimerWidget.Hide();
        }
        HideLastSeconds();
        // Zero scale keeps the result banner invisible until ShowResultRoundAnimation tweens it
        // from zero to full size.
        resultRoundUILabel.cachedGameObject.transform.localScale = Vector3.zero;

        // Starts hidden; UpdateTeamsScoresCounters shows the crown again in team deathmatch only
        // when the scores differ.
        NGUITools.SetActive(crownUIAnchor2D.gameObject, false);


        switch (GameStatisticsData.Instance.LastGameMode)
        {
            case EGameModeType.TeamDeathMatch:
                NGUITools.SetActive(userTeamUICounter.gameObject, true);
                NGUITools.SetActive(opponentTeamUICounter.gameObject, true);
                // In team deathmatch the position counter sits directly under this widget. In the
                // other two modes it is moved into the first-row alignment. Any other mode leaves
                // the team counters and the parent unchanged.
                userPositionUICounter.CachedTransform.parent = CachedTransform;
                userPositionUICounter.CachedTransform.localPosition = userPositionUICounterTeamPosition;
                UpdateTeamsScoresCounters();
                break;

            case EGameModeType.FreeForAll:
            case EGameModeType.KillingTram:
                NGUITools.SetActive(userTeamUICounter.gameObject, false);
                NGUITools.SetActive(opponentTeamUICounter.gameObject, false);
                userPositionUICounter.CachedTransform.parent = firstRowUIAlignemt2D.CachedTransform;
                userPositionUICounter.CachedTransform.localPosition = userPositionUICounterSinglePosition;
                break;
        }
        UpdateUserPositionCounter();

        firstRowUIAlignemt2D.enabled = true;
    }

    /// <summary>
    /// The leaderboard and timer subscriptions are made only if GameLogic.Instance exists when
    /// Awake runs. RemoveAllEventsListener must detach exactly the same handlers.
    /// </summary>
    protected virtual void SetupAllEventsListener()
    {
        MessageSystem.AttachListener<OnGameEndedMessage>(OnGameEnded);
        MessageSystem.AttachListener<OnRoundStartedMessage>(OnRoundStarted);

        if (GameLogic.Instance)
        {
            if (GameLogic.Instance.LeaderBoardManager != null)
            {
                GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated += OnUsersLeaderBoardUpdated;
            }

            if (uiRoundTimerWidget)
            {
                uiRoundTimerWidget.onRoundTimerUpdatedDelegates += OnRoundTimerUpdated;
            }
        }
    }

    protected virtual void RemoveAllEventsListener()
    {
        MessageSystem.DetachListener<OnGameEndedMessage>(OnGameEnded);
        MessageSystem.DetachListener<OnRoundStartedMessage>(OnRoundStarted);

        if (GameLogic.Instance)
        {
            if (GameLogic.Instance.LeaderBoardManager != null)
            {
                GameLogic.Instance.LeaderBoardManager.onUsersLeaderBoardUpdated -= OnUsersLeaderBoardUpdated;
            }

            if (uiRoundTimerWidget)
            {
                uiRoundTimerWidget.onRoundTimerUpdatedDelegates -= OnRoundTimerUpdated;
            }
        }
    }

    private void Awake()
    {
        SetupAllEventsListener();
    }

    void OnDestroy()
    {
        RemoveAllEventsListener();
    }

    /// <summary>
    /// Only the first tick inside the range starts the coroutine. With the default of 5, a tick at
    /// 5 starts it, and the later ticks at 4 to 1 are ignored because the handle is set. The
    /// coroutine counts down on its own.
    /// </summary>
    private void OnRoundTimerUpdated(int seconds)
    {
        if (seconds >= 1 && seconds <= lastLeftSecondsCount && showLastSecondsAnimationCoroutine == null)
        {
            showLastSecondsAnimationCoroutine = StartCoroutine(ShowLastSecondsAnimationCoroutine(seconds));
        }
    }

    /// <summary>
    /// Trace for seconds = 3: it shows 3, 2 and 1 one second apart, then ends one second after
    /// showing 1. The label stays visible until HideLastSeconds runs.
    /// </summary>
    private IEnumerator ShowLastSecondsAnimationCoroutine(int seconds)
    {
        do
        {
            ShowLastSecondsAnimation(seconds);

            seconds--;
            yield return new WaitForSeconds(1);
        }
        while (seconds > 0);
    }

    /// <summary>
    /// Nothing changes when the user interrupted the round. Otherwise the countdown and labels are
    /// hidden, and a banner is picked by mode. Team deathmatch also picks by RoundResult, and a
    /// result outside Draw, Win and Lose shows no banner.
    /// </summary>
    private void OnGameEnded(OnGameEndedMessage message)
    {
        if (!GameLogic.Instance.RoundInterruptedByUser)
        {
            if (showLastSecondsAnimationCoroutine != null)
            {
                StopCoroutine(showLastSecondsAnimationCoroutine);
            }

            HideLastSeconds();

            HideWaitingForОpponent();
            if (UserData.Instance)
            {
                switch (GameStatisticsData.Instance.LastGameMode)
                {
                    case EGameModeType.TeamDeathMatch:
                        switch (GameStatisticsData.Instance.RoundResult)
                        {
                            case EGameResultType.Draw:
                                ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_TDM_Draw), resultRoundTDMDrawColor);
                                break;

                            case EGameResultType.Win:
                                ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_TDM_Win), resultRoundTDMWinColor);
                                break;

                            case EGameResultType.Lose:
                                ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_TDM_Defeat), resultRoundTDMDefeatColor);
                                break;

                        }
                        break;

                    case EGameModeType.FreeForAll:
                        ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_FFA), resultRoundFFAColor);
                        break;

                    case EGameModeType.KillingTram:
                        ShowResultRoundAnimation(GameStrings.GetLocalizedString(GameStrings.Game_RoundResultTitle_KING), resultRoundKINGColor);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Each call pops the label in, scaling it from zero to full size over 0.5 s with ease-out.
    /// Sample(0) applies the zero scale at once, so the new number never shows at its old scale.
    /// </summary>
    private void ShowLastSecondsAnimation(int seconds)
    {
        if (!NGUITools.GetActive(lastLeftSecondsUILabel.cachedGameObject))
        {
            NGUITools.SetActive(lastLeftSecondsUILabel.cachedGameObject, true);
        }

        lastLeftSecondsUILabel.InitializeLabelWithTextSafely(seconds.ToString());
        TweenScale tween = UITweener.Begin<TweenScale>(lastLeftSecondsUILabel.cachedGameObject, 0.5f);
        tween.delay = 0f;
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
        tween.method = UITweener.Method.EaseOut;
        tween.style = UITweener.Style.Once;
        tween.Sample(0, false);
    }

    private void HideLastSeconds()
    {
        if (NGUITools.GetActive(lastLeftSecondsUILabel.cachedGameObject))
        {
            NGUITools.SetActive(lastLeftSecondsUILabel.cachedGameObject, false);
        }
    }

    /// <summary>
    /// Same pop-in as the countdown label, with the text tinted in the given mode or result colour.
    /// </summary>
    private void ShowResultRoundAnimation(string resultText, Color color)
    {
        resultRoundUILabel.color = color;
        resultRoundUILabel.InitializeLabelWithTextSafely(resultText);
        TweenScale tween = UITweener.Begin<TweenScale>(resultRoundUILabel.cachedGameObject, 0.5f);
        tween.delay = 0f;
        tween.from = Vector3.zero;
        tween.to = Vector3.one;
        tween.method = UITweener.Method.EaseOut;
        tween.style = UITweener.Style.Once;
        tween.Sample(0, false);
    }

    /// <summary>
    /// Runs only in team deathmatch. The waiting label stays shown unless a team other than the
    /// user's has at least one leaderboard record. A null or empty TeamsIds list therefore keeps it
    /// shown.
    /// </summary>
    private void OnUsersLeaderBoardUpdated()
    {
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
        {
            int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(GameLogic.Instance.UserId);
            bool needShowWaitingForОpponent = true;
            if (GameLogic.Instance.LeaderBoardManager.TeamsIds != null && GameLogic.Instance.LeaderBoardManager.TeamsIds.Count > 0)
            {
                for (int i = 0; i < GameLogic.Instance.LeaderBoardManager.TeamsIds.Count; i++)
                {
                    int teamId = GameLogic.Instance.LeaderBoardManager.TeamsIds[i];
                    if (teamId != userTeamId)
                    {
                        System.Collections.Generic.Dictionary<int, GameUsersLeaderBoardRecord> teamUsersLeaderBoard = GameLogic.Instance.LeaderBoardManager.GetUsersLeaderboardTeamData(teamId);
                        if (teamUsersLeaderBoard != null && teamUsersLeaderBoard.Count > 0)
                        {
                            needShowWaitingForОpponent = false;
                            break;
                        }
                    }
                }
            }
            if (needShowWaitingForОpponent)
            {
                ShowWaitingForОpponent();
            }
            else
            {
                HideWaitingForОpponent();
            }
        }
    }

    private void OnRoundStarted(OnRoundStartedMessage message)
    {
        HideWaitingForОpponent();
    }

    /// <summary>
    /// The text depends on the mode: team deathmatch waits for an opponent, and the other modes
    /// wait for the round to start.
    /// </summary>
    private void ShowWaitingForОpponent()
    {
        if (waitingForОpponentUILabel)
        {
            NGUITools.SetActive(waitingForОpponentUILabel.cachedGameObject, true);
            waitingForОpponentUILabel.InitializeLabelWithTextSafely(GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch ? GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardWaitingForОpponent) : GameStrings.GetLocalizedString(GameStrings.Game_LeaderboardWaitingForRoundStart));
        }
    }

    private void HideWaitingForОpponent()
    {
        if (waitingForОpponentUILabel)
        {
            NGUITools.SetActive(waitingForОpponentUILabel.cachedGameObject, false);
        }
    }

    public void Hide()
    {
        NGUITools.SetActive(CachedGameObject, false);
    }

    /// <summary>
    /// Only the first opponent team is compared, with -1 used when there is none. The crown anchors
    /// to the counter with the higher score, so 3 against 5 puts it on the opponent counter, and a
    /// tie hides it.
    /// </summary>
    public void UpdateTeamsScoresCounters()
    {
        if (GameStatisticsData.Instance.LastGameMode == EGameModeType.TeamDeathMatch)
        {
            int userId = GameLogic.Instance.CachedUserPlayerController.userId;
            int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(userId);
            System.Collections.Generic.List<int> opponentsTeamsId = GameLogic.Instance.LeaderBoardManager.GetOpponentsTeamsIds(userTeamId);
            int opponentsTeamId = (opponentsTeamsId != null && opponentsTeamsId.Count > 0) ? opponentsTeamsId[0] : -1;
            int userTeamScore = GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(userTeamId);
            userTeamUICounter.SetCount(userTeamScore, 0, 0);
            int opponentTeamScore = GameLogic.Instance.LeaderBoardManager.GetTeamRoundScore(opponentsTeamId);
            opponentTeamUICounter.SetCount(opponentTeamScore, 0, 0);

            if (userTeamScore != opponentTeamScore)
            {
                NGUITools.SetActive(crownUIAnchor2D.gameObject, true);

                crownUIAnchor2D.container = userTeamScore > opponentTeamScore ? userTeamUICounter.CachedGameObject : opponentTeamUICounter.CachedGameObject;
            }
            else
            {
                NGUITools.SetActive(crownUIAnchor2D.gameObject, false);
            }
        }
    }

    /// <summary>
    /// A position of -1 means the user has no leaderboard position yet, so "..." is written
    /// straight to the counter's label. Otherwise the text is shown as position/total: in team
    /// deathmatch the total is the user's team size, so position 2 in a team of 4 gives "2/4". The
    /// other two modes use MaxUsersPosition.
    /// </summary>
    public void UpdateUserPositionCounter()
    {
        int localUserId = GameLogic.Instance.CachedUserPlayerController.userId;

        int userLeaderBoardPosition = GameLogic.Instance.LeaderBoardManager.GetUserLeaderBoardPosition(localUserId);

        if (userLeaderBoardPosition != -1)
        {
            switch (GameStatisticsData.Instance.LastGameMode)
            {
                case EGameModeType.TeamDeathMatch:
                    int userTeamId = GameLogic.Instance.LeaderBoardManager.GetUserTeamId(localUserId);
                    userPositionUICounter.stringFormat = "{0}/" + GameLogic.Instance.LeaderBoardManager.GetTeamUsersCount(userTeamId);
                    userPositionUICounter.SetCount(userLeaderBoardPosition, 0, 0);
                    break;

                case EGameModeType.FreeForAll:
                case EGameModeType.KillingTram:
                    userPositionUICounter.stringFormat = "{0}/" + GameLogic.Instance.LeaderBoardManager.MaxUsersPosition;
                    userPositionUICounter.SetCount(userLeaderBoardPosition, 0, 0);
                    break;
            }
        }
        else
        {
            userPositionUICounter.mLabel.InitializeLabelWithTextSafely("...");
        }
    }
}
