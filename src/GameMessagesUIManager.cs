/*
 * Shows messages one at a time from a list of message managers, polled by a coroutine that runs
 * while the object is enabled. Each pass walks the list in order. For each manager with a message,
 * it hides the previous message and waits for that manager's show coroutine. A manager flagged
 * MustBeTheOnly is instead marked complete without showing when another message already appeared
 * in the same pass.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using SyvaNix.Common;

public class GameMessagesUIManager : UIManager
{
	Coroutine checkMessagesCoroutine;
	
	[SerializeField]
	protected List<BaseMessageUIManager> messageUIManagers = new List<BaseMessageUIManager>();
	
	private float betweenMessagesDelay = 1;
	
	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		checkMessagesCoroutine = StartCoroutine(CheckMessagesCoroutine());
	}
	
	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		if (checkMessagesCoroutine != null)
			StopCoroutine (checkMessagesCoroutine);
		// Disabling hides every message at once, without animation.
		HidePrevMessage(false);
	}
	
	void OnDestroy()
	{
		if (checkMessagesCoroutine != null)
			StopCoroutine (checkMessagesCoroutine);
	}
	
    IEnumerator CheckMessagesCoroutine()
    {
		while (true)
		{
			bool appearedMessage = false;
			for (int i = 0; i < messageUIManagers.Count; i++)
			{
				BaseMessageUIManager messageUIManager = messageUIManagers[i];
				if (messageUIManager)
				{
					if (messageUIManager.HasMessage())
					{
						if (!(messageUIManager.MustBeTheOnly && appearedMessage))
						{
							appearedMessage = true;
							HidePrevMessage(true);
							yield return messageUIManager.ShowMessageCoroutine(betweenMessagesDelay);
						}
						else
						{
							messageUIManager.MessageShowingComplete();
						}
					}
				}
				else
				{
					LogWraper.LogError("ERROR: AchievementsMessagesUIManager: achievmentMessageUIManager is NULL!");
				}
			}
			// When nothing was shown, the loop waits one frame; without this yield the endless
			// loop would never return control. After a shown message, the waiting already happened
			// inside the show coroutine.
			if (!appearedMessage)
				yield return null;
		}
    }
	
    public void HidePrevMessage(bool isAnimated)
    {
		for (int i = 0; i < messageUIManagers.Count; i++)
		{
			BaseMessageUIManager messageUIManager = messageUIManagers[i];
			if (messageUIManager)
			{
				messageUIManager.HideMessage(isAnimated);
			}
			else
			{
				LogWraper.LogError("ERROR: GameMessagesUIManager: messageUIManager is NULL!");
			}
		}
    }
}
