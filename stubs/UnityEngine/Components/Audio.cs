// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener (they hold what is set; no sound).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip()
		{
			name = string.Empty;
		}

		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public int channels { get; private set; } = 1;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			return clip;
		}
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	/// <summary>Plays nothing: a played source is playing until Stop (or Pause).</summary>
	public class AudioSource : Behaviour
	{
		float m_Volume = 1f;

		public AudioClip clip { get; set; }

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		public int priority { get; set; } = 128;
		public bool ignoreListenerVolume { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			time = 0f;
			isPlaying = clip != null;
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void UnPause()
		{
			isPlaying = clip != null;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
		}
	}

	public class AudioListener : Behaviour
	{
		static float s_Volume = 1f;

		public static float volume
		{
			get { return s_Volume; }
			set { s_Volume = value; }
		}

		public static bool pause { get; set; }
	}
}
