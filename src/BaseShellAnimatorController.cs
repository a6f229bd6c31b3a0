/*
 * Manages a shell's visual effects: an idle particle system and a trail are created under their
 * anchors each time the component is enabled, and handed back to the fx manager, reparented to the
 * map objects group, when it is disabled. Impact sparks are chosen by collision layer from the
 * list of layer-mask settings, and the union of those masks also serves callers as a raycast mask.
 * A separate destroy-sparks effect marks where the shell ends. Both spark methods return early
 * while battery economy is on.
 */
using System;
using System.Collections.Generic;
using Extensions;
using UnityEngine;

/// <summary>
/// One impact effect: the prefab path spawned when the hit collider's layer is in layerMask.
/// </summary>
[Serializable]
public class CollisionParticleSystemSetting
{
    public LayerMask layerMask;
    public string particleSystemPrefabPath;
}


/// <summary>
/// Выносит логику анимации снаряда в отдельный класс.
/// </summary>
public class BaseShellAnimatorController : CachedMonoBehaviour
{
    // Idle
    public string idleParticleSystemPrefabPath;
    public Transform idleParticleSystemAnchor;
    private ParticleSystem idleParticleSystem;

    // Trail
    public string trailRendererPrefabPath;
    public Transform trailRendererAnchor;
    private TrailRenderer trailRenderer;

    public List<CollisionParticleSystemSetting> collisionParticleSystemsPrefabs = new List<CollisionParticleSystemSetting>();

    [SerializeField]
    protected string destroySparksParticleSystemPrefabPath;

    /// <summary>
    /// Union of every setting's mask. With an empty list the result is 0, which matches no layer,
    /// so a raycast using it finds nothing.
    /// </summary>
    public LayerMask CollisionsLayerMask
    {
        get
        {
            LayerMask result = (LayerMask)0;

            foreach (CollisionParticleSystemSetting setting in collisionParticleSystemsPrefabs)
            {
                result |= setting.layerMask;
            }

            return result;
        }
    }

    private void OnEnable()
    {
        idleParticleSystem = GameLogic.Instance.fxManager.CreateParticleSystem(idleParticleSystemPrefabPath, idleParticleSystemAnchor, Vector3.zero, Vector3.zero, Vector3.one);
        trailRenderer = GameLogic.Instance.fxManager.Create<TrailRenderer>(trailRendererPrefabPath, trailRendererAnchor, Vector3.zero, Vector3.zero, Vector3.one);
    }

    private void OnDisable()
    {
        // Each effect is moved to the map objects group so it stops following the shell, then
        // returned to the fx manager with the particle start lifetime (or, below, the trail time)
        // as the third argument. The field is cleared so a second disable skips it.
        if (null != idleParticleSystem)
        {
            idleParticleSystem.transform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
            GameLogic.Instance.fxManager.Remove(idleParticleSystem, idleParticleSystemPrefabPath, idleParticleSystem.startLifetime);
            idleParticleSystem = null;
        }

        if (null != trailRenderer)
        {
            trailRenderer.transform.parent = GameLogic.Instance.worldController.mapObjectsGroupTransform;
            GameLogic.Instance.fxManager.Remove(trailRenderer, trailRendererPrefabPath, trailRenderer.time);
            trailRenderer = null;
        }
    }

    public void ThrowSparksFX(int collisionLayer, Vector3 worldPosition, Vector3 normal)
    {
        if (SettingsData.Instance.BatteryEconomyOn)
        {
            return;
        }

        // Every setting whose mask contains the layer spawns its effect, so overlapping masks give
        // several effects for one hit. The hit point and the look rotation of the normal are
        // converted into the map group's space before spawning.
        foreach (CollisionParticleSystemSetting setting in collisionParticleSystemsPrefabs)
        {
            if (setting.layerMask.HasLayer(collisionLayer))
            {
                GameLogic.Instance.fxManager.CreateParticleSystem(setting.particleSystemPrefabPath, 
                    GameLogic.Instance.worldController.mapObjectsGroupTransform, 
                    GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(worldPosition), 
                    GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformVector(Quaternion.LookRotation(normal).eulerAngles),
                    Vector3.one);
            }
        }
    }

    public void ThrowDestroySparksFX()
    {
        // An empty path means the shell has no destroy effect. Otherwise the effect is spawned at
        // the shell's current position with zero rotation.
        if (string.IsNullOrEmpty(destroySparksParticleSystemPrefabPath) || SettingsData.Instance.BatteryEconomyOn)
        {
            return;
        }

        GameLogic.Instance.fxManager.CreateParticleSystem(destroySparksParticleSystemPrefabPath, 
            GameLogic.Instance.worldController.mapObjectsGroupTransform,
            GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformPoint(this.CachedTransform.position),
            GameLogic.Instance.worldController.mapObjectsGroupTransform.InverseTransformVector(Vector3.zero),
            Vector3.one);
    }
}
