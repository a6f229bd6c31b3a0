/*
 * Tank weapon that turns move and aim input into the track and turret presentation. SetDirections
 * stores the move direction and the signed angle between aim and tracks on the ground plane, and
 * aims the particle and track groups. DoUpdate turns that angle back into a vector for the
 * animator every frame. weaponAnimator must be a TankAnimatorController, because the property
 * casts it directly.
 */
using UnityEngine;

public class TankController : BaseWeaponController
{
	[SerializeField]
	protected Transform tracksGroup;

	private Vector2 lastMoveDirection = Vector2.zero;
	private float targetAngleLocomotion = 0;
	private float targetAngleLocomotionSign = 0;
	private float angleLocomotionCurrentVelocity;

	protected TankAnimatorController TankAnimatorController
	{
		get
		{
			return (TankAnimatorController)this.weaponAnimator;
		}
	}

	public override void DoUpdate()
	{
		base.DoUpdate();

		// Rebuilds the tracks direction relative to the aim. With aim along +z and tracks along
		// +x, the angle is 90 and the sign is −1, which gives (−1, 0).
		Vector2 directionLocomotion = new Vector2(Mathf.Sin(Mathf.Deg2Rad * targetAngleLocomotion) * targetAngleLocomotionSign, Mathf.Cos(Mathf.Deg2Rad * targetAngleLocomotion));
		this.TankAnimatorController.SetTracksDirection(directionLocomotion, lastMoveDirection);
	}

	protected virtual void UpdateTracksGroupDirection(Vector3 lookDirection)
	{
		if (tracksGroup)
		{
			tracksGroup.forward = lookDirection;
		}
	}

	public override void SetDirections(Vector2 moveDirection, Vector2 forwardDirection)
	{
		base.SetDirections(moveDirection, forwardDirection);
		// Uses the new move direction if any, otherwise the previous one, and on the very first
		// idle call the tank's own forward projected onto x/z.
		lastMoveDirection = moveDirection != Vector2.zero ? moveDirection : lastMoveDirection != Vector2.zero ? lastMoveDirection : new Vector2(CachedTransform.forward.x, CachedTransform.forward.z);

		if (this.TankAnimatorController)
		{
			Vector3 xzLookDirection = new Vector3(forwardDirection.x, 0, forwardDirection.y);
			Vector3 xzTracksDirection = new Vector3(lastMoveDirection.x, 0, lastMoveDirection.y);

			Vector3 cross = Vector3.Cross(xzLookDirection, xzTracksDirection);
			// The y component of the cross product says on which side of the aim the tracks lie;
			// it is negated and applied to the unsigned 0–180 degree angle.
			targetAngleLocomotionSign = -Mathf.Sign(cross.y);
			targetAngleLocomotion = Vector3.Angle(xzLookDirection, xzTracksDirection);

			this.TankAnimatorController.UpdateShootParticleSystemGroupDirection(xzLookDirection);
			UpdateTracksGroupDirection(xzTracksDirection);
		}
	}
}
