// Stand-in for the Unity engine: ParticleSystem (its settings and play state; nothing is emitted).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float startRotation { get; set; }
		public Vector3 startRotation3D { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float emissionRate { get; set; } = 10f;
		public int maxParticles { get; set; } = 1000;
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		public bool isStopped { get { return !isPlaying && !isPaused; } }
		public int particleCount { get { return 0; } }

		#region Playback

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.isPlaying = true;
				ps.isPaused = false;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.isPlaying = false;
				ps.isPaused = false;
				ps.time = 0f;
			}
		}

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.isPlaying)
				{
					ps.isPlaying = false;
					ps.isPaused = true;
				}
			}
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		/// <summary>Fast-forwards by t seconds and leaves the systems paused.</summary>
		public void Simulate(float t)
		{
			Simulate(t, true, true);
		}

		public void Simulate(float t, bool withChildren)
		{
			Simulate(t, withChildren, true);
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.time = restart ? t : ps.time + t;
				ps.isPlaying = false;
				ps.isPaused = true;
			}
		}

		public bool IsAlive()
		{
			return isPlaying;
		}

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				if (ps.isPlaying)
				{
					return true;
				}
			}
			return false;
		}

		public void Emit(int count)
		{
		}

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			if (!withChildren || gameObject == null)
			{
				return new ParticleSystem[] { this };
			}
			return GetComponentsInChildren<ParticleSystem>(true);
		}

		#endregion
	}
}
