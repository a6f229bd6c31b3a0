/*
 * Drives a player-like map object from server state. Updates arrive either as MMO item variables
 * or as an SFSObject, and both feed UpdateWithVariables, which stores the user id, stamina and two
 * packed integers and unpacks health, armor and status flags from them. Each physics step
 * DoFixedUpdate compares flags with their last-seen copies so it reacts once per change: death
 * stops movement, revival leaves a fading corpse clone and snaps to desiredPosition, evacuation
 * freezes the player. While alive, it blends locomotion animation from velocity relative to
 * facing. SetupWithSFSStaticData must run first to capture the default layer and reset all state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SyvaNix.Common;
using Extensions;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;

public class PlayerController : MovingObjectController
{
	/// <summary>
	/// Packed server value holding health and armor, split by the two masks below.
	/// </summary>
	protected int dVariable;

	/// <summary>
	/// Packed server flags: bit 0 invulnerable, bit 1 dead, bit 2 spectator.
	/// </summary>
	protected int fVariable;

	[HideInInspector]
	public bool isMe;

	[HideInInspector]
	public int userId = -1;

	[HideInInspector]
	public int stamina;

	[HideInInspector]
	public int healthPoints;

	/// <summary>
	/// Previous health, compared in UpdateWithVariables to detect damage.
	/// </summary>
	private int lastHealthPoints;

	[HideInInspector]
	public int armorPoints;

	public int lastArmorPoints;

	[HideInInspector]
	public bool isInvulnerable;

	/// <summary>
	/// Last-seen copies of the flags let DoFixedUpdate act only on transitions, not on every step.
	/// </summary>
	private bool lastIsInvulnerable;

	[HideInInspector]
	public bool isSpectator;

	private bool lastIsSpectator;

	[HideInInspector]
	public bool isDead;

	private bool lastIsDead;

	[HideInInspector]
	public bool isEvacuated;

	private bool lastIsEvacuated;

	public PlayerAnimatorController playerAnimator;

	public PlayerAnimatorEventsManager playerAimatorEventsManager;

	private float currentLocomotionXVelocity;

	private float currentLocomotionX;

	private float currentLocomotionYVelocity;

	private float currentLocomotionY;

	/// <summary>
	/// Layer captured at setup and restored whenever the player is not spectating.
	/// </summary>
	private int defaultLayer;

	/// <summary>
	/// Mask 127 covers bits 0-6 of dVariable.
	/// </summary>
	private static BitMaskPacker healthPointsBitMask = new BitMaskPacker(127u);

	/// <summary>
	/// Mask 16256 is 127 shifted left by 7, so armor occupies bits 7-13 of dVariable.
	/// </summary>
	private static BitMaskPacker armorPointsBitMask = new BitMaskPacker(16256u);

	private static BitMaskPacker invulnerableBitMask = new BitMaskPacker(1u);

	private static BitMaskPacker deadBitMask = new BitMaskPacker(2u);

	private static BitMaskPacker spectatorBitMask = new BitMaskPacker(4u);

	public virtual bool CanAim
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Masks 1, 2 and 4 select bits 0, 1 and 2 of the flags value; a flag is true only when its
	/// unpacked value is 1.
	/// </summary>
	protected void UnPackFlagsVariable(int variable, ref bool invulnerable, ref bool dead, ref bool spectator)
	{
		invulnerable = invulnerableBitMask.UnpackVariable(variable) == 1;
		dead = deadBitMask.UnpackVariable(variable) == 1;
		spectator = spectatorBitMask.UnpackVariable(variable) == 1;
	}

	protected void UnpackDataVariable(int variable, ref int healthPoints, ref int armorPoints)
	{
		healthPoints = healthPointsBitMask.UnpackVariable(variable);
		armorPoints = armorPointsBitMask.UnpackVariable(variable);
	}

	/// <summary>
	/// The layer is captured and state reset before base setup runs.
	/// </summary>
	public override void SetupWithSFSStaticData(BaseSFSMapObjectStaticData staticSFSData)
	{
		defaultLayer = base.CachedGameObject.layer;
		ResetPlayerData();
		base.SetupWithSFSStaticData(staticSFSData);
	}

	public override void UpdateWithMMOItemVariables(List<IMMOItemVariable> dataVariables, List<string> changedVariables)
	{
		// Starting from the current values means any variable not in this update is passed on
		// unchanged.
		int _userIdVariable = userId;
		int _staminaVariable = stamina;
		int _dVariable = dVariable;
		int _fVariable = fVariable;
		if (changedVariables.Contains("uid"))
		{
			// Only variables named in changedVariables are looked up in dataVariables.
			MMOItemVariable uidMMOItemVariable = (MMOItemVariable)dataVariables.Find((IMMOItemVariable v) => v.Name == "uid");
			_userIdVariable = uidMMOItemVariable.GetIntValue();
		}
		if (changedVariables.Contains("st"))
		{
			MMOItemVariable staminaMMOItemVariable = (MMOItemVariable)dataVariables.Find((IMMOItemVariable v) => v.Name == "st");
			_staminaVariable = staminaMMOItemVariable.GetIntValue();
		}
		if (changedVariables.Contains("d"))
		{
			MMOItemVariable dMMOItemVariable = (MMOItemVariable)dataVariables.Find((IMMOItemVariable v) => v.Name == "d");
			_dVariable = dMMOItemVariable.GetIntValue();
		}
		if (changedVariables.Contains("f"))
		{
			MMOItemVariable fMMOItemVariable = (MMOItemVariable)dataVariables.Find((IMMOItemVariable v) => v.Name == "f");
			_fVariable = fMMOItemVariable.GetIntValue();
		}
		UpdateWithVariables(_userIdVariable, _staminaVariable, _dVariable, _fVariable);
		// Player state is applied first, then the base update runs with the same lists.
		base.UpdateWithMMOItemVariables(dataVariables, changedVariables);
	}

	public override void UpdateWithSFSObject(SFSObject sfsData)
	{
		int _userIdVariable = userId;
		int _staminaVariable = stamina;
		int _dVariable = dVariable;
		int _fVariable = fVariable;
		if (sfsData.ContainsKey("uid"))
		{
			_userIdVariable = sfsData.GetInt("uid");
		}
		if (sfsData.ContainsKey("st"))
		{
			// Stamina arrives as a byte here, so values range 0-255.
			_staminaVariable = sfsData.GetByte("st");
		}
		if (sfsData.ContainsKey("d"))
		{
			_dVariable = sfsData.GetInt("d");
		}
		if (sfsData.ContainsKey("f"))
		{
			_fVariable = sfsData.GetInt("f");
		}
		UpdateWithVariables(_userIdVariable, _staminaVariable, _dVariable, _fVariable);
		base.UpdateWithSFSObject(sfsData);
	}

	private void UpdateWithVariables(int newUserIdVariable, int newStaminaVariable, int newDVariable, int newFVariable)
	{
		// isMe is recomputed only when the user id changes, by comparing it with the local user's
		// id.
		if (userId != newUserIdVariable)
		{
			userId = newUserIdVariable;
			isMe = userId == GameLogic.Instance.UserId;
		}
		stamina = newStaminaVariable;
		dVariable = newDVariable;
		fVariable = newFVariable;
		// Unpacking writes straight into the public fields through ref.
		UnPackFlagsVariable(fVariable, ref isInvulnerable, ref isDead, ref isSpectator);
		UnpackDataVariable(dVariable, ref healthPoints, ref armorPoints);
		// Any drop in health or armor starts a light shake for the local player only; for example,
		// health 80 to 65 triggers it, while 65 to 80 just updates the last values.
		if (lastHealthPoints != healthPoints || lastArmorPoints != armorPoints)
		{
			if (healthPoints < lastHealthPoints || armorPoints < lastArmorPoints)
			{
				if (isMe)
				{
					ShakeManager.StartLightShakeImpactFeedback();
				}
			}
			lastHealthPoints = healthPoints;
			lastArmorPoints = armorPoints;
		}
	}

	private void FixedUpdate()
	{
		DoFixedUpdate();
	}

	public virtual void DoFixedUpdate()
	{
		if (isDead != lastIsDead)
		{
			lastIsDead = isDead;
			if (isDead)
			{
				StopMoving();
				// Spectators get no death animation; visible players play the full death and
				// off-screen ones go straight to the corpse pose.
				if (!isSpectator)
				{
					if (GameLogic.Instance.worldController.IsObjectInUsersVisibilityRect(this))
					{
						playerAnimator.PlayDead();
					}
					else
					{
						playerAnimator.PlayCorpse();
					}
				}
				// With the collider off, the dead body takes no part in collisions or raycasts.
				base.CachedCollider.enabled = false;
			}
			else
			{
				// On revival the current body is cloned into a corpse left at the old spot, so
				// this object can jump straight to desiredPosition.
				GameObject corpse = (GameObject)UnityEngine.Object.Instantiate(base.gameObject);
				corpse.name = base.name + " (Corpse)";
				corpse.transform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
				corpse.transform.position = base.CachedTransform.position;
				corpse.transform.localScale = base.CachedTransform.localScale;
				corpse.transform.eulerAngles = base.CachedTransform.eulerAngles;
				// The clone copies every component, so its AudioListener is turned off to avoid
				// two active listeners.
				AudioListener corpseAudioListener = corpse.GetComponent<AudioListener>();
				if (corpseAudioListener != null)
				{
					corpseAudioListener.enabled = false;
				}
				PlayerController corpseController = corpse.GetComponent<PlayerController>();
				// The clone is reset, posed as a corpse, given DisappearFromWorld(0, 2) and
				// disabled so its own FixedUpdate stops running.
				corpseController.ResetPlayerData();
				PlayerAnimatorController corpseAnimator = corpse.GetComponent<PlayerAnimatorController>();
				corpseAnimator.PlayCorpse();
				corpseController.DisappearFromWorld(0f, 2f);
				corpseController.enabled = false;
				base.CachedCollider.enabled = true;
				base.CachedTransform.localPosition = desiredPosition;
				if (isMe)
				{
					// Only the local player broadcasts the revive message.
					MessageSystem.SendValueMessage(default(OnPlayerReviveMessage));
				}
			}
		}
		if (isEvacuated != lastIsEvacuated)
		{
			lastIsEvacuated = isEvacuated;
			if (isEvacuated)
			{
				StopMoving();
				playerAnimator.PlayIdle();
				base.CachedCollider.enabled = false;
			}
		}
		if (lastIsInvulnerable != isInvulnerable)
		{
			lastIsInvulnerable = isInvulnerable;
			playerAnimator.SetInvulnerable(isInvulnerable);
		}
		// Spectators move to the spectator layer and others to defaultLayer; NGUITools.SetLayer
		// also changes all children and is called only when the layer differs.
		int targetLayer = ((!isSpectator) ? defaultLayer : LayerManager.LAYER_SPECTATOR_INDEX);
		lastIsSpectator = ((isSpectator != lastIsSpectator) ? isSpectator : lastIsSpectator);
		if (base.gameObject.layer != targetLayer)
		{
			NGUITools.SetLayer(base.gameObject, (!isSpectator) ? defaultLayer : LayerManager.LAYER_SPECTATOR_INDEX);
		}
		// Dead or evacuated players skip locomotion blending.
		if (isDead || isEvacuated)
		{
			return;
		}
		float speed = Velocity.magnitude;
		// Objects with player static data get two-axis blend parameters; zombies and minions
		// without it use simple walk and idle.
		PlayerSFSMapObjectStaticData sFSStaticData = GameLogic.Instance.worldController.GetSFSStaticData<PlayerSFSMapObjectStaticData>(staticMapDataId);
		if (sFSStaticData != null)
		{
			float smoothTime = Time.deltaTime * 2f;
			if (speed > 0f)
			{
				// Velocity is planar, so its y becomes world z here.
				Vector3 to = new Vector3(Velocity.x, 0f, Velocity.y);
				Vector3 cross = Vector3.Cross(base.CachedTransform.forward, to);
				float blendAngle = Vector3.Angle(base.CachedTransform.forward, to);
				// These branches turn the facing angle into a blend angle: moving to the right of
				// facing gives 90 minus the angle, left or straight gives the angle plus 90. For
				// example, straight ahead gives 90, so X is 0 and Y is 1; straight right gives 0,
				// so X is 1 and Y is 0.
				if (cross.y > 0f && blendAngle <= 90f)
				{
					blendAngle = 90f - blendAngle;
				}
				else if (cross.y > 0f && blendAngle > 90f)
				{
					blendAngle = -(blendAngle - 90f);
				}
				else if (cross.y <= 0f)
				{
					blendAngle += 90f;
				}
				// Magnitude is 0.5 up to normalSpeed and 1 above it, so walking forward targets
				// (0, 0.5) and faster movement targets (0, 1).
				float blendMagnitude = ((!(speed > normalSpeed)) ? 0.5f : 1f);
				currentLocomotionX = Mathf.SmoothDamp(currentLocomotionX, Mathf.Cos((float)Math.PI / 180f * blendAngle) * blendMagnitude, ref currentLocomotionXVelocity, smoothTime);
				currentLocomotionY = Mathf.SmoothDamp(currentLocomotionY, Mathf.Sin((float)Math.PI / 180f * blendAngle) * blendMagnitude, ref currentLocomotionYVelocity, smoothTime);
				playerAnimator.PlayLocomotion(currentLocomotionX, currentLocomotionY);
			}
			else
			{
				// When stopped, both parameters ease back to zero over the same smoothing time.
				currentLocomotionX = Mathf.SmoothDamp(currentLocomotionX, 0f, ref currentLocomotionXVelocity, smoothTime);
				currentLocomotionY = Mathf.SmoothDamp(currentLocomotionY, 0f, ref currentLocomotionYVelocity, smoothTime);
				playerAnimator.PlayLocomotion(currentLocomotionX, currentLocomotionY);
			}
		}
		else if (this is ZombiePlayerController || this is MinionController)
		{
			if (speed > 0f)
			{
				// PlayWalk gets speed relative to normalSpeed, for example 1.5 at one and a half
				// times normal.
				playerAnimator.PlayWalk(speed / normalSpeed);
			}
			else
			{
				playerAnimator.PlayIdle();
			}
		}
	}

	/// <summary>
	/// Returns every server-driven value and its last-seen copy to defaults and re-enables the
	/// component and collider. It enables and then disables the ragdoll so it ends disabled, and
	/// clears invulnerability on the animator.
	/// </summary>
	protected virtual void ResetPlayerData()
	{
		isMe = false;
		dVariable = 0;
		fVariable = 0;
		userId = -1;
		stamina = 0;
		healthPoints = 0;
		lastHealthPoints = 0;
		armorPoints = 0;
		lastArmorPoints = 0;
		isInvulnerable = false;
		lastIsInvulnerable = false;
		isSpectator = false;
		lastIsSpectator = false;
		isDead = false;
		lastIsDead = false;
		isEvacuated = false;
		lastIsEvacuated = false;
		enabled = true;
		base.CachedCollider.enabled = true;
		playerAnimator.EnableRagdoll();
		playerAnimator.DisableRagdoll();
		playerAnimator.SetInvulnerable(false);
	}

	/// <summary>
	/// While dead the impulse goes to the ragdoll at once; while alive it is only recorded as a
	/// potential impulse.
	/// </summary>
	public void ApplyImpulseForRagdoll(Vector3 impulse)
	{
		if (isDead)
		{
			playerAnimator.ApplyImpulseForRagdoll(impulse);
		}
		else
		{
			playerAnimator.ApplyPotentialImpulseForRagdoll(impulse);
		}
	}

	/// <summary>
	/// Same split as ApplyImpulseForRagdoll, but the dead case uses the forcing variant.
	/// </summary>
	public void ForceApplyImpulseForRagdoll(Vector3 impulse)
	{
		if (isDead)
		{
			playerAnimator.ForceApplyImpulseForRagdoll(impulse);
		}
		else
		{
			playerAnimator.ApplyPotentialImpulseForRagdoll(impulse);
		}
	}

	/// <summary>
	/// Dead or evacuated players ignore position updates.
	/// </summary>
	protected override void UpdatePosition()
	{
		if (!isDead && !isEvacuated)
		{
			base.UpdatePosition();
		}
	}

	/// <summary>
	/// Health is zeroed first. A visible player is detached: an evacuated one calls
	/// DisappearFromWorld(2), and any other is marked dead so the next step plays its death, then
	/// calls DisappearFromWorld(10, 2). Off-screen players skip both.
	/// </summary>
	public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
	{
		lastHealthPoints = (healthPoints = 0);
		if (GameLogic.Instance.worldController.IsObjectInUsersVisibilityRect(this))
		{
			GameLogic.Instance.worldController.DetachGameWorldObject(this);
			if (isEvacuated)
			{
				DisappearFromWorld(2f);
			}
			else
			{
				isDead = true;
				DisappearFromWorld(10f, 2f);
			}
		}
		base.PrepareForRemoveFromWorld(onFinished);
	}

	/// <summary>
	/// After the base disappear finishes, every ragdoll rigidbody is made kinematic so the body
	/// stops simulating.
	/// </summary>
	protected override IEnumerator DisappearFromWorldCoroutine(float delay, float disappearAnimationDuration)
	{
		yield return base.DisappearFromWorldCoroutine(delay, disappearAnimationDuration);
		if (playerAnimator.ragdoll != null && playerAnimator.ragdoll.rigidbodies != null)
		{
			for (int i = 0; i < playerAnimator.ragdoll.rigidbodies.Length; i++)
			{
				Rigidbody rigidbody = playerAnimator.ragdoll.rigidbodies[i];
				rigidbody.isKinematic = true;
			}
		}
	}
}
