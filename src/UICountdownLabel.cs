/*
 * Runs a counting-down label: each number scales the label's parent from 0 to 1, and when that
 * tween ends the next lower number starts, until 1 ends the chain and calls the finish callback. A
 * countdown started at 3 shows 3, 2 and 1. Pause and Resume turn the running scale tween off and
 * on.
 */
using UnityEngine;
using Extensions;

public class UICountdownLabel : MonoBehaviour
{
    public UILabel countdownLabel;

    public void Pause()
    {
        var tw = this.countdownLabel.cachedTransform.parent.gameObject.GetComponent<TweenScale>();
        if (tw != null)
        {
            tw.enabled = false;
        }
    }

    public void Resume()
    {
        var tw = this.countdownLabel.cachedTransform.parent.gameObject.GetComponent<TweenScale>();
        if (tw != null)
        {
            tw.enabled = true;
        }
    }

    public void StartCountdown(int number, float duration, CanContinueDelegate canContinueDelegate, FinishDelegate finishDelegate)
    {
        this.countdownLabel.InitializeLabelWithTextSafely(number.ToString());
        EventDelegate countdownFinishedEvent = null;
        if (number == 1)
        {
            countdownFinishedEvent = new EventDelegate(() => {
                var tw = this.countdownLabel.cachedTransform.parent.gameObject.GetComponent<TweenScale>();
                tw.enabled = false;
                // The finish callback runs only while this component is enabled.
                if (this.enabled && finishDelegate != null)
                {
                    finishDelegate();
                }
            });
        }
        else
        {
            countdownFinishedEvent = new EventDelegate(() => {
                // A check that returns false ends the chain here, and the finish callback is never
                // called.
                if (canContinueDelegate != null && !canContinueDelegate())
                {
                    return;
                }

                this.StartCountdown(number - 1, duration, canContinueDelegate, finishDelegate);
            });
        }
        
        countdownFinishedEvent.oneShot = true;

        var countdownTweenerAnimation = UITweener.Begin<TweenScale>(this.countdownLabel.cachedTransform.parent.gameObject, duration);
        countdownTweenerAnimation.delay = 0.1f;
        countdownTweenerAnimation.from = Vector3.zero;
        countdownTweenerAnimation.to = Vector3.one;
        countdownTweenerAnimation.style = UITweener.Style.Once;
        countdownTweenerAnimation.method = UITweener.Method.EaseIn;
        // EventDelegate.Set replaces the tween's earlier finish handlers, so only the handler for
        // the current number runs.
        EventDelegate.Set(countdownTweenerAnimation.onFinished, countdownFinishedEvent);
        countdownTweenerAnimation.Sample(0.0f, false);
    }

    public delegate bool CanContinueDelegate();
    public delegate void FinishDelegate();

}
