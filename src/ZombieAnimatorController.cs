/*
 * Extends the player animator for zombies by setting four animator bools after each base play
 * call. PlayStay clears run, dead, walk and idle, and PlayIdle sets only idle. PlayDead clears
 * run, walk and idle and leaves dead to the base call.
 */
using UnityEngine;

public class ZombieAnimatorController : PlayerAnimatorController
{
	private ZombiePlayerController cachedZombiePlayerController;

	private ZombiePlayerController CachedZombiePlayerController
	{
		get
		{
			// The parent zombie controller is looked up once and cached; a null result is looked
			// up again on each read.
			if (cachedZombiePlayerController == null)
			{
				cachedZombiePlayerController = GetComponentInParent<ZombiePlayerController>();
			}
			return cachedZombiePlayerController;
		}
	}

	public override void PlayStay()
	{
		base.PlayStay();
		animator.SetBool(PlayerAnimatorConstants.RunVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.WalkVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.IdleVariableKey, false);
	}

	public override void PlayIdle()
	{
		base.PlayIdle();
		animator.SetBool(PlayerAnimatorConstants.RunVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.WalkVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.IdleVariableKey, true);
	}

	public override void PlayDead()
	{
		base.PlayDead();
		animator.SetBool(PlayerAnimatorConstants.RunVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.WalkVariableKey, false);
		animator.SetBool(PlayerAnimatorConstants.IdleVariableKey, false);
	}
}
