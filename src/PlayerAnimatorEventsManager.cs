/*
 * Runs the delegates in onDeadAnimationFinished when OnAnimatorEventDeadAnimationFinished is
 * called, doing nothing if the list is null; the object must also have an Animator.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlayerAnimatorEventsManager : MonoBehaviour
{
	private Animator animator;

	[HideInInspector]
	public List<EventDelegate> onDeadAnimationFinished;

	protected Animator CachedAnimator { get { this.animator = this.animator == null ? this.GetComponent<Animator>() : this.animator; return this.animator; } }

	public void OnAnimatorEventDeadAnimationFinished()
	{
		if (this.onDeadAnimationFinished != null)
		{
			EventDelegate.Execute(this.onDeadAnimationFinished);
		}
	}
}
