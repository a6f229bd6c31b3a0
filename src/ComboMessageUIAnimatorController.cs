/*
 * Extends the base pop-up with a row of skull icons that pop in after the blood groups, and fills
 * in the text and hide steps. The delays chain: first the label, then the blood groups, then the
 * skulls once the last group finishes, then the hide once the last skull is done plus
 * showingDuration. With a 0 label delay, four groups and three skulls, the skulls start at 0.3 +
 * 0.03 * 3 + 0.08 = 0.47 s. The hide then begins at 0.47 + 0.1 * 2 + 0.3 + 2.0 = 2.97 s. Hiding
 * fades and lifts the whole pop-up over 1 s and then returns the blood spots to the pool.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using Extensions;
using UnityEngine;

public class ComboMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    #region Variables
    [SerializeField] protected List<Transform> skulls = new List<Transform>();
    protected float skullsStepDelay = 0.1f;
    protected float showSkullsDuration = 0.3f;
    #endregion

    #region Properties
    /// <summary>
    /// With no blood groups the Count - 1 term turns negative, so the skulls start 0.05 s after the
    /// label finishes instead of after a group.
    /// </summary>
    protected float SkullsDefaultDelay { get { return BloodGroupsDefaultDelay + bloodGroupsStepDelay * (bloodGroups.Count - 1) + showBloodGroupsDuration; } }
    protected override float HideMessageAnimationDelay { get { return SkullsDefaultDelay + skullsStepDelay * (skulls.Count - 1) + showSkullsDuration + showingDuration; } }
    protected override float MoveUpDuration { get { return 1.0f; } }
    #endregion

    #region Methods
    public override void ShowMessageAnimation(EventDelegate onFinished, params string[] messages)
    {
        // The base call has already scheduled the hide with this class's
        // HideMessageAnimationDelay; the skulls' own delays keep them ahead of it.
        base.ShowMessageAnimation(onFinished, messages);
        ShowSkullsAnimation();
    }

    protected virtual void ShowSkullsAnimation()
    {
        for (int i = 0; i < skulls.Count; i ++)
        {
            if(skulls[i])
            {
                GameObject skullGameObject = skulls[i].gameObject;
                NGUITools.SetActive(skullGameObject, true);
                TweenScale skullTweenScale = UITweener.Begin<TweenScale>(skullGameObject, showSkullsDuration);
                // Skull i starts at SkullsDefaultDelay + 0.1 * i and grows from nothing to 1.2
                // times its size in 0.3 s.
                skullTweenScale.delay = SkullsDefaultDelay + skullsStepDelay*i;
                skullTweenScale.from = Vector3.zero;
                skullTweenScale.to = Vector3.one*1.2f;
                skullTweenScale.style = UITweener.Style.Once;
                skullTweenScale.method = UITweener.Method.EaseIn;
                skullTweenScale.Sample(0f, false);

                // The overshoot settles in two chained 0.1 s steps, first 1.2 to 0.8 and then 0.8
                // to 1. Begin on the same object returns its existing TweenScale, so each step
                // reads value, the scale the previous step reached, as its start.
                skullTweenScale.SetOnFinished(new EventDelegate(() =>
                {
                    skullTweenScale = UITweener.Begin<TweenScale>(skullGameObject, 0.1f);
                    skullTweenScale.delay = 0;
                    skullTweenScale.from = skullTweenScale.value;
                    skullTweenScale.to = Vector3.one * 0.8f;
                    skullTweenScale.style = UITweener.Style.Once;
                    skullTweenScale.method = UITweener.Method.Linear;
                    skullTweenScale.SetOnFinished(new EventDelegate(() =>
                    {
                        skullTweenScale = UITweener.Begin<TweenScale>(skullGameObject, 0.1f);
                        skullTweenScale.delay = 0;
                        skullTweenScale.from = skullTweenScale.value;
                        skullTweenScale.to = Vector3.one;
                        skullTweenScale.style = UITweener.Style.Once;
                        skullTweenScale.method = UITweener.Method.Linear;
                        // Clearing the listeners ends the chain, so the last step does not start
                        // another one.
                        skullTweenScale.onFinished.Clear();
                    }) { oneShot = true });
                }) { oneShot = true });

                TweenAlpha skullAlphaTween = UITweener.Begin<TweenAlpha>(skullGameObject, showSkullsDuration);
                // This still reads the first tween's delay because the chained callbacks only run
                // later, so alpha and scale begin together.
                skullAlphaTween.delay = skullTweenScale.delay;
                skullAlphaTween.from = 0;
                skullAlphaTween.to = 1;
                skullAlphaTween.style = UITweener.Style.Once;
                skullAlphaTween.method = UITweener.Method.EaseIn;
                skullAlphaTween.Sample(0f, false);
            }
            else
            {
                LogWraper.LogError("ERROR: ComboMessageUIAnimatorController: skulls[" + i + "] is NULL!");
            }
        }
    }

    protected override void ShowTextMessageAnimation(params string[] messages)
    {
        // An empty message array leaves the label untouched; when there are several messages, only
        // the first is shown.
        if (messages.Length > 0)
        {
            base.ShowTextMessageAnimation(messages);
            messageUILabel.InitializeLabelWithTextSafely(messages[0]);
            TweenScale messageUILabelTweenScale = UITweener.Begin<TweenScale>(messageUILabel.cachedGameObject, messageUILabelAppearenceDuration);
            messageUILabelTweenScale.delay = messageUILabelAppearenceDelay;
            // The label shrinks from five times its size to normal, but the fade below has no
            // delay, so with a nonzero appearance delay the text fades in before it starts
            // shrinking.
            messageUILabelTweenScale.from = Vector3.one*5;
            messageUILabelTweenScale.to = Vector3.one;
            messageUILabelTweenScale.style = UITweener.Style.Once;
            messageUILabelTweenScale.method = UITweener.Method.EaseIn;
            messageUILabelTweenScale.Sample(0f, false);

            TweenAlpha messageUILabelAlphaTween = UITweener.Begin<TweenAlpha>(messageUILabel.cachedGameObject, messageUILabelAppearenceDuration);
            messageUILabelAlphaTween.delay = 0;
            messageUILabelAlphaTween.from = 0;
            messageUILabelAlphaTween.to = 1;
            messageUILabelAlphaTween.style = UITweener.Style.Once;
            messageUILabelAlphaTween.method = UITweener.Method.EaseIn;
            messageUILabelAlphaTween.Sample(0f, false);
        }
    }

    public override void HideMessageAnimation(EventDelegate onFinished, float delay)
    {
        base.HideMessageAnimation(onFinished, delay);
        // The fade and the move share MoveUpDuration (1 s here) and the same delay, so the pop-up
        // drifts up while it disappears.
        UIMultiAlphaTween alphaTween = UITweener.Begin<UIMultiAlphaTween>(gameObject, MoveUpDuration);
        alphaTween.delay = delay;
        alphaTween.from = 1;
        alphaTween.to = 0;
        alphaTween.style = UITweener.Style.Once;
        alphaTween.method = UITweener.Method.Linear;
        EventDelegate onFinishedAlphaTween = new EventDelegate(() =>
        {
            AddBloodSpotsToPool();
            if (onFinished != null)
            {
                onFinished.oneShot = true;
                onFinished.Execute();
            }
        }) { oneShot = true };
        // Assigning a new list drops listeners left from earlier runs, so only this callback
        // fires: it returns the spots first and then runs onFinished once.
        alphaTween.onFinished = new List<EventDelegate>() { onFinishedAlphaTween };

        TweenPosition positionTween = UITweener.Begin<TweenPosition>(gameObject, MoveUpDuration);
        positionTween.delay = delay;
        // The start and end are taken now, when the hide is scheduled, so the pop-up moves up by
        // 15% of camHeight from where it stood at this call.
        positionTween.from = CachedTransform.localPosition;
        positionTween.to = CachedTransform.localPosition + Vector3.up * camHeight * 0.15f;
        positionTween.method = UITweener.Method.EaseIn;
    }

    public override void HideMessage()
    {
        base.HideMessage();
        // Unlike the animated hide, this returns the spots and deactivates the pop-up at once,
        // without calling any callback.
        AddBloodSpotsToPool();
        NGUITools.SetActive(gameObject, false);
    }
    #endregion
}
