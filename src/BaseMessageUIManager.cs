using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues the messages of one banner and shows them one at a time through its animator when
/// GameMessagesUIManager asks. A message leaves the queue once it has been shown or dropped.
/// </summary>
public abstract class BaseMessageUIManager : CachedMonoBehaviour, IGameMessageUIManager
{
	/// <summary>
	/// Such a message is dropped when another one was shown in the same pass.
	/// </summary>
	[SerializeField]
	protected bool mustBeTheOnly = false;

	protected Queue<string[]> messages = new Queue<string[]>();

	private bool isMessageShowing = false;

	private EventDelegate currentOnFinished = null;

	public bool MustBeTheOnly
	{
		get
		{
			return mustBeTheOnly;
		}
	}

	protected abstract BaseAchievmentUIAnimatorController MessageUIAnimatorController { get; }

	/// <summary>
	/// Finds the manager under the "Root" object, inactive children included.
	/// </summary>
	protected static T FindInstance<T>() where T : BaseMessageUIManager
	{
		return GameObject.Find("Root").GetComponentInChildren<T>(true);
	}

	protected void AddMessage(params string[] messageParts)
	{
		messages.Enqueue(messageParts);
	}

	public bool HasMessage()
	{
		return messages.Count > 0;
	}

	/// <summary>
	/// Shows the first queued message, waits until its animation has hidden it, then waits
	/// betweenMessagesDelay.
	/// </summary>
	public IEnumerator ShowMessageCoroutine(float betweenMessagesDelay)
	{
		if (messages.Count == 0)
		{
			yield break;
		}

		string[] message = messages.Peek();
		BaseAchievmentUIAnimatorController animatorController = MessageUIAnimatorController;

		bool finished = false;
		EventDelegate onFinished = new EventDelegate(() => { finished = true; });
		currentOnFinished = onFinished;
		isMessageShowing = true;

		NGUITools.SetActive(animatorController.gameObject, true);
		animatorController.ShowMessageAnimation(onFinished, message);

		// A hide without animation ends the message early.
		while (!finished && isMessageShowing && currentOnFinished == onFinished)
		{
			yield return null;
		}

		if (isMessageShowing && currentOnFinished == onFinished)
		{
			EndMessageShowing();
		}

		yield return new WaitForSeconds(betweenMessagesDelay);
	}

	public void MessageShowingComplete()
	{
		if (messages.Count > 0)
		{
			messages.Dequeue();
		}
	}

	/// <summary>
	/// Hides the message being shown, if any: animated, its animation ends it; otherwise it ends
	/// at once.
	/// </summary>
	public void HideMessage(bool isAnimated)
	{
		if (!isMessageShowing)
		{
			return;
		}

		if (isAnimated)
		{
			MessageUIAnimatorController.HideMessageAnimation(currentOnFinished, 0f);
		}
		else
		{
			EndMessageShowing();
		}
	}

	private void EndMessageShowing()
	{
		isMessageShowing = false;
		currentOnFinished = null;
		MessageUIAnimatorController.HideMessage();
		MessageShowingComplete();
	}
}
