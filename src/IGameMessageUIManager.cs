/*
 * Contract for game-message display: a coroutine given a between-messages delay, a pending-message
 * check, and hiding.
 */
using System.Collections;
using System.Collections.Generic;

public interface IGameMessageUIManager  {
	IEnumerator ShowMessageCoroutine(float betweenMessagesDelay);
	bool HasMessage();
	void HideMessage(bool isActivated);
}
