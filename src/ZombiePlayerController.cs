/*
 * Adds random idle sounds to the player controller: enabling schedules one after 2 to 10 seconds,
 * each play schedules the next, and disabling cancels the pending call.
 */
using UnityEngine;

public class ZombiePlayerController : PlayerController
{
	private float minIdleSFXDelay = 2f;

	private float maxIdleSFXDelay = 10f;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		Invoke("PlayRandomIdleSFX", Random.Range(minIdleSFXDelay, maxIdleSFXDelay));
	}

	protected override void DoOnDisable()
	{
		base.DoOnDisable();
		CancelInvoke("PlayRandomIdleSFX");
	}

	private void PlayRandomIdleSFX()
	{
		// The chain stops when the game leaves the Gaming state or the object is inactive, and
		// starts again on the next enable.
		if (GameLogic.Instance.State == EGameLogicState.Gaming && base.gameObject.activeInHierarchy)
		{
			AudioManager.PlaySfxClip(GetRandomIdleSFX(), base.transform);
			Invoke("PlayRandomIdleSFX", Random.Range(minIdleSFXDelay, maxIdleSFXDelay));
		}
	}

	private string GetRandomIdleSFX()
	{
		int idleIndex = Random.Range(0, ResourcesStrings.sfx_ZombieIdles.Length);
		return ResourcesStrings.sfx_ZombieIdles[idleIndex];
	}
}
