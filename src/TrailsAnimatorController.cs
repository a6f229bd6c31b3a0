/*
 * Places a trail particle system on every anchor when enabled and releases them back to the FX
 * manager when asked. Each frame the systems' start rotation follows their current yaw, so new
 * particles line up with the heading. SetupTrailsFXs always releases existing systems first, so
 * re-enabling never doubles the trails.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailsAnimatorController : CachedMonoBehaviour
{
	[SerializeField]
	protected string trailFXName;

	private List<ParticleSystem> trailsParticleSystems;

	[SerializeField]
	protected List<Transform> trailsFXsAnchors;

	void OnEnable()
	{
		SetupTrailsFXs();
	}

	public void SetupTrailsFXs()
	{
		// Releasing first also nulls the list, which lets the creation check below pass again.
		PrepareToDestroy();

		if (trailsParticleSystems == null && trailsFXsAnchors != null && trailsFXsAnchors.Count > 0 && !string.IsNullOrEmpty(trailFXName))
		{
			trailsParticleSystems = new List<ParticleSystem>();
			for (int i = 0; i < trailsFXsAnchors.Count; i++)
			{
				ParticleSystem ps = GameLogic.Instance.fxManager.CreateParticleSystem(this.trailFXName, trailsFXsAnchors[i], Vector3.zero, Vector3.zero, Vector3.one);

				trailsParticleSystems.Add(ps);
			}
		}
	}

	void Update ()
	{
		RotationTrailsParticleSystems();
	}

	private void RotationTrailsParticleSystems()
	{
		if (trailsParticleSystems != null)
		{
			for (int i = 0; i < trailsParticleSystems.Count; i++)
			{
				ParticleSystem ps = trailsParticleSystems[i];
				if (ps)
				{
					// Yaw is converted to radians, e.g. 90° gives about 1.571; x and z rotation
					// are kept.
					ps.startRotation3D = new Vector3(ps.startRotation3D.x, ps.transform.eulerAngles.y * Mathf.Deg2Rad, ps.startRotation3D.z);
				}
			}
		}
	}

	public void PrepareToDestroy()
	{
		if (trailsParticleSystems != null)
		{
			for (int i = 0; i < trailsParticleSystems.Count; i++)
			{
				ParticleSystem ps = trailsParticleSystems[i];
				if (ps)
				{
					// Reparenting moves the system out from under this object, so destroying the
					// weapon doesn't destroy it; the FX manager then gets it with its start
					// lifetime as the delay.
					ps.transform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
					GameLogic.Instance.fxManager.Remove(ps, trailFXName, ps.startLifetime);
				}
			}

			trailsParticleSystems.Clear();
			trailsParticleSystems = null;
		}
	}
}
