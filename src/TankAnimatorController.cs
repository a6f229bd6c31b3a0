/*
 * Drives the tank's animator and attachments: it eases the tank's barrel-direction animator floats
 * toward the requested direction, aims the shoot particle group, and attaches a pooled crown head.
 * TankController calls SetTracksDirection every frame and UpdateShootParticleSystemGroupDirection
 * whenever directions change. ShowKing takes a crown from the pool and HideKing returns it, so the
 * two must pair up to avoid leaking pooled objects.
 */
using UnityEngine;

public class TankAnimatorConstants : WeaponAnimatorConstants
{
	/// <summary>
	/// Animator float parameter names written by SetTracksDirection.
	/// </summary>
	public static string BarrelDirectionX = "barrel_direction_x";
	public static string BarrelDirectionZ = "barrel_direction_z";
}

public class TankAnimatorController : BaseWeaponAnimatorController
{
	[SerializeField]
	protected Transform shootParticleSystemGroup;

	[SerializeField]
	protected Transform kingHeadAnchorTransform;
	[SerializeField]
	protected GameObject kingHeadPrefab;
	private KingHeadAnimatorController kingHeadAnimatorController;

	[SerializeField]
	protected string kingAppearedFXPath;

	private Vector2 lastMoveDirection = Vector2.zero;
	private Vector2 currentTracksDirection = Vector2.zero;
	/// <summary>
	/// Smoothing window in seconds; at 60 fps the Slerp factor is about 0.0167 / 0.05 ≈ 0.33 per
	/// frame.
	/// </summary>
	private float smoothTime = 0.05f;

#region Getters/Setters

	public KingHeadAnimatorController KingHeadAnimatorController
	{
		get
		{
			return kingHeadAnimatorController;
		}
	}

#endregion

	public void UpdateShootParticleSystemGroupDirection(Vector3 lookDirection)
	{
		shootParticleSystemGroup.forward = lookDirection;
	}

	public void SetTracksDirection(Vector2 tracksDirection, Vector2 moveDirection)
	{
		// A zero direction is ignored, so the animator keeps its last values.
		if (animator != null && tracksDirection.sqrMagnitude > 0)
		{
			tracksDirection.Normalize();
			float directionX = 0;
			float directionZ = 0;

			// A move change with squared length above 0.02 is eased over several frames. Since
			// lastMoveDirection is itself eased, the smoothing continues until it gets close to
			// the new move direction.
			if ((lastMoveDirection - moveDirection).sqrMagnitude > 0.02f)
			{
				// The Vector2 values widen to Vector3 with z = 0 for Slerp and narrow back when
				// assigned.
				currentTracksDirection = Vector3.Slerp(currentTracksDirection, tracksDirection, Time.deltaTime / smoothTime);
				currentTracksDirection.Normalize();
				directionX = currentTracksDirection.x;
				directionZ = currentTracksDirection.y;

				lastMoveDirection = Vector3.Slerp(lastMoveDirection, moveDirection, Time.deltaTime / smoothTime);
			}
			else
			{
				// With no notable change the values snap straight to the target.
				directionX = tracksDirection.x;
				directionZ = tracksDirection.y;
				lastMoveDirection = moveDirection;
				currentTracksDirection = tracksDirection;
			}

			// The 2D y component drives the Z parameter because it represents the ground-plane z
			// axis.
			animator.SetFloat(TankAnimatorConstants.BarrelDirectionX, directionX);
			animator.SetFloat(TankAnimatorConstants.BarrelDirectionZ, directionZ);
		}
	}

	public override void ShowKing(bool animated)
	{
		if (kingHeadPrefab && kingHeadAnchorTransform)
		{
			// Reuses a crown already attached, so calling ShowKing twice does not pop a second
			// one.
			if (!kingHeadAnimatorController)
			{
				kingHeadAnimatorController = GameLogic.Instance.KingHeadsPool.Pop<KingHeadAnimatorController>(kingHeadPrefab);
			}

			if (kingHeadAnimatorController)
			{
				// Resetting the local transform seats the pooled crown exactly on the anchor
				// whatever its previous placement.
				kingHeadAnimatorController.CachedTransform.parent = kingHeadAnchorTransform;
				kingHeadAnimatorController.CachedTransform.localPosition = Vector3.zero;
				kingHeadAnimatorController.CachedTransform.localEulerAngles = Vector3.zero;
				kingHeadAnimatorController.CachedTransform.localScale = Vector3.one;
				kingHeadAnimatorController.Show(animated);
				if (animated)
				{
					GameLogic.Instance.fxManager.CreateParticleSystem(this.kingAppearedFXPath, this.CachedTransform, Vector3.zero);
				}
			}
		}
	}

	public override void HideKing()
	{
		if (kingHeadAnimatorController)
		{
			kingHeadAnimatorController.Hide();
			GameLogic.Instance.KingHeadsPool.Push(kingHeadAnimatorController, true);
			// Clearing the reference makes the next ShowKing pop a fresh crown from the pool.
			kingHeadAnimatorController = null;
		}
	}
}
