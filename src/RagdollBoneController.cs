/*
 * Sits on each ragdoll bone and exposes, read-only, the ragdoll and player controllers set in the
 * inspector; RequireComponent makes sure the object has a Collider.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class RagdollBoneController : CachedMonoBehaviour
{
	[SerializeField]
	protected RagdollController ragdollController;

	[SerializeField]
	protected PlayerController playerController;

	public RagdollController RagdollController
	{
		get
		{
			return ragdollController;
		}
	}

	public PlayerController PlayerController
	{
		get
		{
			return playerController;
		}
	}
}
