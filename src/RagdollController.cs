/*
 * Switches a character between animated and physics-driven ragdoll states and applies impulses to
 * it. Enabling turns off the animator and main collider and makes bone rigidbodies dynamic with
 * their colliders on; disabling reverses this. ragdollEnabled makes a repeat call to either one do
 * nothing. Impulses pass a one-shot guard that is reset on each enable, and a potential impulse
 * can be stored with a time window and applied later by CheckPotentialImpulse.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RagdollController : CachedMonoBehaviour
{
	public Rigidbody forceApplyRigidBody;

	private bool ragdollEnabled;

	private Vector3 ragdollImpulse = Vector3.zero;

	private float ragdollImpulseTimePeriod;

	private float ragdollImpulseCheckStartTime;

	private bool wasImpulse;

	public Rigidbody[] rigidbodies;

	public Collider[] colliders;

	public bool HasPotencialImpulse
	{
		get
		{
			// A stored impulse counts only while nonzero and inside its window; set at 3.0 s with
			// a 0.5 s period, it stays live until 3.5 s and is cleared on the first check after
			// that.
			bool hasImpulse = ragdollImpulse != Vector3.zero && Time.time - ragdollImpulseCheckStartTime <= ragdollImpulseTimePeriod;
			if (!hasImpulse)
			{
				ragdollImpulse = Vector3.zero;
			}
			return hasImpulse;
		}
	}

	protected override void DoAwake()
	{
		base.DoAwake();
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			Rigidbody rigidbody = rigidbodies[i];
			// A zero maxDepenetrationVelocity keeps the solver from pushing overlapping bones
			// apart.
			rigidbody.maxDepenetrationVelocity = 0f;
		}
	}

	public void EnableRagdoll()
	{
		wasImpulse = false;
		// wasImpulse is cleared even when already enabled, so each enable allows one more impulse.
		if (ragdollEnabled)
		{
			return;
		}
		CachedAnimator.enabled = false;
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			Rigidbody rigidbody = rigidbodies[i];
			rigidbody.isKinematic = false;
		}
		for (int j = 0; j < colliders.Length; j++)
		{
			Collider collider = colliders[j];
			collider.enabled = true;
		}
		CachedCollider.enabled = false;
		ragdollEnabled = true;
	}

	public void DisableRagdoll()
	{
		if (!ragdollEnabled)
		{
			return;
		}
		for (int i = 0; i < rigidbodies.Length; i++)
		{
			Rigidbody rigidbody = rigidbodies[i];
			rigidbody.isKinematic = true;
		}
		for (int j = 0; j < colliders.Length; j++)
		{
			Collider collider = colliders[j];
			collider.enabled = false;
		}
		CachedAnimator.enabled = true;
		CachedCollider.enabled = true;
		ragdollEnabled = false;
	}

	public void ApplyImpulse(Vector3 impulse, Rigidbody rigidbody = null)
	{
		// Only the first non-forced impulse after an enable is applied; later ones are dropped
		// until EnableRagdoll runs again.
		if (!wasImpulse)
		{
			ForceApplyImpulse(impulse, rigidbody);
		}
	}

	public void ForceApplyImpulse(Vector3 impulse, Rigidbody rigidbody = null)
	{
		wasImpulse = true;
		// Falls back to forceApplyRigidBody; with neither, only the guard is set.
		if (rigidbody == null)
		{
			rigidbody = forceApplyRigidBody;
		}
		if (rigidbody != null)
		{
			rigidbody.AddForce(impulse, ForceMode.Impulse);
		}
	}

	public void SetPotentialImpulse(Vector3 impulse, float timePeriod = 0.5f)
	{
		ragdollImpulse = impulse;
		ragdollImpulseTimePeriod = timePeriod;
		ragdollImpulseCheckStartTime = Time.time;
	}

	public void CheckPotentialImpulse()
	{
		if (HasPotencialImpulse)
		{
			ApplyImpulse(ragdollImpulse, forceApplyRigidBody);
		}
	}

	[ContextMenu("Enable Ragdoll")]
	private void ContextMenuEnableRagdoll()
	{
		// Each context menu entry calls the opposite method first so the chosen one does its work
		// whatever the current state.
		DisableRagdoll();
		EnableRagdoll();
	}

	[ContextMenu("Disable Ragdoll")]
	private void ContextMenuDisableRagdoll()
	{
		EnableRagdoll();
		DisableRagdoll();
	}

	[ContextMenu("Setup RagdollController")]
	private void ContextMenuSetupRagdollController()
	{
		// Collects every child collider, including inactive ones, except the root's own, plus all
		// rigidbodies in the hierarchy.
		List<Collider> source = base.gameObject.GetComponentsInChildren<Collider>(true).ToList();
		source.Remove(base.gameObject.GetComponent<Collider>());
		colliders = source.ToArray();
		rigidbodies = base.gameObject.GetComponentsInChildren<Rigidbody>(true);
	}
}
