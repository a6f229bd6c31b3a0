/*
 * Drives a player's animator parameters, ragdoll and invulnerability look. The locomotion and walk
 * calls set animator parameters named in PlayerAnimatorConstants and first turn the ragdoll off.
 * The death and corpse calls set the dead flag, restore normal shading and turn the ragdoll on,
 * and PlayDead also places a blood spot effect. SetInvulnerable swaps the material shaders on all
 * mesh renderers and starts or stops a coroutine that pulses their alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimatorConstants
{
	/// <summary>
	/// These strings must match the parameter names defined in the Animator controller.
	/// </summary>
	public static string SpeedFactorVariableKey = "speedFactor";

	public static string VelXVariableKey = "velX";
	public static string VelZVariableKey = "velZ";

	public static string DeadVariableKey = "dead";
	public static string CorpseVariableKey = "corpse";
	public static string RunVariableKey = "run";
	public static string WalkVariableKey = "walk";
	public static string IdleVariableKey = "idle";
}

public class PlayerAnimatorController : CachedMonoBehaviour
{
	public Animator animator;
	[SerializeField]
	protected PlayerController playerController;
	public RagdollController ragdoll;
	public string bloodSpotParticleSystemPrefabPath = string.Empty;

	private List<Renderer> renderers = new List<Renderer>();

	/// <summary>
	/// Filled lazily from child MeshRenderer and SkinnedMeshRenderer components when null or empty,
	/// so an empty cache is gathered again on every read.
	/// </summary>
	protected List<Renderer> Renderers
	{
		get
		{
			if (this.renderers == null || this.renderers.Count == 0)
			{
				this.renderers = new List<Renderer>(GetComponentsInChildren<MeshRenderer>());
				this.renderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());
			}

			return this.renderers;
		}
		set
		{
			this.renderers = value;
		}
	}

	private void Setup3dModelShader(Shader shader)
	{
		for (int i = 0; i < Renderers.Count; i++)
		{
			if (Renderers[i] && Renderers[i].materials != null)
			{
				Material[] materials = Renderers[i].materials;
				for (int j = 0; j < materials.Length; j++)
				{
					// Only textured materials change: each is replaced by a fresh copy using the
					// new shader, and the previous instance is destroyed.
					if (materials[j] && materials[j].mainTexture)
					{
						Material original = materials[j];
						materials[j] = new Material(original);
						Object.Destroy(original);
						materials[j].shader = shader;
					}
				}
				// The materials array is written back so the renderer uses the replaced entries.
				Renderers[i].materials = materials;
			}
		}
	}

	public void SetInvulnerable(bool invulnerable)
	{
		// Clearing forces renderers to be gathered again, picking up any added since the last
		// call.
		Renderers.Clear();

		if (invulnerable)
		{
			Setup3dModelShader(ShaderWraper.Get(EShaderType.DiffuseZwrite));
		}
		else
		{
			Setup3dModelShader(ShaderWraper.Get(EShaderType.ToonyRegular));
		}

		// Stopping by name before starting keeps at most one pulse coroutine running.
		StopCoroutine("InvulnerablePingPongAlpha");
		if (invulnerable)
		{
			StartCoroutine("InvulnerablePingPongAlpha");
		}
	}

	IEnumerator InvulnerablePingPongAlpha()
	{
		float alphaValue = 1.0f;
		// Alpha moves 10 units per second, so it goes from 1 to 0 in 0.1 s and a full pulse takes
		// about 0.2 s.
		float speedAlphaChanging = 10.0f;
		float currentAlphaValue = alphaValue;
		float stepSing = -1.0f;
		float bottomBorder = 0.00f;
		while (true)
		{
			Renderers.ForEach((renderer) =>
			{
				if (renderer && renderer.materials != null && renderer.materials.Length > 0)
				{
					for (int i = 0; i < renderer.materials.Length; i++)
					{
						if (renderer.materials[i])
						{
							// RGB is read from the renderer's first material, so every slot gets
							// that color with the current alpha.
							renderer.materials[i].color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, currentAlphaValue);
						}
					}
				}
			});

			currentAlphaValue += (stepSing * speedAlphaChanging) * Time.deltaTime;
			// Clamping lets alpha reach exactly 0 and 1, which the direction checks below rely on.
			currentAlphaValue = Mathf.Clamp01(currentAlphaValue);

			if (currentAlphaValue <= bottomBorder && stepSing < 0)
			{
				stepSing = 1.0f;
			}
			else if (currentAlphaValue == 1.0f && stepSing > 0)
			{
				stepSing = -1.0f;
			}

			yield return null;
		}
	}

	public virtual void PlayDead()
	{
		// Makes PlayDead run once until PlayLocomotion or PlayWalk clears the dead flag.
		if (this.animator.GetBool(PlayerAnimatorConstants.DeadVariableKey))
		{
			return;
		}

		this.animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, true);

		SetInvulnerable(false);

		Vector3 bloodSpotPosition = GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(this.transform.position);
		// The spot sits at the player's position in map-group space, held at a fixed height of
		// 0.04.
		bloodSpotPosition.y = 0.04f;

		var bloodSpotParticleSystem = GameLogic.Instance.fxManager.CreateParticleSystem(bloodSpotParticleSystemPrefabPath, GameLogic.Instance.worldController.mapObjectsGroupTransform, bloodSpotPosition, Vector3.zero, Vector3.one);

		EnableRagdoll();
		// Runs after EnableRagdoll, so the ragdoll is active when its pending impulse is checked.
		this.ragdoll.CheckPotentialImpulse();
	}

	public virtual void PlayCorpse()
	{
		// Unlike PlayDead, there is no repeat guard and no blood spot here.
		this.animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, true);

		SetInvulnerable(false);

		EnableRagdoll();
	}

	public virtual void PlayLocomotion(float velX, float velZ)
	{
		DisableRagdoll();

		this.animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, false);
		this.animator.SetFloat(PlayerAnimatorConstants.VelXVariableKey, velX);
		this.animator.SetFloat(PlayerAnimatorConstants.VelZVariableKey, velZ);
	}

	public void PlayWalk(float speedFactor)
	{
		DisableRagdoll();

		// Walking sets walk and clears the run, dead and idle flags, with speedFactor scaling the
		// animation.
		this.animator.SetFloat(PlayerAnimatorConstants.SpeedFactorVariableKey, speedFactor);
		this.animator.SetBool(PlayerAnimatorConstants.RunVariableKey, false);
		this.animator.SetBool(PlayerAnimatorConstants.DeadVariableKey, false);
		this.animator.SetBool(PlayerAnimatorConstants.WalkVariableKey, true);
		this.animator.SetBool(PlayerAnimatorConstants.IdleVariableKey, false);
	}

	public virtual void PlayIdle()
	{
		DisableRagdoll();
	}

	public virtual void PlayStay()
	{
		DisableRagdoll();
	}

	//*************************************/
	// Ragdoll methods.
	//*************************************/

	public void EnableRagdoll()
	{
		// EnableRagdoll and DisableRagdoll tolerate a missing ragdoll, but the impulse methods
		// below require one to be set.
		if (this.ragdoll != null)
		{
			this.ragdoll.EnableRagdoll();
		}
	}

	public void DisableRagdoll()
	{
		if (this.ragdoll != null)
		{
			this.ragdoll.DisableRagdoll();
		}
	}

	//*************************************/
	// Impulse methods.
	//*************************************/

	public void ApplyPotentialImpulseForRagdoll(Vector3 impulse, float timePeriod = 0.5f)
	{
		this.ragdoll.SetPotentialImpulse(impulse, timePeriod);
	}

	public void ApplyImpulseForRagdoll(Vector3 impulse)
	{
		this.ragdoll.ApplyImpulse(impulse);
	}

	public void ForceApplyImpulseForRagdoll(Vector3 impulse)
	{
		this.ragdoll.ForceApplyImpulse(impulse);
	}
}
