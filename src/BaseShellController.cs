/*
 * Drives a networked shell. SetupWithSFSObject decodes spawn position, heading and range from a
 * server object, turns the animator back on and restarts the flight; the base mover then advances
 * the shell, while UpdatePosition sums the distance travelled and removes the shell once its range
 * is used up. Collisions, from physics contacts or from a final raycast before removal, go through
 * ProcessCollision. It handles each collider once per flight, knocks enemy players back and lets
 * the shell fly on, but stops it on obstacles that accept shells. The owner's user id decides who
 * counts as an enemy.
 */
using Extensions;
using Sfs2X.Entities.Data;
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseShellController : MovingObjectController
{
    public BaseShellAnimatorController shellAnimator;
    [SerializeField]
    protected float ragdollImpulsePower = 1f;
    
    /// <summary>
    /// Mask for the angle field; 1024 steps make one full turn, so each step is about 0.35 degrees.
    /// </summary>
    private static BitMaskPacker angleBitMask = new BitMaskPacker(0x3FF);

    /// <summary>
    /// Owner of the shell. Neither this user nor their teammates are hit; -1 until setup.
    /// </summary>
    public int masterUserId = -1;

    private Vector3 lastPosition = Vector3.zero;
    private float currentReachedLocomotionDistance;
    private float maxLocomotionDistance;

    /// <summary>
    /// Colliders already handled this flight, so a repeated contact, or the final raycast finding a
    /// collider already hit, is not processed twice. Cleared on setup.
    /// </summary>
    private List<Collider> contactedColliders = new List<Collider>();

    protected override void UpdatePosition()
    {
        base.UpdatePosition();
        // A range of 0 or less turns distance tracking off. Distance is summed from local-position
        // steps, so a curved path counts its full length. When the sum reaches the range, the
        // destroy sparks play, the collider is turned off so no later contact counts, and the
        // shell is removed from the world.
        if (maxLocomotionDistance > 0f)
        {
            var deltaPosition = CachedTransform.localPosition - lastPosition;
            lastPosition = CachedTransform.localPosition;
            currentReachedLocomotionDistance += deltaPosition.magnitude;

            if (currentReachedLocomotionDistance >= maxLocomotionDistance)
            {
                shellAnimator.ThrowDestroySparksFX();
                CachedCollider.enabled = false;
                GameLogic.Instance.worldController.RemoveDynamicGameWorldObject(dynamicMapDataId);
            }
        }
    }

    public override void PrepareForRemoveFromWorld(EventDelegate onFinished)
    {
        if (CachedCollider.enabled)
        {
            // Before removal, a 6-unit ray is cast from the collider centre along the flat heading
            // (Velocity's y is used as world z) against the animator's collision layers, so a
            // target just ahead still gets its hit. It is skipped when the collider is already
            // off, as after an obstacle hit or the end of the range.
            RaycastHit raycastHit;
            var ray = new Ray(CachedTransform.TransformPoint(CachedCollider.center), new Vector3(Velocity.x, 0f, Velocity.y).normalized);
            if (Physics.Raycast(ray, out raycastHit, 6f, shellAnimator.CollisionsLayerMask.value))
            {
                ProcessCollision(raycastHit.collider, raycastHit.point, raycastHit.normal);
            }
        }
        // The animator is turned off while the shell is still active: its OnDisable moves the
        // effects out, which the engine refuses while the shell itself is being deactivated.
        shellAnimator.enabled = false;
        base.PrepareForRemoveFromWorld(onFinished);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Only the first contact point is used.
        ContactPoint contactPoint = collision.contacts[0];
        ProcessCollision(contactPoint.otherCollider, contactPoint.point, contactPoint.normal);
    }

    private void ProcessCollision(Collider contactedCollider, Vector3 contactPoint, Vector3 contactNormal)
    {
        if (!contactedColliders.Contains(contactedCollider))
        {
            contactedColliders.Add(contactedCollider);

            GameWorldObjectController gameWorldObject = GameLogic.Instance.worldController.GetCollidersGameWorldObject(contactedCollider);
            if (gameWorldObject)
            {
                var targetPlayer = gameWorldObject as PlayerController;
                var targetObstacle = gameWorldObject as BaseObstacleController;

                // A player hit needs a player who is neither the owner nor the owner's teammate.
                // IsTeammate is false when either team is unknown, so such players count as
                // enemies. An obstacle counts only if its export data is marked
                // IsCollideWithShells. Because && binds tighter than ||, either branch alone is
                // enough.
                bool isPlayer = targetPlayer != null;
                bool isMasterPlayer = isPlayer && (targetPlayer.userId == masterUserId);
                bool isMasterTeamPlayer = isPlayer && (GameLogic.Instance.UsersManager.IsTeammate(targetPlayer.userId, masterUserId));

                bool isObstacle = targetObstacle != null;
                bool isAcceptedObstacle = isObstacle && targetObstacle.baseObstacleExportData != null && targetObstacle.baseObstacleExportData.IsCollideWithShells;

                if (isPlayer && !isMasterPlayer && !isMasterTeamPlayer || isAcceptedObstacle)
                {
                    if (shellAnimator != null)
                    {
                        shellAnimator.ThrowSparksFX(contactedCollider.gameObject.layer, contactPoint, contactNormal);
                    }

                    // A player is pushed along the shell's forward axis and the shell flies on;
                    // any other accepted target stops it.
                    if (isPlayer)
                    {
                        targetPlayer.ApplyImpulseForRagdoll(CachedTransform.forward * ragdollImpulsePower); 
                    }
                    else
                    {
                        CachedCollider.enabled = false;
                        GameLogic.Instance.worldController.RemoveDynamicGameWorldObject(dynamicMapDataId);
                    }
                }

            }
        }
    }

    public override void SetupWithSFSObject(SFSObject sfsObject)
    {
        base.SetupWithSFSObject(sfsObject);
        // A reused shell turns its animator back on, which creates its effects again.
        shellAnimator.enabled = true;

        // p holds the packed fallback position, w the heading and range, and uid the owner.
        int staticData = sfsObject.GetInt("p");
        int expandedStaticData = sfsObject.GetInt("w");

        var shellStaticData = GameLogic.Instance.worldController.GetSFSStaticData<ShellSFSMapObjectStaticData>(staticMapDataId);
        if (shellStaticData != null)
        {
            var ownerUserId = sfsObject.GetInt("uid");

            Vector2 position = Vector2.zero;
            UnpackPositionVariable(staticData, ref position);
            Vector3 spawnPosition = new Vector3(position.x, 0f, position.y);

            // The angle comes through the 0x3FF mask in 1024ths of a turn, and the bits above the
            // tenth give the range in tenths of a unit. For w = (150 << 10) | 256, if the mask
            // yields 256, the angle is 256 * 360 / 1024 = 90 degrees and the range is 150 / 10 =
            // 15 units.
            float angle = angleBitMask.UnpackVariable(expandedStaticData) * 360f / 1024f;
            float reachDistance = (expandedStaticData >> 10) / 10f;

            masterUserId = ownerUserId;
            // Получаем модель игрока
            var spawnerPlayer = GameLogic.Instance.worldController.GetPlayerController(ownerUserId) as HumanPlayerController;
            // When the owner's model is present, the packed position is not used. The shell starts
            // at the owner's position plus the static offset turned by the owner's rotation, all
            // in map-group space.
            if (spawnerPlayer)
            {
                // Вычисляем смещение снаряда
                var parentTransform = GameLogic.Instance.worldController.mapObjectsGroupTransform;
                var playerLocalPosition = parentTransform.InverseTransformPoint(spawnerPlayer.CachedTransform.position);
                var shellPositionOffset = new Vector3(shellStaticData.OffsetX, 0f, shellStaticData.OffsetY);
                var rotatedShellOffset = parentTransform.InverseTransformVector(spawnerPlayer.CachedTransform.TransformVector(shellPositionOffset));

                spawnPosition = playerLocalPosition + rotatedShellOffset;
            }

            currentReachedLocomotionDistance = 0f;
            maxLocomotionDistance = reachDistance;

            Vector2 nextPosition = new Vector2(spawnPosition.x, spawnPosition.z);
            // Forward is turned by the angle about Y. At 90 degrees and Speed 20 the velocity is
            // about (20, 0, 0), flattened to (20, 0).
            Vector3 velocity3d = Quaternion.Euler(0f, angle, 0f) * Vector3.forward * shellStaticData.Speed;
            Vector2 velocity2d = new Vector2(velocity3d.x, velocity3d.z);

            UpdateWithVariables(PackPositionVariable(nextPosition), PackVelocityAndAngleVaribale(velocity2d, angle), 0f);

            // Distance counting restarts from the spawn point, the hit list is emptied and the
            // collider re-enabled, since a reused shell may have had it turned off by an earlier
            // hit or range end.
            lastPosition = spawnPosition;
            contactedColliders.Clear();
            CachedCollider.enabled = true;
        }
    }
}
