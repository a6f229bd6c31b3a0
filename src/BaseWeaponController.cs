/*
 * Base behaviour for a player's weapon: inspector flags describing the weapon kind, ammunition and
 * cooldown state, and forwarding of shoot, reload and crown visuals to an attached animator. A
 * shot cycle runs as Shoot, which blocks firing, then Cooldown, which unblocks it, refills the
 * magazine and starts a timer. Update then advances that timer until CanShoot becomes true again.
 * Magazine size and cooldown values are read on every access from the world's static data for this
 * weapon type. Subclasses extend the per-frame work by overriding DoUpdate and SetDirections.
 */
using UnityEngine;

public class BaseWeaponController : GameObjectController
{
	#region Fields

	[Tooltip("Относится ли оружие к неносимому (заменяет полностью модель игрока)")]
	[SerializeField]
	private bool isHandWeapon;

	[Tooltip("Относится ли оружие к огнестрельному")]
	[SerializeField]
	private bool isShootWeapon;

	[Tooltip("Отображать ли прицеливание для оружия")]
	[SerializeField]
	private bool isAimingWeapon;

	/// <summary>
	/// Set from outside through MasterPlayerController; this class only stores it.
	/// </summary>
	protected PlayerController masterPlayerController;
	public EWeaponType weaponType;

	[SerializeField]
	protected float shootHeight;

	[SerializeField]
	protected TrailsAnimatorController trailsAnimatorController;

	/// <summary>
	/// Null until the first Cooldown call, which CooldownProgress treats as fully cooled down.
	/// </summary>
	public Timer cooldownTimer;
	[HideInInspector]
	public int shootCount;
	[HideInInspector]
	public int magazineSize;

	#endregion

	public BaseWeaponAnimatorController weaponAnimator;

	/// <summary>
	/// Set by Shoot and cleared only by Cooldown, so a weapon that has shot cannot shoot again
	/// until a cooldown has been started.
	/// </summary>
	protected bool isBlocked;

	[SerializeField]
	protected bool showShootCooldown = true;

	#region Сподершка источника звука выстрела

	private AudioSource audioSource;

	#endregion

	#region Getters/Setters

	public bool IsHandWeapon
	{
		get
		{
			return isHandWeapon;
		}
	}

	public bool IsVehicle
	{
		get
		{
			// Only these two weapon types count as vehicles.
			return this.weaponType == EWeaponType.Catapult || this.weaponType == EWeaponType.TankRobot;
		}
	}

	public bool IsShootWeapon
	{
		get
		{
			return isShootWeapon;
		}
	}

	public bool IsAimingWeapon
	{
		get
		{
			return isAimingWeapon;
		}
	}

	public bool ShowShootCooldown
	{
		 get
		 {
			return showShootCooldown;
		  }
	}

	protected AudioSource AudioSource
	{
		get
		{
			// Looks the component up lazily and caches it, so GetComponent runs only while no
			// AudioSource has been found.
			audioSource = this.audioSource == null ? this.GetComponent<AudioSource>() : this.audioSource;
			return audioSource;
		}
	}

	public PlayerController MasterPlayerController
	{
		get
		{
			return this.masterPlayerController;
		}
		set 
		{
			this.masterPlayerController = value;
		}
	}

	public int MagazineSize
	{
		get
		{
			// Each call repeats the static-data lookup; a missing description gives 0.
			WeaponSFSMapObjectStaticData weaponDescription = GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.WEAPON, (int) weaponType);

			return weaponDescription != null ? weaponDescription.magazineSize : 0;
		}
	}

	public int ShootCooldown
	{
		get
		{
			WeaponSFSMapObjectStaticData weaponDescription = GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.WEAPON, (int) weaponType);

			return weaponDescription != null ? weaponDescription.shootCooldown : 0;
		}
	}

	public int ReloadCooldown
	{
		get
		{
			WeaponSFSMapObjectStaticData weaponDescription = GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.WEAPON, (int) weaponType);

			return weaponDescription != null ? weaponDescription.reloadCooldown : 0;
		}
	}

	public float ShootHeight
	{
		get
		{
			return shootHeight;
		}
	}

	#endregion

	#region MonoBehaviour

	protected override void DoOnEnable()
	{
		base.DoOnEnable();
		// Applies the global SFX mute each time the weapon is enabled, so a weapon taken from a
		// pool follows the current setting.
		if (AudioSource)
		{
			AudioSource.mute = AudioManager.IsMuteSFX;
		}
	}

	#endregion

	public static string GetPrefabPath(EWeaponType weaponType)
	{
		// The prefab path is the weapons folder followed by the enum name, e.g. a folder plus
		// "Catapult".
		return ResourcesStrings.WeaponsPrefabsFolderPath + weaponType.ToString();
	}

	void Update ()
	{
		// Delegates to the virtual DoUpdate so subclasses such as the tank add their own per-frame
		// work.
		this.DoUpdate();
	}
	
	public virtual void DoUpdate()
	{
		// The timer is advanced only while it is still running.
		if (cooldownTimer != null && !cooldownTimer.IsTimeEnd())
		{
			cooldownTimer.UpdateTime();
		}
	}

	/// <summary>
	/// A magazine of 1 or less means effectively unlimited shots (int.MaxValue). Otherwise a
	/// shootCount of 0 means a full magazine: (0, 5) gives 5, (3, 5) gives 3, (7, 1) gives
	/// int.MaxValue.
	/// </summary>
	public void SetupShootCount(int shootCount, int magazineSize)
	{
		this.magazineSize = magazineSize;
		if (this.magazineSize > 1) 
		{
			if (shootCount != 0)
			{
				this.shootCount = shootCount;
			}
			else
			{
				this.shootCount = this.magazineSize;
			}
		}
		else
		{
			this.shootCount = int.MaxValue;
		}
	}

	public void Shoot()
	{
		isBlocked = true;

		if(weaponAnimator != null && this.IsShootWeapon)
		{
			weaponAnimator.PlayShoot();
		}
	}

	/// <summary>
	/// Converts milliseconds to seconds for the timer, e.g. 1500 becomes 1.5. The reload animation
	/// plays only for a positive cooldown, though the magazine is refilled either way.
	/// </summary>
	public void Cooldown(int cooldownMilliseconds)
	{
		isBlocked = false;
		this.shootCount = this.magazineSize;

		cooldownTimer = new Timer(cooldownMilliseconds  / 1000.0f, Timer.ETimerState.Runned, null);

		if(weaponAnimator != null && cooldownMilliseconds > 0)
		{
			weaponAnimator.PlayReload();
		}
	}

	public bool CanShoot
	{
		get
		{
			// Needs a firing weapon, no pending block from Shoot, and a finished cooldown timer.
			return this.IsShootWeapon && !isBlocked && CooldownProgress >= 1.0f;
		}
	}

	public float CooldownProgress
	{
		get
		{
			return cooldownTimer != null ? cooldownTimer.GetNormalizeTime() : 1;
		}
	}

	public virtual void SetDirections(Vector2 moveDirection, Vector2 forwardDirection)
	{

	}

	/// <summary>
	/// Trails are released only when a weapon animator is assigned.
	/// </summary>
	public virtual void PrepareToDestroy()
	{
		if (weaponAnimator)
		{
			weaponAnimator.PrepareToDestroy();
			if (trailsAnimatorController)
			{
				trailsAnimatorController.PrepareToDestroy();
			}
		}
	}

	/// <summary>
	/// Навесить корону на оружие
	/// </summary>
	/// <param name="isAnimated">Отыграть анимацию или нет</param>
	public virtual void ShowKing(bool isAnimated)
	{
		if (weaponAnimator)
		{
			weaponAnimator.ShowKing(isAnimated);
		}
	}

	/// <summary>
	/// Снять корону
	/// </summary>
	public virtual void HideKing()
	{
		if (weaponAnimator)
		{
			weaponAnimator.HideKing();
		}
	}
}
