/*
 * Shows a simpler pop-up: the whole object shrinks into place from 1.75 times its scale and drifts
 * upward. After fadeOutDelay it fades out over fadeOutDuration and then calls the caller's
 * callback. With the defaults the fade runs from 1.7 s to 2.9 s, while the rise starts at 0.4 s
 * and lasts 3 s.
 */
using Extensions;
using UnityEngine;

public  class DefaultMessageUIAnimatorController : BaseAchievmentUIAnimatorController
{
    #region Variables
    protected float fadeInDuration = 0.4f;
    protected float fadeOutDelay = 1.7f;
    protected float fadeOutDuration = 1.2f;
    #endregion

    #region Properties
    protected override float HideMessageAnimationDelay { get { return fadeOutDelay; } }
    #endregion

    #region Methods

    protected override void ShowTextMessageAnimation(params string[] messages)
    {
        base.ShowTextMessageAnimation(messages);
        if (messages.Length >= 1)
        {
            base.ShowTextMessageAnimation(messages);
            messageUILabel.InitializeLabelWithTextSafely(messages[0]);

            TweenScale tweenScale = UITweener.Begin<TweenScale>(gameObject, fadeInDuration);
            tweenScale.delay = 0.01f;
            // from and to are read before the scale is zeroed, so they use the object's real
            // scale; zeroing keeps the object hidden through the 0.01 s delay.
            tweenScale.from = CachedTransform.localScale * 1.75f;
            tweenScale.to = CachedTransform.localScale * 1f;
            tweenScale.method = UITweener.Method.EaseIn;
            CachedTransform.localScale = Vector3.zero;

            UIMultiAlphaTween alpha = gameObject.GetComponent<UIMultiAlphaTween>();
            if(alpha)
            {
                // Sampling the alpha tween at its start value makes the pop-up visible again if an
                // earlier fade-out left it transparent.
                alpha.Sample(0f, false);  
            }

            TweenPosition positionTween = UITweener.Begin<TweenPosition>(gameObject, MoveUpDuration);
            positionTween.delay = moveUpDelay;
            positionTween.from = CachedTransform.localPosition;
            positionTween.to = CachedTransform.localPosition + Vector3.up * camHeight * 0.15f;
            positionTween.method = UITweener.Method.EaseIn;
        }
    }

    public override void HideMessageAnimation(EventDelegate onFinished, float delay)
    {
        base.HideMessageAnimation(onFinished, delay);
        UIMultiAlphaTween alphaTween = UITweener.Begin<UIMultiAlphaTween>(gameObject, fadeOutDuration);
        alphaTween.duration = fadeOutDuration;
        alphaTween.delay = delay;
        alphaTween.from = 1;
        alphaTween.to = 0;
        alphaTween.style = UITweener.Style.Once;
        alphaTween.method = UITweener.Method.Linear;
        // Replacing the listener list means earlier callbacks never fire again, and onFinished
        // runs once when the fade ends.
        alphaTween.onFinished = new System.Collections.Generic.List<EventDelegate>
                {
                    new EventDelegate(() =>
                    {
                        if (onFinished != null)
                        {
                            onFinished.oneShot = true;
                            onFinished.Execute();
                        }
                    }) { oneShot = true }
                };
        // Sampling at 0 makes the pop-up fully opaque now and keeps it that way during the delay.
        alphaTween.Sample(0, false);
    }

    public override void HideMessage()
    {
        base.HideMessage();
        // Deactivates at once, skipping the fade and the callback.
        NGUITools.SetActive(gameObject, false);
    }
    #endregion
}
