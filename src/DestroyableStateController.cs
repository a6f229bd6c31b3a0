/*
 * Turns one state group of a destroyable obstacle on or off and manages the particle effects it
 * spawns. Show activates the object and, unless battery economy is on, creates an effect for each
 * non-empty entry in fxPathes under fxParentTransform, remembering each effect's path. When asked
 * to simulate, it then fast-forwards those effects. Hide deactivates the object and hands the
 * remembered child effects back to the fx manager with their paths.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DestroyableStateController : CachedMonoBehaviour
{
	[SerializeField]
	protected Transform fxParentTransform;
	[SerializeField]
	protected bool noParticlesForOldGroup;
	[SerializeField]
	protected List<string> fxPathes = new List<string>();

	/// <summary>
	/// Maps each spawned effect to the path it was created from, which the fx manager's Remove call
	/// needs.
	/// </summary>
	private Dictionary<ParticleSystem, string> fxParticleSystemPathes = new Dictionary<ParticleSystem, string>();

	public void Show(bool isSimulate)
	{
		// Only an inactive group does anything, so calling Show twice does not spawn effects
		// twice.
		if (!NGUITools.GetActive(this.CachedGameObject))
		{
			NGUITools.SetActive(this.CachedGameObject, true);

			// Effects are skipped only when simulating and noParticlesForOldGroup is set together.
			if (!isSimulate || !noParticlesForOldGroup)
			{
				if (!SettingsData.Instance.BatteryEconomyOn)
				{
					if (fxPathes != null && fxPathes.Count > 0 && fxParentTransform)
					{
						for (int i = 0; i < fxPathes.Count; i++)
						{
							if (!string.IsNullOrEmpty(fxPathes[i]))
							{
								ParticleSystem fressDecorParticle = GameLogic.Instance.fxManager.CreateParticleSystem(fxPathes[i], this.fxParentTransform, Vector3.zero, Vector3.zero, Vector3.one);

								this.fxParticleSystemPathes[fressDecorParticle] = this.fxPathes[i];
							}
						}
					}
				}
			}

			if (isSimulate)
			{
				// Each effect is advanced by a random 1.5 to 2.5 seconds.
				Simulate(1.5f, 2.5f);
			}
		}
	}

	public void Hide()
	{
		if (NGUITools.GetActive(this.CachedGameObject))
		{
			NGUITools.SetActive(this.CachedGameObject, false);

			if (fxParentTransform && fxParentTransform.childCount > 0)
			{
				// Walks children from last to first, so indices stay valid if Remove detaches a
				// child.
				for (int i = this.fxParentTransform.childCount - 1; i >= 0; i--)
				{
					var childTransform = this.fxParentTransform.GetChild(i);
					var childParticleSystem = childTransform.gameObject.GetComponent<ParticleSystem>();
					// Only children that have a recorded path are handed back; other children
					// under the parent are left alone.
					if (childParticleSystem && this.fxParticleSystemPathes.ContainsKey(childParticleSystem) && !string.IsNullOrEmpty(this.fxParticleSystemPathes[childParticleSystem]))
					{
						GameLogic.Instance.fxManager.Remove(childParticleSystem, this.fxParticleSystemPathes[childParticleSystem]);
					}
				}
			}
		}
	}

	private void Simulate(float tMin, float tMax)
	{
		List<ParticleSystem> particleSystems = this.fxParticleSystemPathes.Keys.ToList();

		for (int i = 0; i < particleSystems.Count; i++)
		{
			particleSystems[i].Simulate(Random.Range(tMin, tMax));
			particleSystems[i].Play();
			// Nested particle systems are advanced and played as well, each with its own random
			// time.
			ParticleSystem[] childParticleSystems = particleSystems[i].gameObject.GetComponentsInChildren<ParticleSystem>();
			for (int j = 0; j < childParticleSystems.Length; j++)
			{
				childParticleSystems[j].Simulate(Random.Range(tMin, tMax));
				childParticleSystems[j].Play();
			}
		}
	}
}
