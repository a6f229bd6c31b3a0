/*
 * Shows a single-kill banner: it sets the text, makes the banner fully opaque, shrinks it from
 * 1.75 times its size to normal, and moves it up after the base controller's moveUpDelay.
 * HideMessageAnimation fades it out over fadeOutDuration after the given delay and then runs the
 * caller's callback. HideMessage deactivates it at once, and HideMessageAnimationDelay reports
 * fadeOutDelay.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;

public class OneKillMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    /// <summary>
    /// Times in seconds: 0.4 to scale in, 1.7 reported as the delay before hiding, and 1.2 to fade
    /// out.
    /// </summary>
    protected float fadeInDuration = 0.4f;
    protected float fadeOutDelay = 1.7f;
    protected float fadeOutDuration = 1.2f;

    protected override float HideMessageAnimationDelay
    {
        get
        {
            return this.fadeOutDelay;
        }
    }

    protected override void ShowTextMessageAnimation(params string[] messages)
    {
        base.ShowTextMessageAnimation(messages);
        // With no messages only the base step runs.
        if (messages.Length >= 1)
        {
            base.ShowTextMessageAnimation(messages);
            this.messageUILabel.InitializeLabelWithTextSafely(messages[0]);

            var scaleTweener = UITweener.Begin<TweenScale>(this.gameObject, this.fadeInDuration);
            scaleTweener.delay = 0.01f;
            // Both ends are taken from the current scale before it is zeroed below, so a banner at
            // scale 1 goes from 1.75 to 1.
            scaleTweener.from = this.CachedTransform.localScale * 1.75f;
            scaleTweener.to = this.CachedTransform.localScale * 1f;
            scaleTweener.method = UITweener.Method.EaseIn;
            // Zero scale keeps the banner hidden during the 0.01 second delay, until the scale
            // tween takes over.
            this.CachedTransform.localScale = Vector3.zero;

            // Sampling at the end that holds the higher alpha sets full opacity at once, in case a
            // previous fade-out left the banner transparent.
            var alphaTween = this.gameObject.GetComponent<UIMultiAlphaTween>();
            if (alphaTween)
            {
                alphaTween.Sample(alphaTween.from >= alphaTween.to ? 0.0f : 1.0f, false);
            }

            var hideMessagePositionTweener = UITweener.Begin<TweenPosition>(this.gameObject, this.MoveUpDuration);
            hideMessagePositionTweener.delay = moveUpDelay;
            hideMessagePositionTweener.from = this.CachedTransform.localPosition;
            // Rises by 15% of camHeight over MoveUpDuration.
            hideMessagePositionTweener.to = this.CachedTransform.localPosition + Vector3.up * this.camHeight * 0.15f;
            hideMessagePositionTweener.method = UITweener.Method.EaseIn;
        }
    }

    public override void HideMessageAnimation(EventDelegate onFinished, float delay)
    {
        base.HideMessageAnimation(onFinished, delay);

        var hideMessageAlphaTweener = UITweener.Begin<UIMultiAlphaTween>(this.gameObject, fadeOutDuration);
        hideMessageAlphaTweener.duration = this.fadeOutDuration;
        hideMessageAlphaTweener.delay = delay;
        hideMessageAlphaTweener.from = 1.0f;
        hideMessageAlphaTweener.to = 0.0f;
        hideMessageAlphaTweener.style = UITweener.Style.Once;
        hideMessageAlphaTweener.method = UITweener.Method.Linear;
        var alphaTweenFinishedEvent = new EventDelegate(() => {
            if (onFinished != null)
            {
                onFinished.oneShot = true;
                onFinished.Execute();
            }
        });
        alphaTweenFinishedEvent.oneShot = true;
        hideMessageAlphaTweener.onFinished = new List<EventDelegate>(new EventDelegate[] { alphaTweenFinishedEvent });
        // Sampling at 0 sets full opacity at once, before the delay runs out.
        hideMessageAlphaTweener.Sample(0.0f, false);
    }

    public override void HideMessage()
    {
        base.HideMessage();
        NGUITools.SetActive(this.gameObject, false);
    }
}
