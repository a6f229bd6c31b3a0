/*
 * Shows the round time left from GameLogic as MM:SS. The labels take the hurry color once time
 * left is at or below the hurry threshold. Show starts two coroutines by name: one polls the time
 * every 0.25 s and tells subscribers when the second changes, the other blinks the colon. Hide and
 * OnDestroy stop both by the same names, which StopCoroutine(string) requires.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Extensions;

public class UIRoundTimerWidget : CachedMonoBehaviour
{
    [SerializeField]
    protected UILabel                               minutesUILabel = null;
    [SerializeField]
    protected UILabel                               secondsUILabel = null;
    [SerializeField]
    protected UILabel                               colonUILabel = null;
    [SerializeField]
    protected Color                                 defaultTextColor = Color.white;
    [SerializeField]
    protected Color                                 hurryTextColor = Color.white;

    [SerializeField]
    protected List<UILabel>                         timerLabels = null;

    public delegate void OnRoundTimerUpdated(int seconds);

    public OnRoundTimerUpdated                      onRoundTimerUpdatedDelegates;
    
    /// <summary>
    /// Starts at -1 so the first poll always notifies subscribers, even at zero.
    /// </summary>
    private int                                     lastSecondsCount = -1;

    public bool IsDisplayed { get { return NGUITools.GetActive(CachedGameObject); } }

    void Start()
    {
        colonUILabel.InitializeLabelWithTextSafely(":");
    }

    public void UpdateTimer(int allSeconds)
    {
        // Splits the total into minutes and seconds. For example, 125 gives minutes 2 and seconds
        // 5, shown as "02" and "05".
        int minutes = Mathf.FloorToInt(allSeconds / 60f);
        int seconds = allSeconds % 60;

        minutesUILabel.InitializeLabelWithTextSafely(minutes.ToString("00"));
        secondsUILabel.InitializeLabelWithTextSafely(seconds.ToString("00"));

        if (timerLabels != null && timerLabels.Count > 0)
        {
            for (int i = 0; i < timerLabels.Count; ++i)
            {
                // The color depends on GameLogic's current time left, not on the allSeconds
                // argument.
                timerLabels[i].color = GameLogic.Instance.RoundHurryTimeSeconds >= GameLogic.Instance.RoundTimeLeftSeconds ? hurryTextColor : defaultTextColor;
            }
        }
    }

    public void Show()
    {
        NGUITools.SetActive(CachedGameObject, true);

        UpdateTimer(Mathf.FloorToInt(GameLogic.Instance.RoundTimeLeftSeconds));

        // Started by string name so that the string-based StopCoroutine calls can stop them.
        StartCoroutine("CheckRoundTimerCoroutine");
        StartCoroutine("AnimateColonCoroutine");
    }

    public void Hide()
    {
        NGUITools.SetActive(CachedGameObject, false);

        StopCoroutine("CheckRoundTimerCoroutine");
        StopCoroutine("AnimateColonCoroutine");
    }

    private void OnDestroy()
    {
        PrepareForDestroy();
    }

    private void PrepareForDestroy()
    {
        StopCoroutine("CheckRoundTimerCoroutine");
        StopCoroutine("AnimateColonCoroutine");
    }

    private IEnumerator CheckRoundTimerCoroutine()
    {
        while (true)
        {
            int secondsCount = Mathf.FloorToInt(GameLogic.Instance.RoundTimeLeftSeconds);

            UpdateTimer(secondsCount);

            if (lastSecondsCount != secondsCount && onRoundTimerUpdatedDelegates != null)
            {
                onRoundTimerUpdatedDelegates(secondsCount);
            }

            lastSecondsCount = secondsCount;

            // The poll ends at exactly zero. A later Show starts it again.
            if (secondsCount == 0)
            {
                yield break;
            }

            yield return new WaitForSeconds(0.25f);
        }
    }

    private IEnumerator AnimateColonCoroutine()
    {
        bool shown = true;

        while (true)
        {
            // Alpha alternates every 0.5 s, a one-second blink cycle, but only while the round
            // timer runs. Otherwise the colon stays fully visible.
            colonUILabel.alpha = GameLogic.Instance.RoundTimerStarted ? (shown ? 0.0f : 1.0f) : 1.0f;
            
            shown = !shown;

            yield return new WaitForSeconds(0.5f);
        }
    }
}
