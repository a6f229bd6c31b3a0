using System.Collections;
using UnityEngine;
using SyvaNix.Common;

/// <summary>
/// The game's sound: the mute and volume settings (kept in prefs), one background music track
/// with fades, one-shot sounds loaded from Resources, and which object hears them (the audio
/// listener). Everything is static; the sources live on one object kept across scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
	#region Prefs keys

	// Shared by every user of the device, like the locale.
	private const string MuteSfxPrefsKey = "am_sfx_m";
	private const string MuteMusicPrefsKey = "am_msc_m";
	private const string SfxVolumePrefsKey = "am_sfx_v";

	#endregion

	#region Fields

	private static AudioManager instance;

	private AudioSource musicSource;
	private AudioSource sfx2dSource;
	private Coroutine musicFadeCoroutine;

	#endregion

	private static AudioManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("AudioManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AudioManager>();

				instance.musicSource = go.AddComponent<AudioSource>();
				instance.musicSource.playOnAwake = false;
				instance.musicSource.mute = IsMuteMusic;

				instance.sfx2dSource = go.AddComponent<AudioSource>();
				instance.sfx2dSource.playOnAwake = false;
				instance.sfx2dSource.mute = IsMuteSFX;
			}
			return instance;
		}
	}

	#region Settings

	public static bool IsMuteSFX
	{
		get
		{
			return PlayerPrefsManager.GetInt(MuteSfxPrefsKey, 0, false) == 1;
		}
	}

	public static bool IsMuteMusic
	{
		get
		{
			return IsSavedMuteMusic;
		}
	}

	/// <summary>
	/// The music setting as saved; callers keep it to put it back after muting for a while.
	/// </summary>
	public static bool IsSavedMuteMusic
	{
		get
		{
			return PlayerPrefsManager.GetInt(MuteMusicPrefsKey, 0, false) == 1;
		}
	}

	/// <summary>
	/// The volume of sound effects, 0..1 (1 unless saved otherwise).
	/// </summary>
	public static float SfxVolume
	{
		get
		{
			return PlayerPrefsManager.GetFloat(SfxVolumePrefsKey, 1.0f, false);
		}
	}

	/// <summary>
	/// Saves the setting; playing effects of the 2D source fall silent at once, and no new
	/// effect starts while muted.
	/// </summary>
	public static void MuteSfx(bool mute)
	{
		PlayerPrefsManager.SetInt(MuteSfxPrefsKey, mute ? 1 : 0, false);
		Instance.sfx2dSource.mute = mute;
	}

	/// <summary>
	/// Saves the setting; the music goes on playing, silent while muted.
	/// </summary>
	public static void MuteMusic(bool mute)
	{
		PlayerPrefsManager.SetInt(MuteMusicPrefsKey, mute ? 1 : 0, false);
		Instance.musicSource.mute = mute;
	}

	#endregion

	#region Background music

	/// <summary>
	/// Plays the track at Resources path clipPath, fading in to volume over fadeTime seconds. The
	/// track already playing goes on and only fades to the new volume.
	/// </summary>
	public static void PlayBackgroundMusic(string clipPath, float fadeTime, float volume, bool loop)
	{
		AudioClip clip = Resources.Load<AudioClip>(clipPath);
		if (clip == null)
		{
			LogWraper.LogError("ERROR: AudioManager: PlayBackgroundMusic: no clip at path: " + clipPath);
			return;
		}

		AudioSource source = Instance.musicSource;
		source.loop = loop;
		source.mute = IsMuteMusic;

		if (source.clip != clip || !source.isPlaying)
		{
			source.clip = clip;
			source.volume = 0f;
			source.Play();
		}

		Instance.FadeMusic(volume, fadeTime, false);
	}

	/// <summary>
	/// Fades the music out over fadeTime seconds, then stops it.
	/// </summary>
	public static void StopBackgroundMusic(float fadeTime)
	{
		if (instance == null || !instance.musicSource.isPlaying)
		{
			return;
		}

		instance.FadeMusic(0f, fadeTime, true);
	}

	private void FadeMusic(float targetVolume, float fadeTime, bool stopAtEnd)
	{
		if (musicFadeCoroutine != null)
		{
			StopCoroutine(musicFadeCoroutine);
			musicFadeCoroutine = null;
		}

		musicFadeCoroutine = StartCoroutine(FadeMusicCoroutine(targetVolume, fadeTime, stopAtEnd));
	}

	private IEnumerator FadeMusicCoroutine(float targetVolume, float fadeTime, bool stopAtEnd)
	{
		float startVolume = musicSource.volume;
		float time = 0f;

		while (time < fadeTime)
		{
			musicSource.volume = Mathf.Lerp(startVolume, targetVolume, time / fadeTime);
			yield return null;
			time += Time.unscaledDeltaTime;
		}

		musicSource.volume = targetVolume;
		if (stopAtEnd)
		{
			musicSource.Stop();
		}
		musicFadeCoroutine = null;
	}

	#endregion

	#region Sound effects

	/// <summary>
	/// Plays the effect at Resources path clipPath everywhere alike (not placed in the world),
	/// after delay seconds, at volume (SfxVolume when negative).
	/// </summary>
	public static void PlaySfx2dClip(string clipPath, float delay = 0f, float volume = -1f)
	{
		if (IsMuteSFX)
		{
			return;
		}

		AudioClip clip = Resources.Load<AudioClip>(clipPath);
		if (clip == null)
		{
			LogWraper.LogError("ERROR: AudioManager: PlaySfx2dClip: no clip at path: " + clipPath);
			return;
		}

		float clipVolume = volume < 0f ? SfxVolume : volume;
		if (delay > 0f)
		{
			Instance.StartCoroutine(Instance.PlaySfx2dClipDelayed(clip, delay, clipVolume));
		}
		else
		{
			Instance.sfx2dSource.PlayOneShot(clip, clipVolume);
		}
	}

	private IEnumerator PlaySfx2dClipDelayed(AudioClip clip, float delay, float volume)
	{
		yield return new WaitForSeconds(delay);
		sfx2dSource.PlayOneShot(clip, volume);
	}

	/// <summary>
	/// Plays the effect at Resources path clipPath at the place of parent.
	/// </summary>
	public static void PlaySfxClip(string clipPath, Transform parent, float delay = 0f, float volume = -1f, bool loop = false)
	{
		AudioClip clip = Resources.Load<AudioClip>(clipPath);
		if (clip == null)
		{
			LogWraper.LogError("ERROR: AudioManager: PlaySfxClip: no clip at path: " + clipPath);
			return;
		}

		PlaySfxClip(clip, volume, parent, delay, loop);
	}

	/// <summary>
	/// Plays the clip in the world on a source of its own under parent, after delay seconds, at
	/// volume (SfxVolume when negative). A one-shot source goes away when the clip has played; a
	/// looping one stays with parent.
	/// </summary>
	public static void PlaySfxClip(AudioClip clip, float volume, Transform parent, float delay, bool loop)
	{
		if (IsMuteSFX || clip == null)
		{
			return;
		}

		GameObject go = new GameObject("SFX_" + clip.name);
		go.transform.SetParent(parent, false);

		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		source.clip = clip;
		source.volume = volume < 0f ? SfxVolume : volume;
		source.loop = loop;
		source.spatialBlend = 1f;
		source.PlayDelayed(delay);

		if (!loop)
		{
			Destroy(go, delay + clip.length);
		}
	}

	#endregion

	#region Listener

	/// <summary>
	/// Makes target the one object that hears: every other audio listener is switched off, and
	/// target gets an enabled one.
	/// </summary>
	public static void TurnOnNewListenerOnObject(GameObject target)
	{
		foreach (AudioListener listener in FindObjectsOfType<AudioListener>())
		{
			if (listener.gameObject != target)
			{
				listener.enabled = false;
			}
		}

		AudioListener targetListener = target.GetComponent<AudioListener>();
		if (targetListener == null)
		{
			targetListener = target.AddComponent<AudioListener>();
		}
		targetListener.enabled = true;
	}

	#endregion
}
