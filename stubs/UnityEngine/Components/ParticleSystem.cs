// Stand-in for the Unity engine: ParticleSystem (its settings and play state; nothing is emitted).
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public Vector3 startRotation3D { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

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
				ps.time = 0f;
			}
		}

		/// <summary>Fast-forwards by t seconds and leaves the systems paused.</summary>
		public void Simulate(float t)
		{
			Simulate(t, true, true);
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.time = restart ? t : ps.time + t;
				ps.isPlaying = false;
			}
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
