/*
 * Shows soft and hard currency balances from UserData.Instance, each with an add button.
 * UpdateMoney either snaps a counter straight to the balance, or plays a scale-up, count-up and
 * scale-down sequence.
 */
using UnityEngine;

public class UIMoney : MonoBehaviour
{
    [SerializeField]
    protected UICounter softMoneyCounter;

    [SerializeField]
    protected UIButtonExt addSoftButton;

    [SerializeField]
    protected UICounter hardMoneyCounter;

    [SerializeField]
    protected UIButtonExt addHardButton;

    /// <summary>
    /// Both add buttons are toggled together, which is why GetActiveAddButton checks only the soft
    /// button.
    /// </summary>
    public void SetActiveAddButton(bool active)
    {
        NGUITools.SetActive(addSoftButton.gameObject, active);
        NGUITools.SetActive(addHardButton.gameObject, active);
    }

    public bool GetActiveAddButton()
    {
        return NGUITools.GetActive(addSoftButton.gameObject);
    }

    /// <summary>
    /// Replaces any existing click handlers, so each button ends up with exactly one.
    /// </summary>
    public void SetUpCallbackForAddButton(EventDelegate softAddClick, EventDelegate hardAddClick)
    {
        addSoftButton.onClick = new System.Collections.Generic.List<EventDelegate>() { softAddClick };
        addHardButton.onClick = new System.Collections.Generic.List<EventDelegate>() { hardAddClick };
    }

    public void UpdateWithCurrentValues()
    {
        UpdateMoney(EMoneyType.SOFT, false);
        UpdateMoney(EMoneyType.HARD, false);
    }

    public void UpdateMoney(EMoneyType type, bool animated, float delay = 0f)
    {
        UICounter targetCounter = null;
        int count = 0;

        switch (type)
        {
            case EMoneyType.SOFT:
                targetCounter = softMoneyCounter;
                count = UserData.Instance.SoftMoneyCount;
                break;

            case EMoneyType.HARD:
                targetCounter = hardMoneyCounter;
                count = UserData.Instance.HardMoneyCount;
                break;

            default:
                return;
        }

        if (targetCounter == null)
        {
            return;
        }

        // When the counter already targets this balance there is nothing to count, so the
        // animation is skipped.
        if (targetCounter.targetValue == count)
        {
            animated = false;
        }

        Transform tweenTarget = targetCounter.transform;

        Vector3 scaleInTo = Vector3.one * 1.25f;
        Vector3 scaleOutTo = Vector3.one;

        if (animated)
        {
            // Snaps the counter to its previous target first, so the count-up starts from that
            // value.
            targetCounter.SetCount(targetCounter.targetValue, 0, 0);

            TweenScale scaleInTween = UITweener.Begin<TweenScale>(tweenTarget.gameObject, 0.25f);
            scaleInTween.delay = delay;
            scaleInTween.from = tweenTarget.localScale;
            scaleInTween.to = scaleInTo;
            int counterDifferenceValue = Mathf.Abs(count - targetCounter.targetValue);
            // Count duration grows with the change, clamped to 0.5–1.5 s. A difference of 75 gives
            // InverseLerp 0.5, so 1.0 s, and 150 or more gives 1.5 s. Counting starts once the
            // 0.25 s scale-up ends.
            float counterDuration = Mathf.Lerp(0.5f, 1.5f, Mathf.InverseLerp(0, 150, counterDifferenceValue));
            float counterStart = scaleInTween.delay + scaleInTween.duration;
            targetCounter.SetCount(count, counterDuration, counterStart);

            // When the scale-up finishes, a scale back to normal is queued with a delay equal to
            // the count duration, so it begins as counting ends. Clearing onFinished stops this
            // handler from running again.
            EventDelegate eventDelegate = new EventDelegate(delegate ()
            {
                TweenScale scaleOutTween = UITweener.Begin<TweenScale>(tweenTarget.gameObject, 0.25f);
                scaleOutTween.delay = counterDuration;
                scaleOutTween.from = scaleOutTween.value;
                scaleOutTween.to = scaleOutTo;
                scaleOutTween.onFinished.Clear();
            });
            eventDelegate.oneShot = true;
            EventDelegate.Set(scaleInTween.onFinished, eventDelegate);
        }
        else
        {
            // Disables any leftover scale tween so it cannot override the reset to normal scale.
            TweenScale scaleInTween = tweenTarget.gameObject.GetComponent<TweenScale>();
            if (scaleInTween != null)
            {
                scaleInTween.enabled = false;
            }

            tweenTarget.localScale = scaleOutTo;
            targetCounter.SetCount(count, 0, 0);
        }
    }
}
