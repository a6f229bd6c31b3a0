// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener (they hold what is set; no sound).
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
	}

	/// <summary>Plays nothing: a played source is playing until Stop.</summary>
	public class AudioSource : Behaviour
	{
		float m_Volume = 1f;

		public AudioClip clip { get; set; }

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AudioListener : Behaviour
	{
	}
}
