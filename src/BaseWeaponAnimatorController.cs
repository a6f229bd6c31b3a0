/*
 * Plays a weapon's visual and sound feedback. The idle particle system is created once in Awake
 * and replayed on each enable, when the model's textured materials are also switched to the toon
 * shader. PlayShoot spawns the muzzle effect and shot sound and fires the animator's shoot
 * trigger. Unless battery economy is on, it also ejects a sleeve that inherits part of the
 * shooter's motion and is returned to the fx manager after its lifetime. Reload only plays a
 * sound; the destroy and king methods are empty virtual hooks here.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SyvaNix.Common;

/// <summary>
/// Name of the animator trigger fired on each shot; it must match the parameter name in the
/// weapon's Animator.
/// </summary>
public class WeaponAnimatorConstants
{
    /// <summary>
    /// Ключ параметра анимации стрельбы.
    /// </summary>
    public static string ShootVariableKey	 = "shoot";
}

public class BaseWeaponAnimatorController : MonoBehaviour
{
	private Transform cachedTransform 				 = null;
    [SerializeField]
    protected Animator animator                          = null;
    [SerializeField]
    protected Transform shootParticleSystemAnchor        = null;
    [SerializeField]
    protected string shootParticleSystemPrefabPath       = string.Empty;
    [SerializeField]
    protected AudioClip shootAudioClip                   = null;
    [SerializeField]
    protected AudioClip reloadAudioClip                  = null;
    [SerializeField]
    protected AudioSource idleAudioSource                = null;
	[SerializeField]
	protected BaseWeaponController weaponController		 = null;
	[SerializeField]
	protected string idleParticleSystemPrefabPath 		 = null;
	[SerializeField]
	protected Transform idleParticleSystemAnchor 		 = null;
	protected ParticleSystem idleParticleSystem			 = null;
	[SerializeField]
	protected string sleevePrefabPath					 = null;
	[SerializeField]
	protected Transform sleevesAnchorTransform			 = null;
    [SerializeField]
    protected float shootSFXVolume = 1f;
    [SerializeField]
    protected float reloadSFXVolume = 1f;


	/// <summary>
	/// List of all renderers.
	/// </summary>
	private List<Renderer> renderers = new List<Renderer>();



	/// <summary>
	/// Cached transform's property.
	/// </summary>
	public Transform CachedTransform
	{
		get
		{
			if (null == cachedTransform)
			{
				cachedTransform = base.transform;
			}

			return cachedTransform;
		}
	}



	/// <summary>
	/// Property of finding all renderers on weapon model.
	/// </summary>
	protected List<Renderer> Renderers
	{
		get
		{
			// The list is rebuilt while it is empty, so a model without renderers is searched
			// again on every access; once filled, it is not refreshed.
			if ((null == renderers) || (0 == renderers.Count))
			{
				renderers = new List<Renderer>(GetComponentsInChildren<MeshRenderer>());
				renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());
			}

			return renderers;
		}
	}



	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		// Created once per component rather than per enable, so enabling again only replays it
		// through PlayIdle.
		idleParticleSystem = GameLogic.Instance.fxManager.CreateParticleSystem(idleParticleSystemPrefabPath, idleParticleSystemAnchor, Vector3.zero, Vector3.zero, Vector3.one);
	}



    /// <summary>
    /// OnEnable.
    /// </summary>
    void OnEnable()
    {
        PlayIdle();
		Setup3dModelShader(ShaderWraper.Get(EShaderType.ToonyRegular));
    }



    /// <summary>
    /// Устанавливает громкость для Idle AudioSource.
    /// </summary>
    public void SetIdleAudioSourceVolume(float volume = 1f)
    {
        if (null != idleAudioSource)
        {
            idleAudioSource.volume = volume;
        }
    }


    /// <summary>
    /// Анимация выстрела.
    /// </summary>
    public virtual void PlayShoot()
    {
		// create sfx and fxs
		ParticleSystem ps = null;
		if (null != shootParticleSystemAnchor && !string.IsNullOrEmpty(shootParticleSystemPrefabPath))
		{
			// The muzzle effect gets no parent and takes the anchor's world position and rotation
			// at the moment of the shot.
			ps = GameLogic.Instance.fxManager.CreateParticleSystem(shootParticleSystemPrefabPath, null, shootParticleSystemAnchor.position, shootParticleSystemAnchor.rotation.eulerAngles, shootParticleSystemAnchor.localScale);
		}

		if ((null != shootAudioClip) && (!AudioManager.IsMuteSFX))
		{
            // Final volume is the weapon's own level times the global SFX level, e.g. 0.5 * 0.8 =
            // 0.4. The sound follows the new particle system when one was made, and the anchor
            // otherwise.
            float volume = shootSFXVolume * AudioManager.SfxVolume;
			AudioManager.PlaySfxClip(shootAudioClip, volume, ps ? ps.transform : shootParticleSystemAnchor, 0f, false);
		}

        // ставим анимацию
        if (null != animator)
        {
            animator.SetTrigger(WeaponAnimatorConstants.ShootVariableKey);
        }

        Transform parentTransform = GameLogic.Instance.worldController.mapObjectsGroupTransform;

		// Создаем гильзу
		if (false == SettingsData.Instance.BatteryEconomyOn && string.IsNullOrEmpty(sleevePrefabPath) == false && null != sleevesAnchorTransform)
		{
			// The sleeve is created under the map objects group, with the anchor's position,
			// rotation and scale converted into that group's space.
			BaseSleeveController sleeveController = GameLogic.Instance.fxManager.Create<BaseSleeveController>(sleevePrefabPath, parentTransform, parentTransform.InverseTransformPoint(sleevesAnchorTransform.position), parentTransform.InverseTransformVector(sleevesAnchorTransform.eulerAngles), parentTransform.InverseTransformVector(Vector3.one));
			if (null != sleeveController && null != weaponController)
			{
				// The master player's 2D velocity becomes (x, 0, y) and is turned into world space
				// through the player's parent transform. Without a master player, the sleeve
				// inherits no velocity.
				Vector3 parentVelocity = null != weaponController.MasterPlayerController ? new Vector3(weaponController.MasterPlayerController.Velocity.x, 0.0f, weaponController.MasterPlayerController.Velocity.y) : Vector3.zero;
				if (null != weaponController.MasterPlayerController)
					parentVelocity = weaponController.MasterPlayerController.CachedTransform.parent.TransformVector(parentVelocity);
				sleeveController.Setup(sleevesAnchorTransform.forward, parentVelocity);

				// Removal is scheduled after SleeveLifeTime seconds, on a coroutine tied to the
				// sleeve's own game object.
				CoroutineExecuter.Perform(() =>
					{
						GameLogic.Instance.fxManager.Remove(sleeveController, sleevePrefabPath);
					}, 
					sleeveController.gameObject,
					sleeveController.SleeveLifeTime);
			}
		}
    }



	/// <summary>
	/// Set 3d model shader.
	/// </summary>
	/// <param name="shader">3d model shader.</param>
	private void Setup3dModelShader(Shader shader)
	{
		// Every textured material on every collected renderer is cloned, the previous instance is
		// destroyed, and the clone gets the new shader; materials without a main texture keep
		// their shader.
		for (int i=0; i<Renderers.Count; ++i)
		{
			if (true == Renderers[i])
			{
				if (null != Renderers[i].materials)
				{
					Material[] materials = Renderers[i].materials;
					for (int j=0; j<materials.Length; ++j)
					{
						if ((true == materials[j]) && (null != materials[j].mainTexture))
						{
							// Renderer.materials returns a copy of the array, so the copies are
							// set back on the renderer below.
							Material original = materials[j];
							materials[j] = new Material(original);
							Destroy(original);
							materials[j].shader = shader;
						}
					}
					Renderers[i].materials = materials;
				}
			}
		}
	}



	/// <summary>
	/// Reload.
	/// </summary>
    public virtual void PlayReload()
    {
        if (null != reloadAudioClip && false == AudioManager.IsMuteSFX)
        {
            // проигрываем звук
            float volume = reloadSFXVolume * AudioManager.SfxVolume;
            // The reload sound is placed at the shoot anchor.
            AudioManager.PlaySfxClip(reloadAudioClip, volume, shootParticleSystemAnchor, 0f, false);
        }
    }



    /// <summary>
    /// Idle.
    /// </summary>
    public void PlayIdle()
    {
		if (null != idleParticleSystem)
        {
			idleParticleSystem.Play();
        }
    }



	/// <summary>
	/// Stop Idle
	/// </summary>
	public virtual void StopIdle()
	{
		// Stopping leaves the system in place, so PlayIdle can restart it.
		if (null != idleParticleSystem)
		{
			idleParticleSystem.Stop();
		}
	}



    /// <summary>
    /// Подготовка к уничтожению.
    /// </summary>
    public virtual void PrepareToDestroy()
    {
        
    }



	/// <summary>
	/// Show King.
	/// </summary>
	/// <param name="animated">If set to <c>true</c> animated.</param>
	public virtual void ShowKing(bool animated)
	{
		
	}



	/// <summary>
	/// Hide King.
	/// </summary>
	public virtual void HideKing()
	{
		
	}
}
