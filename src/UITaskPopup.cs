/*
 * Shows queued text messages one at a time in a popup. ShowMessage only enqueues the text; a
 * coroutine started in OnEnable dequeues each message, fades the popup in, and waits
 * showMessageDelay seconds. The popup fades out only if the queue is empty after that wait, so
 * back-to-back messages replace each other without a fade between them. OnDisable stops the
 * coroutine, so messages queued while disabled wait until the next enable, which first hides the
 * popup instantly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Extensions;

public class UITaskPopup : CachedMonoBehaviour
{
    [SerializeField]
    protected UILabel                       messageUILabel;
    [SerializeField]
    protected float                         showMessageDelay = 1f;

    private Queue<string>                   messagesQueue = new Queue<string>();
    private Coroutine                       checkmessagesQueueCoroutine;

    #region UnityCallbacks

    private void OnEnable()
    {
        // Hides at once so a freshly enabled popup never flashes its old content.
        HideMessageAnimation(0.0f);

        checkmessagesQueueCoroutine = StartCoroutine(CheckMessagesQueueCoroutine());
    }

    private void OnDisable()
    {
        if (checkmessagesQueueCoroutine != null)
        {
            StopCoroutine(checkmessagesQueueCoroutine);
        }
    }

    #endregion UnityCallbacks

    #region Coroutines

    private IEnumerator CheckMessagesQueueCoroutine()
    {
        while (true)
        {
            if (messagesQueue != null && messagesQueue.Count > 0)
            {
                string message = messagesQueue.Dequeue();

                ShowMessageAnimation(message);

                yield return new WaitForSeconds(showMessageDelay);

                if (messagesQueue.Count == 0)
                {
                    HideMessageAnimation();
                }
            }
            else
            {
                // With nothing queued, checks again on the next frame.
                yield return null;
            }
        }
    }

    #endregion Coroutines

    #region Methods

    public void ShowMessage(string message)
    {
        messagesQueue.Enqueue(message);
    }

    #region Animation

    private void ShowMessageAnimation (string message)
    {
        messageUILabel.InitializeLabelWithTextSafely(message);

        UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(CachedGameObject, 0.5f);
        tween.delay = 0;
        // Starts from the current alpha so a fade already in progress continues from where it is.
        tween.from = tween.alpha;
        tween.to = 1;
        tween.method = UITweener.Method.EaseIn;
        tween.style = UITweener.Style.Once;
    }

    private void HideMessageAnimation(float duration = 0.5f)
    {
        UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(CachedGameObject, duration);
        tween.delay = 0;
        tween.from = tween.alpha;
        tween.to = 0;
        tween.method = UITweener.Method.EaseIn;
        tween.style = UITweener.Style.Once;

        // A zero duration jumps straight to the end state, leaving the popup fully transparent at
        // once.
        if (duration == 0)
        {
            tween.Sample(1, false);
        }
    }

    #endregion Animation

    #endregion Methods
}
