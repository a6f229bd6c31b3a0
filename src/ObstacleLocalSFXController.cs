/*
 * Plays ambient sounds near an obstacle while the local player is inside its trigger area. On
 * enter, the target volume rises to the SFX volume, and either random clips are scheduled at
 * random delays or the source plays. On exit or when the game ends, the target drops to zero.
 * Every frame the source volume fades toward the target at a rate set by
 * changingLocalSFXVolumeDuration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SyvaNix.Common;

public class ObstacleLocalSFXController : MonoBehaviour
{
	[SerializeField]
	protected AudioSource localAudioSource;
	[SerializeField]
	protected ColliderTriggerManager localColliderTriggerManager;

	[SerializeField]
	protected List<AudioClip> localAudioClips = new List<AudioClip>();
	[SerializeField]
	protected bool isRandom = true;
	[SerializeField]
	protected float minLocalAudioClipDelay = 2.0f;
	[SerializeField]
	protected float maxLocalAudioClipDelay = 8.0f;
	[SerializeField]
	protected float localAudioSourceDefaultVolume = 1.0f;

	[SerializeField]
	protected float changingLocalSFXVolumeDuration = 1.0f;

	/// <summary>
	/// Starts at zero, so the source fades to silence until the local player enters.
	/// </summary>
	private float targetLocalSFXVolume = 0.0f;

	private float RandomLocalAudioClipDelay { get { return Random.Range(this.minLocalAudioClipDelay, this.maxLocalAudioClipDelay); } }

	private void Update()
	{
		// The per-frame step is deltaTime / duration, so a full 0-to-1 fade takes duration
		// seconds. A duration of 0 gives an infinite step, which jumps straight to the target.
		this.localAudioSource.volume = Mathf.MoveTowards(this.localAudioSource.volume, this.targetLocalSFXVolume, Time.deltaTime / this.changingLocalSFXVolumeDuration);
	}
	private void Awake()
	{
		// Listeners are attached in Awake and detached in OnDestroy, so each subscription is
		// paired with its removal.
		this.SetupAllEventsListeners();
	}
	private void OnDestroy()
	{
		this.RemoveAllEventsListeners();
	}

	private void SetupAllEventsListeners()
	{
		if (this.localColliderTriggerManager)
		{
			this.localColliderTriggerManager.onTriggerEnterEvent += this.OnLocalTriggerEnter;
			this.localColliderTriggerManager.onTriggerExitEvent += this.OnLocalTriggerExit;
		}

		MessageSystem.AttachListener<OnGameEndedMessage>(this.OnGameEnded);
	}

	private void RemoveAllEventsListeners()
	{
		if (this.localColliderTriggerManager)
		{
			this.localColliderTriggerManager.onTriggerEnterEvent -= this.OnLocalTriggerEnter;
			this.localColliderTriggerManager.onTriggerExitEvent -= this.OnLocalTriggerExit;
		}

		MessageSystem.DetachListener<OnGameEndedMessage>(this.OnGameEnded);
	}

	private void OnGameEnded(OnGameEndedMessage message)
	{
		// Ending the game only fades the volume; it does not cancel scheduled clips.
		this.targetLocalSFXVolume = 0.0f;
	}

	private void OnLocalTriggerEnter(Collider other)
	{
		PlayerController playerController = other.GetComponentInParent<PlayerController>();
		// Only the local player counts; with no clips or with SFX muted, the enter is ignored
		// entirely.
		if (playerController && playerController.isMe && this.localAudioClips != null && this.localAudioClips.Count > 0 && !AudioManager.IsMuteSFX)
		{
			this.targetLocalSFXVolume = 1.0f * AudioManager.SfxVolume;
			if (this.isRandom)
			{
				// Invoke finds the method by name, so it must match PlayRandomLocalAudioClip
				// exactly; each qualifying enter schedules another chain.
				this.Invoke("PlayRandomLocalAudioClip", this.RandomLocalAudioClipDelay);
			}
			else
			{
				// Non-random mode plays the clip already assigned to the source; exit only fades
				// it, and nothing stops it.
				this.localAudioSource.Play();
			}
		}
	}

	private void OnLocalTriggerExit(Collider other)
	{
		PlayerController playerController = other.GetComponentInParent<PlayerController>();
		if (playerController && playerController.isMe)
		{
			this.targetLocalSFXVolume = 0.0f;

			if (this.isRandom)
			{
				// Cancels every pending random clip; a clip already playing fades out with the
				// source volume.
				this.CancelInvoke("PlayRandomLocalAudioClip");
			}
		}
	}

	private void PlayRandomLocalAudioClip()
	{
		// Integer Random.Range excludes its upper bound, so the index stays within 0 to Count - 1.
		int clipIndex = Random.Range(0, this.localAudioClips.Count);
		AudioClip randomClip = this.localAudioClips[clipIndex];

		// The current faded volume is passed as the one-shot scale, so clips follow the fade.
		this.localAudioSource.PlayOneShot(randomClip, this.localAudioSource.volume);

		// Reschedules itself, so random clips keep playing until CancelInvoke runs.
		this.Invoke("PlayRandomLocalAudioClip", this.RandomLocalAudioClipDelay);
	}
}
