/*
 * Plays the banner for a kill streak: a main and an additional label scale and fade in, a kill
 * counter fades in while it counts up, and a set of rifle images swing and fade in.
 * ShowMessageAnimation runs the base show step and then starts the rifle tweens on the same frame.
 * HideMessageAnimation fades the banner and moves it up, and when the fade ends it calls
 * AddBloodSpotsToPool before the caller's callback. HideMessage is the immediate path: it also
 * calls AddBloodSpotsToPool and then deactivates the banner. Timing values come from fields here
 * and from the base controller.
 */
using System.Collections.Generic;
using UnityEngine;
using Extensions;

public class KillStrikeMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    [SerializeField]
    protected UILabel additionalMessageUILabel;
    [SerializeField]
    protected UICounter killsCountUICounter;

    /// <summary>
    /// Has no initializer, so it starts at 0, the default for a float field; it delays the rifle
    /// tweens and is added into HideMessageAnimationDelay.
    /// </summary>
    protected float ak47AppearenceDelay;
    /// <summary>
    /// Each listed transform gets its own rotation tween and alpha tween in ShowAK47Animation; the
    /// sign of its local x scale picks the direction it turns.
    /// </summary>
    [SerializeField]
    protected List<Transform> ak47Transforms = new List<Transform>();
    protected float ak47AppearenceDuration = 0.2f;

    /// <summary>
    /// Keeps the banner up for the base showing time plus the rifle delay, e.g. a showingDuration
    /// of 2 with a rifle delay of 0.5 gives 2.5.
    /// </summary>
    protected override float HideMessageAnimationDelay
    {
        get
        {
            return ak47AppearenceDelay + this.showingDuration;
        }
    }
    /// <summary>
    /// Fixed one-second length shared by the fade-out and the upward move in HideMessageAnimation.
    /// </summary>
    protected override float MoveUpDuration
    {
        get
        {
            return 1.0f;
        }
    }

    public override void ShowMessageAnimation(EventDelegate onFinished, params string[] messages)
    {
        base.ShowMessageAnimation(onFinished, messages);
        ShowAK47Animation();
    }
    protected override void ShowTextMessageAnimation(params string[] messages)
    {
        base.ShowTextMessageAnimation(messages);
        // With fewer than three messages only the base step runs; otherwise the order is main
        // text, additional text, kill count.
        if (messages.Length >= 3)
        {
            base.ShowTextMessageAnimation(messages);
            this.messageUILabel.InitializeLabelWithTextSafely(messages[0]);
            this.additionalMessageUILabel.InitializeLabelWithTextSafely(messages[1]);

            // Scaling from zero and sampling at 0 puts the label at zero size at once, so it stays
            // invisible through the delay instead of showing its end state.
            var messageLabelScaleTweener = UITweener.Begin<TweenScale>(this.messageUILabel.gameObject, this.messageUILabelAppearenceDuration);
            messageLabelScaleTweener.delay = this.messageUILabelAppearenceDelay;
            messageLabelScaleTweener.from = Vector3.zero;
            messageLabelScaleTweener.to = Vector3.one;
            messageLabelScaleTweener.style = UITweener.Style.Once;
            messageLabelScaleTweener.method = UITweener.Method.EaseIn;
            messageLabelScaleTweener.Sample(0.0f, false);

            // This fade, the additional label's two tweens and the counter fade all copy the first
            // tweener's duration and delay, so they run in step.
            var messageLabelAlphaTweener = UITweener.Begin<TweenAlpha>(this.messageUILabel.gameObject, messageLabelScaleTweener.duration);
            messageLabelAlphaTweener.delay = messageLabelScaleTweener.delay;
            messageLabelAlphaTweener.from = 0.0f;
            messageLabelAlphaTweener.to = 1.0f;
            messageLabelAlphaTweener.style = UITweener.Style.Once;
            messageLabelAlphaTweener.method = UITweener.Method.Linear;
            messageLabelAlphaTweener.Sample(0.0f, false);

            var additionalMessageLabelScaleTweener = UITweener.Begin<TweenScale>(this.additionalMessageUILabel.gameObject, messageLabelScaleTweener.duration);
            additionalMessageLabelScaleTweener.delay = messageLabelScaleTweener.delay;
            additionalMessageLabelScaleTweener.from = Vector3.zero;
            additionalMessageLabelScaleTweener.to = Vector3.one;
            additionalMessageLabelScaleTweener.style = UITweener.Style.Once;
            additionalMessageLabelScaleTweener.method = UITweener.Method.EaseIn;
            additionalMessageLabelScaleTweener.Sample(0.0f, false);

            var additionalMessageLabelAlphaTweener = UITweener.Begin<TweenAlpha>(this.additionalMessageUILabel.gameObject, messageLabelScaleTweener.duration);
            additionalMessageLabelAlphaTweener.delay = messageLabelScaleTweener.delay;
            additionalMessageLabelAlphaTweener.from = 0.0f;
            additionalMessageLabelAlphaTweener.to = 1.0f;
            additionalMessageLabelAlphaTweener.style = UITweener.Style.Once;
            additionalMessageLabelAlphaTweener.method = UITweener.Method.Linear;
            additionalMessageLabelAlphaTweener.Sample(0.0f, false);

            // The third message must be a plain integer; a value such as "x5" makes int.Parse
            // throw before the counter is set.
            var killsCount = int.Parse(messages[2]);
            // Setting the count to 1 first makes the second call start from 1 rather than from
            // whatever count an earlier banner left behind.
            this.killsCountUICounter.SetCount(1, 0, 0);
            this.killsCountUICounter.SetCount(killsCount, 0.75f, 0);
            var killsCountAlphaTweener = UITweener.Begin<TweenAlpha>(this.killsCountUICounter.gameObject, messageLabelScaleTweener.duration);
            killsCountAlphaTweener.delay = messageLabelScaleTweener.delay;
            killsCountAlphaTweener.from = 0.0f;
            killsCountAlphaTweener.to = 1.0f;
            killsCountAlphaTweener.style = UITweener.Style.Once;
            killsCountAlphaTweener.method = UITweener.Method.Linear;
            killsCountAlphaTweener.Sample(0.0f, false);
        }
    }

    protected virtual void ShowAK47Animation()
    {
        // A null or empty list skips the rifle animation.
        if (this.ak47Transforms != null && this.ak47Transforms.Count > 0)
            for (int i = 0; i < this.ak47Transforms.Count; i++)
            {
                var ak47Object = this.ak47Transforms[i].gameObject;
                var rotationTweener = UITweener.Begin<UI360RotationTween>(ak47Object, this.ak47AppearenceDuration);

                rotationTweener.delay = this.ak47AppearenceDelay;
                // Mathf.Sign gives -1 only for a negative scale, so a mirrored rifle with x scale
                // -1 turns from -90 to -45 degrees and a normal one from 90 to 45; a zero scale
                // counts as positive.
                rotationTweener.from = Vector3.forward * 90.0f * Mathf.Sign(this.ak47Transforms[i].localScale.x);
                rotationTweener.to = Vector3.forward * 45.0f * Mathf.Sign(this.ak47Transforms[i].localScale.x);
                rotationTweener.method = UITweener.Method.EaseIn;
                rotationTweener.style = UITweener.Style.Once;
                rotationTweener.Sample(0.0f, false);

                // The fade uses the rotation's duration and delay, so the rifle becomes visible
                // while it turns.
                var alphaTweener = UITweener.Begin<TweenAlpha>(ak47Object, rotationTweener.duration);
                alphaTweener.delay = rotationTweener.delay;
                alphaTweener.from = 0.0f;
                alphaTweener.to = 1.0f;
                alphaTweener.style = UITweener.Style.Once;
                alphaTweener.method = UITweener.Method.Linear;
                alphaTweener.Sample(0.0f, false);
            }
    }

    public override void HideMessageAnimation(EventDelegate onFinished, float delay)
    {
        base.HideMessageAnimation(onFinished, delay);

        // Fades the banner's alpha from 1 to 0 over MoveUpDuration, starting after the caller's
        // delay.
        var hideMessageAlphaTweener = UITweener.Begin<UIMultiAlphaTween>(this.gameObject, this.MoveUpDuration);
        hideMessageAlphaTweener.delay = delay;
        hideMessageAlphaTweener.from = 1.0f;
        hideMessageAlphaTweener.to = 0.0f;
        hideMessageAlphaTweener.style = UITweener.Style.Once;
        hideMessageAlphaTweener.method = UITweener.Method.Linear;
        // The finish handler returns the blood spots before running the caller's callback; both
        // are marked one-shot so they are dropped after running once.
        var alphaTweenFinishedEvent = new EventDelegate(() => {
            AddBloodSpotsToPool();
            if (onFinished != null)
            {
                onFinished.oneShot = true;
                onFinished.Execute();
            }
        });
        alphaTweenFinishedEvent.oneShot = true;
        // Assigning a new list replaces any finish handlers left on this tweener from an earlier
        // hide.
        hideMessageAlphaTweener.onFinished = new List<EventDelegate>(new EventDelegate[] { alphaTweenFinishedEvent });

        var hideMessagePositionTweener = UITweener.Begin<TweenPosition>(this.gameObject, this.MoveUpDuration);
        hideMessagePositionTweener.delay = delay;
        hideMessagePositionTweener.from = this.CachedTransform.localPosition;
        // Rises by 15% of camHeight from wherever the banner is now, e.g. 1.5 units for a
        // camHeight of 10, during the same second as the fade.
        hideMessagePositionTweener.to = this.CachedTransform.localPosition + Vector3.up * this.camHeight * 0.15f;
        hideMessagePositionTweener.method = UITweener.Method.EaseIn;
    }
    public override void HideMessage()
    {
        base.HideMessage();
        // The fade's finish handler does not run on this path, so the blood spots go back to the
        // pool here, before the banner is deactivated.
        this.AddBloodSpotsToPool();
        NGUITools.SetActive(this.gameObject, false);
    }
}
