/*
 * Applies a human player's networked state to weapon, perks, aim, boost and king visuals, handing
 * the visual work to HumanAnimatorController. Static bit masks split two packed integers from the
 * base update into weapon type, shoot count, active perks and the king flag. UpdateWithVariables
 * then swaps or hides the weapon and passes the shoot count to it. Aim follows Look and Aim calls,
 * and the boost timer is ticked in DoUpdate. DoFixedUpdate shows or hides the king head when the
 * flag changes, and the removal and reset paths drop weapon, aim, boost and king head.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using SyvaNix.Common;

public class HumanPlayerController: PlayerController
{
    /// <summary>
    /// Each packer extracts one field from a packed integer: weapon type and shoot count come from
    /// the data variable, and perks and king from the flags variable.
    /// </summary>
    static Extensions.BitMaskPacker currentWeaponTypeBitMask		= new Extensions.BitMaskPacker(new uint[]{507904}); 
	static Extensions.BitMaskPacker shootCountBitMask 				= new Extensions.BitMaskPacker(new uint[]{133693440}); 
	static Extensions.BitMaskPacker activePerksBitMask  			= new Extensions.BitMaskPacker(new uint[]{4294967040}); 
	static Extensions.BitMaskPacker kingBitMask  					= new Extensions.BitMaskPacker(new uint[]{8}); 


	[HideInInspector]
	public EWeaponType				currentWeaponType = EWeaponType.None;

	[HideInInspector]
	public List<EPerkType>			activePerks = new List<EPerkType>{};
	
	[HideInInspector]
	public bool						isKing;
	/// <summary>
	/// The last king state that DoFixedUpdate acted on, used to detect changes.
	/// </summary>
	private bool					lastIsKing;
	
	public bool						HasWeaponWithMagazineReload
    {
		// True only with a weapon whose magazine holds more than one shot, and only while the
		// player is not king.
		get { return (CurrentWeaponController!=null) ? CurrentWeaponController.magazineSize>1 && !isKing : false; }
	}

	private bool					aimActive;
	public bool						AimActive
	{
		get{return aimActive;}
		set
		{
			// The stored value is kept in both cases; only the animation differs for remote
			// players.
			aimActive = value;
			
			if (isMe)
			{
				HumanAnimatorController.SetWeaponAimState(aimActive);
			}
			else
			{
				HumanAnimatorController.SetWeaponAimState(true);// always show aim weapon anim in other players
			}
		}
	}

	private Timer boostCountdownTimer;

	public BaseWeaponController		CurrentWeaponController{get{return HumanAnimatorController.currentWeaponController;}}
	public bool						HasWeapon{get{return !currentWeaponType.Equals(EWeaponType.None);}}

	public bool						CanShoot
    {
		get
        {
			return (CurrentWeaponController!=null) ? CurrentWeaponController.CanShoot : false;
		}
	}

	public float					ShootCooldownProgress
	{
		get
        {
			return (CurrentWeaponController!=null) ? CurrentWeaponController.CooldownProgress : 1;
		}
	}
	
	public int						ShootCount{get{return (CurrentWeaponController!=null) ? CurrentWeaponController.shootCount : 0;}}
	public int						MagazineSize{get{return (CurrentWeaponController!=null) ? CurrentWeaponController.magazineSize : 0;}}


	/// <summary>
	/// Boosted while a weapon is held and the countdown progress is in [0, 1). With no timer the
	/// progress is 1, so the player is not boosted.
	/// </summary>
	public bool						IsBoosted{get { return (CurrentWeaponController!=null) ? BoostCountdownProgress >= 0 && BoostCountdownProgress < 1 : false; } }

	private HumanAnimatorController HumanAnimatorController { get{return (HumanAnimatorController)playerAnimator;}}
	
	/////////////////////////////////////////////////////////////////////////
	//	
	
	protected void UnPackFlagsVariable(int variable, ref List<EPerkType> activePerks, ref bool king)
	{
		// Perks are rebuilt from scratch on each unpack, so a perk missing from the bits is
		// dropped.
		activePerks.Clear();
		
		int unpackedValue = activePerksBitMask.UnpackVariable(variable);
		// Each perk's enum value is its bit index in the unpacked field, so an unpacked value of 5
		// adds the perks with values 0 and 2.
		foreach( EPerkType ePerkType in AppTypesEnumValues.EPerkTypeValues )
			if( (unpackedValue & 1<<(int)ePerkType) != 0 )
				activePerks.Add(ePerkType);
		
		// King is set only when the unpacked field equals exactly 1.
		king = kingBitMask.UnpackVariable(variable)==1;
	}
	
	protected void UnpackDataVariable(int variable, ref EWeaponType currentWeaponType, ref int shootCount)
	{
		currentWeaponType = (EWeaponType)currentWeaponTypeBitMask.UnpackVariable(variable);
		shootCount = shootCountBitMask.UnpackVariable(variable);
	}	
	
	public override void UpdateWithMMOItemVariables(List<IMMOItemVariable> dataVariables, List<string> changedVariables)
    {
		base.UpdateWithMMOItemVariables(dataVariables, changedVariables);
		// Reads dVariable and fVariable after the base class has updated from the received
		// variables.
		UpdateWithVariables(dVariable, fVariable);
	}
	
	public override void UpdateWithSFSObject(SFSObject sfsData)
	{
		base.UpdateWithSFSObject(sfsData);
		UpdateWithVariables(dVariable, fVariable);
		
		// Health is treated as a percentage: 39 gives 0.39 and turns the blood effect on, while 40
		// gives 0.4 and turns it off.
		float percantage = (float)healthPoints/(float)100;
		HumanAnimatorController.SetActiveBloodOnLowHealth(percantage < 0.4f);
	}
	
	private void UpdateWithVariables(int newDVariable, int newFVariable)
	{
		// Starts from the current count, then the unpacked value overwrites it.
		int newShootCount = ShootCount;
		UnpackDataVariable(newDVariable, ref currentWeaponType, ref newShootCount);
		UnPackFlagsVariable(newFVariable, ref activePerks, ref isKing);
		
		bool weaponChanged = false;
		if (currentWeaponType != EWeaponType.None)
		{
			// The weapon is replaced only when none is held or the type differs, so a repeated
			// update with the same type keeps the existing controller.
			if (CurrentWeaponController == null || CurrentWeaponController.weaponType != currentWeaponType)
			{
				weaponChanged = true;
				
				ShowWeapon(currentWeaponType);
				
				if (CurrentWeaponController != null && CurrentWeaponController.weaponAnimator != null) {
					CurrentWeaponController.weaponAnimator.PlayIdle ();
				}					
			}
		}
		else if (CurrentWeaponController != null)
		{
			weaponChanged = true;
			
			HideWeapon();
		}
		
		// The shoot count is applied after any swap, so it reaches the controller that is now
		// shown.
		if (CurrentWeaponController!=null)
			CurrentWeaponController.SetupShootCount(newShootCount, CurrentWeaponController.MagazineSize);
		
		if (weaponChanged)
		{
			// A newly shown weapon starts with zero cooldown.
			if (CurrentWeaponController!=null)
				CooldownWeapon(0);
			
			if (isMe)
				MessageSystem.SendValueMessage( new OnPlayerWeaponChangedMessage() );
			
			if (isInvulnerable)
			{
				// Turning invulnerability off and then on runs its setup again after the weapon
				// swap.
				playerAnimator.SetInvulnerable(false);
				playerAnimator.SetInvulnerable(true);
			}
		}
	}
	
	public override void DoUpdate()
    {
		base.DoUpdate();
		
		if (boostCountdownTimer != null)
			boostCountdownTimer.UpdateTime();
		
		// The weapon receives the velocity and the forward direction reduced to its x and z parts.
		if (CurrentWeaponController)
			CurrentWeaponController.SetDirections(new Vector2(Velocity.x, Velocity.y), new Vector2(CachedTransform.forward.x, CachedTransform.forward.z));
	}

	private void ShowWeapon(EWeaponType weaponType)
	{
		HumanAnimatorController.ShowWeapon(weaponType);
	}
	
	private void HideWeapon()
	{
		// Aim is cleared while the weapon is still held, because SetWeaponAimState reaches the
		// animator only when a hand weapon is present.
		AimActive = false;
		HumanAnimatorController.HideWeapon(); 
	}
	
	public void Shoot()
	{
		if (CurrentWeaponController!= null)
		{   
			HumanAnimatorController.PlayShoot(); 
			CurrentWeaponController.Shoot();
		}
	}

	public void CooldownWeapon(int cooldownMilliseconds)
	{
		if (CurrentWeaponController!=null)
			CurrentWeaponController.Cooldown(cooldownMilliseconds);
	}

	public void Boost(int countdownMilliseconds)
	{
		// Milliseconds become seconds, so 2500 gives a 2.5 second timer that starts running at
		// once.
		boostCountdownTimer = new Timer(countdownMilliseconds/1000f, Timer.ETimerState.Runned, null, 1);
		CooldownWeapon(0);
	}
	
	public float BoostCountdownProgress {get{return boostCountdownTimer != null? boostCountdownTimer.GetNormalizeTime() : 1;}}

	public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
	{
		HideWeapon();
		if (AimActive)
			AimActive = false;
		if (IsBoosted)
			boostCountdownTimer.Reset(0, Timer.ETimerState.Paused);
		
		if(HumanAnimatorController) HumanAnimatorController.HideKing();
		
		base.PrepareForRemoveFromWorld(onFinished);		
	}

	protected override IEnumerator DisappearFromWorldCoroutine(float delay, float disappearAnimationDuration)
	{
		yield return base.DisappearFromWorldCoroutine(delay, disappearAnimationDuration);
		
		// The king head is released again after the disappear animation finishes.
		if(HumanAnimatorController) HumanAnimatorController.HideKing();
	}
	
	protected override void ResetPlayerData()
	{
		base.ResetPlayerData();
		activePerks.Clear();
		HideWeapon();
		isKing = false;
		// lastIsKing is reset too, so becoming king later counts as a change in DoFixedUpdate.
		lastIsKing = false;
		if(HumanAnimatorController) HumanAnimatorController.HideKing();
	}

	public override void Look(Vector2 direction)
	{
		base.Look(direction);
		AimActive = false;
	}
	
	public override void Aim(Vector2 direction, bool shoot)
	{
		base.Aim(direction, shoot);
		AimActive = true;
	}

	public override void DoFixedUpdate()
	{
		if(!isDead && !isEvacuated)
		{
			if(isKing!=lastIsKing)
			{
				lastIsKing = isKing;
				if(lastIsKing)
				{
					// The appearance animation plays only when the player is inside the camera
					// viewport, with both coordinates in 0..1; off-screen the head shows without
					// it.
					Vector3 pos = GameLogic.Instance.cameraController.mCamera.WorldToViewportPoint(CachedTransform.position);
					HumanAnimatorController.ShowKing(pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1);
				}
				else
					HumanAnimatorController.HideKing();
			}
		}
        else
        {
			// Dead or evacuated players drop aim and boost. King changes wait until they are
			// active again, because lastIsKing is not updated here.
			if (AimActive)
				AimActive = false;
			if(IsBoosted)
				boostCountdownTimer.Reset(0, Timer.ETimerState.Paused);
		}
		base.DoFixedUpdate();
	}
}
