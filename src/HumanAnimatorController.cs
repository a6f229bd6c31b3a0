/*
 * Drives a human character's animator and visuals around weapons, the king head and the low-health
 * blood effect. ShowWeapon and HideWeapon work as a pair through the shared weapon pool and the
 * currentWeaponController field. A hand weapon is parented to the hand anchor and sets animator
 * parameters. Any other weapon hides the character's mesh, collider and animation and sits on a
 * separate anchor. The king head is taken from its own pool in ShowKing, returned in HideKing, and
 * shown according to the current weapon kind.
 */
using UnityEngine;

public class HumanAnimatorController: PlayerAnimatorController
{
	/// <summary>
	/// Resource path given to the FX manager the first time the low-health blood effect is needed.
	/// </summary>
	public string bloodSpotsWithLowHealthParticleSystemPrefabPath = string.Empty;
	/// <summary>
	/// Created lazily on the first SetActiveBloodOnLowHealth call made outside battery economy
	/// mode, then kept for reuse.
	/// </summary>
	private ParticleSystem bloodSpotsWithLowHealthParticleSystem;

	public Transform meshGroup;
	public Transform nonHandWeaponAnchor;
	public Transform handWeaponAnchor;
	/// <summary>
	/// Weapon currently shown, or null when there is none. ShowWeapon sets it, and HideWeapon
	/// clears it after the weapon goes back to the pool.
	/// </summary>
	public BaseWeaponController currentWeaponController;
	
	[SerializeField] protected Transform kingHeadAnchorTransform;
	[SerializeField] protected GameObject kingHeadPrefab;
    [SerializeField] protected string kingAppearedFXPath;
    /// <summary>
    /// Non-null only between ShowKing and HideKing, while a pooled head is attached.
    /// </summary>
    private KingHeadAnimatorController kingHeadAnimatorController;

    public KingHeadAnimatorController KingHeadAnimatorController
    { 
		get { return kingHeadAnimatorController; }
	}
	
	/////////////////////////////////////////////////////////////////////////
	//
	
	public void SetActiveBloodOnLowHealth(bool active)
	{
		// With battery economy on, the call does nothing, so an effect that is already playing is
		// also left running.
		if(!SettingsData.Instance.BatteryEconomyOn)
		{
			// Created under this character with a local offset of 0.01 on y.
			if(bloodSpotsWithLowHealthParticleSystem == null)
				bloodSpotsWithLowHealthParticleSystem = GameLogic.Instance.fxManager.CreateParticleSystem(bloodSpotsWithLowHealthParticleSystemPrefabPath, CachedTransform, new Vector3(0,0.01f,0));
		
			if(bloodSpotsWithLowHealthParticleSystem!=null)
			{
				if(active)
				{
					if(!bloodSpotsWithLowHealthParticleSystem.isPlaying)
					{
                        // Starts only for a living character holding a non-vehicle weapon, so with
                        // no weapon at all the effect stays off.
                        if(animator!=null && !animator.GetBool(PlayerAnimatorConstants.DeadVariableKey) &&
							currentWeaponController!=null && !currentWeaponController.IsVehicle)
							bloodSpotsWithLowHealthParticleSystem.Play();
					}
				}
				else
				{
					if(bloodSpotsWithLowHealthParticleSystem.isPlaying)
						bloodSpotsWithLowHealthParticleSystem.Stop();
				}
			}
		}
	}
	
	/////////////////////////////////////////////////////////////////////////
	//
	
	public void ShowWeapon(EWeaponType weaponType)
	{
		// Any previous weapon goes back to the pool first, so at most one weapon controller is
		// held.
		HideWeapon();
		
		// The pool key is the weapon type's name, the same key HideWeapon pushes with, so a
		// returned weapon of that type can be reused.
		BaseWeaponController newWeaponController = GameLogic.Instance.worldController.WeaponObjectsPool.Pop(weaponType.ToString(), BaseWeaponController.GetPrefabPath(weaponType));
		newWeaponController.CachedGameObject.SetActive(true);
		// Hand weapons go on the human layer and all other weapons on the obstacle layer.
		NGUITools.SetLayer(newWeaponController.CachedGameObject, newWeaponController.IsHandWeapon?LayerManager.LAYER_HUMAN_INDEX:LayerManager.LAYER_OBSTACLE_INDEX);
		
		if(newWeaponController.IsHandWeapon)
		{
			animator.SetInteger(HumanPlayerAnimatorConstants.WeaponVariableKey,(int)weaponType);
			animator.SetTrigger(HumanPlayerAnimatorConstants.ChangeWeaponVariableKey);
			// Weight 1 turns on the weapon-carrying animation layer, and HideWeapon sets it back
			// to 0.
			animator.SetLayerWeight(HumanPlayerAnimatorConstants.WeaponCareLayer,1);
			newWeaponController.CachedTransform.parent = handWeaponAnchor;
		}
		else
		{
			// A non-hand weapon replaces the character visually. The weapon's king display is
			// hidden, the body collider disabled, the animation frozen at speed 0 and every mesh
			// renderer turned off, until HideWeapon restores them.
			newWeaponController.HideKing();

			BoxCollider col = GetComponent<BoxCollider>();
			if(col!=null)
				col.enabled = false;

			animator.speed = 0;
			foreach(Renderer rend in meshGroup.GetComponentsInChildren<Renderer>())
				rend.enabled = false;
			nonHandWeaponAnchor.gameObject.SetActive(true);
			newWeaponController.CachedTransform.parent = nonHandWeaponAnchor;
		}
		// A pooled object may keep an old transform, so local position, scale and rotation are
		// reset after parenting.
		newWeaponController.CachedTransform.localPosition = Vector3.zero;
		newWeaponController.CachedTransform.localScale = Vector3.one;
		newWeaponController.CachedTransform.localEulerAngles = Vector3.zero;
		newWeaponController.MasterPlayerController = playerController;
		
		currentWeaponController = newWeaponController;

		// Other players' characters switch to the aiming state as soon as they get a weapon.
		if(playerController && !playerController.isMe)
		{
			HumanPlayerController humanPlayerController = (HumanPlayerController)playerController;
			if(humanPlayerController)
			{
				humanPlayerController.AimActive = true;
			}
		}

		// Vehicles never show the low-health blood effect.
		if (currentWeaponController.IsVehicle)
		{
			SetActiveBloodOnLowHealth(false);
		}
	}
	
	public void HideWeapon()
	{
		// The weapon parameter and layer weight are reset only for hand weapons, matching what
		// ShowWeapon set.
		if(currentWeaponController!=null)
		{
			if(currentWeaponController.IsHandWeapon)
			{
				animator.SetInteger(HumanPlayerAnimatorConstants.WeaponVariableKey,(int)EWeaponType.None);
				animator.SetTrigger(HumanPlayerAnimatorConstants.ChangeWeaponVariableKey);
				animator.SetLayerWeight(HumanPlayerAnimatorConstants.WeaponCareLayer,0);
			}
			
			currentWeaponController.PrepareToDestroy();
			// The weapon is pushed back under its type name and the reference is cleared, so later
			// calls see no weapon.
			GameLogic.Instance.worldController.WeaponObjectsPool.Push(currentWeaponController.weaponType.ToString(), currentWeaponController, true );
			currentWeaponController = null;
		}

		// The non-hand weapon changes are undone on every call, even when no weapon was held, so
		// this also resets collider, renderers, animator speed and anchor.
		BoxCollider col = GetComponent<BoxCollider>();
		if(col!=null)
			col.enabled = true;

		foreach(Renderer rend in meshGroup.GetComponentsInChildren<Renderer>())
			rend.enabled = true;
		animator.speed = 1;
		nonHandWeaponAnchor.gameObject.SetActive(false);
	}

	public void PlayShoot()
	{
		if(currentWeaponController != null && currentWeaponController.IsHandWeapon)
		{
			animator.SetTrigger(HumanPlayerAnimatorConstants.ShootVariableKey);
		}
	}

	public bool IsPlayingShoot()
	{
		if(currentWeaponController!=null && currentWeaponController.IsHandWeapon)
		{
			// Reads the shoot parameter as a bool, and returns false when there is no weapon or
			// the weapon is not a hand weapon.
			return animator.GetBool(HumanPlayerAnimatorConstants.ShootVariableKey);
		}
		return false;
	}

	public void SetWeaponAimState(bool aimState)
	{
		if(currentWeaponController != null && currentWeaponController.IsHandWeapon)
		{
			animator.SetBool(HumanPlayerAnimatorConstants.WeaponAimVariableKey, aimState);
		}
	}
	
	public override void PlayStay ()
	{
		base.PlayStay();
		// Clearing the dead flag takes the animator out of the death state, then locomotion input
		// is set to zero.
		animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, false);
		PlayLocomotion(0, 0);
	}
	
	public override void PlayIdle ()
	{
		base.PlayIdle();
		animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, false);
		PlayLocomotion(0,0);
	}
	
	public override void PlayDead ()
	{
		// The guard on the dead flag keeps repeated calls from replaying the death sound and the
		// weapon teardown.
		if (animator.GetBool(PlayerAnimatorConstants.DeadVariableKey)) return;
		HideWeapon();
		SetActiveBloodOnLowHealth(false);
        // The corpse flag is cleared here and set true only by PlayCorpse.
        animator.SetBool(PlayerAnimatorConstants.CorpseVariableKey, false);
		// Random.Range with int arguments excludes the upper bound, so with three clips the index
		// is 0, 1 or 2.
		int random = UnityEngine.Random.Range(0,ResourcesStrings.sfx_PlayerManDies.Length);
		AudioManager.PlaySfxClip( ResourcesStrings.sfx_PlayerManDies[random], transform,0,-1,false); 
		base.PlayDead();
	}
	
	public override void PlayCorpse ()
	{
		base.PlayCorpse ();
		HideWeapon();
		SetActiveBloodOnLowHealth(false);

        animator.SetBool(PlayerAnimatorConstants.CorpseVariableKey, true);
	}
	
	public void ShowKing(bool animated)
    {
		if(kingHeadPrefab && kingHeadAnchorTransform)
        {
            // A head that is already attached is reused rather than popped again.
            if (!kingHeadAnimatorController)
            {
                kingHeadAnimatorController = GameLogic.Instance.KingHeadsPool.Pop<KingHeadAnimatorController>(kingHeadPrefab);
            } 
			if(kingHeadAnimatorController)
            {
				kingHeadAnimatorController.CachedTransform.parent = kingHeadAnchorTransform;
				kingHeadAnimatorController.CachedTransform.localPosition = Vector3.zero;	
				kingHeadAnimatorController.CachedTransform.localEulerAngles = Vector3.zero;	
				kingHeadAnimatorController.CachedTransform.localScale = Vector3.one;

                // The appearance animation and FX play only when requested and no non-hand weapon
                // hides the character; otherwise the head shows without animation.
                kingHeadAnimatorController.Show(animated && (currentWeaponController == null || currentWeaponController.IsHandWeapon));

                if (animated && (currentWeaponController == null || currentWeaponController.IsHandWeapon))
                {
                    GameLogic.Instance.fxManager.CreateParticleSystem(kingAppearedFXPath, CachedTransform, Vector3.zero);
                }
            }
		}
		if(currentWeaponController)
        {
			currentWeaponController.ShowKing(animated);
			// With a non-hand weapon the character mesh is hidden, so the head's renderers are
			// switched off as well.
			if(!currentWeaponController.IsHandWeapon)
            {
                Renderer[] renderers = kingHeadAnimatorController.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renderers.Length; i++)
                    renderers[i].enabled = false;
			}
		}
	}

	public void HideKing()
    {
		if(kingHeadAnimatorController)
        {
            kingHeadAnimatorController.Hide();
			// The head goes back to the pool and the reference is cleared, so the next ShowKing
			// pops a fresh one.
			GameLogic.Instance.KingHeadsPool.Push( kingHeadAnimatorController, true );
			kingHeadAnimatorController = null;
		}
		if(currentWeaponController)
			currentWeaponController.HideKing();
	}
}
