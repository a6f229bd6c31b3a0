/*
 * Spawns particle systems, trail renderers and sleeve objects from one pool keyed by prefab path,
 * and returns them to it later. Setup must run first: it creates the pool and prefills it from the
 * three inspector lists, and until then every Create call returns null. The CreateParticleSystem
 * overloads build on Create, then restart playback and schedule a non-looping effect to go back to
 * the pool once it has finished.
 */
using UnityEngine;
using System.Collections.Generic;
using SyvaNix.Common;

public class FXManager : MonoBehaviour
{
	/// <summary>
	/// One pool serves all three component kinds; entries are told apart only by the prefab path
	/// used to pop and push them.
	/// </summary>
	AddressableGameObjectsPool<Component> pool;

	public List<AddressablePoolAutofillRecord> particleSystemsPoolInitList = new List<AddressablePoolAutofillRecord>();

	public List<AddressablePoolAutofillRecord> trailRendererPoolInitList = new List<AddressablePoolAutofillRecord>();

    public List<AddressablePoolAutofillRecord> sleevesPoolInitList = new List<AddressablePoolAutofillRecord>();

    public void Setup()
	{
		pool = new AddressableGameObjectsPool<Component>();

		pool.Fill<ParticleSystem>(particleSystemsPoolInitList);

		pool.Fill<TrailRenderer>(trailRendererPoolInitList);

        pool.Fill<BaseSleeveController>( sleevesPoolInitList );
    }

    public ParticleSystem CreateParticleSystem(string prefabPath, Transform parent, Vector3 localPosition, Vector3 localEulerAngles, Vector3 localScale)
    {
        ParticleSystem particleSystem = CreateParticleSystem(prefabPath, parent, localPosition);
        if (particleSystem != null)
        {
            var particleSystemTransform = particleSystem.transform;
            particleSystemTransform.localEulerAngles = localEulerAngles;
            particleSystemTransform.localScale = localScale;
        }

        return particleSystem;
    }

    /// <summary>
    /// Restarts the effect from time zero before playing, because a pooled system may carry over
    /// the time from its last use.
    /// </summary>
    public ParticleSystem CreateParticleSystem(string prefabPath, Transform parent, Vector3 localPosition)
    {
        ParticleSystem particleSystem = Create<ParticleSystem>(prefabPath, parent, localPosition);
		if (particleSystem != null)
        {
			particleSystem.time = 0f;

			particleSystem.Play();
            if (!particleSystem.loop)
            {
                // Delay until the last particle has died, for example 0.2 s start delay + 1 s
                // duration + 0.5 s lifetime = 1.7 s before the object is pushed back.
                float delay = particleSystem.startDelay + particleSystem.duration + particleSystem.startLifetime;
                Remove(particleSystem, prefabPath, delay);
            }
        }

        return particleSystem;
    }

    public T Create<T>(string prefabPath, Transform parent, Vector3 localPosition, Vector3 localEulerAngles, Vector3 localScale) where T : Component
    {
        T tObject = Create<T>(prefabPath, parent, localPosition);
        if (tObject != null)
        {
            var transform = tObject.transform;
            transform.localEulerAngles = localEulerAngles;
            transform.localScale = localScale;
        }

        return tObject;
    }

    /// <summary>
    /// Returns null for an empty path, before Setup, when the pool yields nothing, or when the
    /// popped component is not a T; the last two cases are logged.
    /// </summary>
    public T Create<T>(string prefabPath, Transform parent, Vector3 localPosition) where T : Component
    {
        T tObject = null;

        if (!string.IsNullOrEmpty(prefabPath) && pool != null)
        {
            Component component = pool.Pop<T>(prefabPath, prefabPath);

            if (component != null)
            {
                tObject = component as T;

                if (tObject != null)
                {
                    var transform = tObject.transform;

                    // The object is parented first so that localPosition is measured in the
                    // parent's space.
                    transform.parent = parent;
                    transform.localPosition = localPosition;
                }
                else
	                LogWraper.LogError(string.Format("ERROR: FXManager: Create: tObject {0} is not {1}",component.GetType(), typeof(T)));
            }
            else
                LogWraper.LogError(string.Format("ERROR: FXManager: Create: can not load object from path: {0}", prefabPath));
        }

        return tObject;
    }

	/// <summary>
	/// The prefabPath must be the one the object was created with, because it is the pool key the
	/// object is filed under.
	/// </summary>
	public void Remove(Component component, string prefabPath)
	{
		pool.Push(prefabPath, component, true);
	}

    public void Remove(Component component, string prefabPath, float delay)
    {
        // The push runs delay seconds later through CoroutineExecuter, which receives the
        // component's own GameObject.
        CoroutineExecuter.Perform(() => {

            pool.Push(prefabPath, component, true);

        }, component.gameObject, delay);
    }
}
