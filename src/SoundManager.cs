using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's clips. Each loaded clip gets its own AudioSource on this object with the volume and loop it was
/// loaded with; music clips are also listed apart. Sounds play only while soundEnabled, music only while musicEnabled.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance = null;

	private Dictionary<AudioClip, AudioSource> sources = new Dictionary<AudioClip, AudioSource>();
	private List<AudioClip> musicClips = new List<AudioClip>();

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	public void LoadSound(AudioClip clip, float volume, bool loop)
	{
		AudioSource source;
		if (!sources.TryGetValue(clip, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			sources.Add(clip, source);
		}
		source.volume = volume;
		source.loop = loop;
	}

	public void LoadMusic(AudioClip clip, float volume, bool loop)
	{
		LoadSound(clip, volume, loop);
		if (!musicClips.Contains(clip))
			musicClips.Add(clip);
	}

	public void RemoveSound(AudioClip clip)
	{
		AudioSource source;
		if (sources.TryGetValue(clip, out source))
		{
			source.Stop();
			Destroy(source);
			sources.Remove(clip);
			musicClips.Remove(clip);
		}
	}

	// One-shot, so quick repeats of a sound overlap.
	public void PlaySound(AudioClip clip)
	{
		AudioSource source;
		if (RootGameManager.instance.soundEnabled && sources.TryGetValue(clip, out source))
			source.PlayOneShot(clip);
	}

	public void PlayMusic(AudioClip clip)
	{
		AudioSource source;
		if (RootGameManager.instance.musicEnabled && sources.TryGetValue(clip, out source))
			source.Play();
	}

	public void StopSound(AudioClip clip)
	{
		AudioSource source;
		if (sources.TryGetValue(clip, out source))
			source.Stop();
	}

	public bool IsAudioPlaying(AudioClip clip)
	{
		AudioSource source;
		return sources.TryGetValue(clip, out source) && source.isPlaying;
	}

	public float GetMusicVolume(AudioClip clip)
	{
		AudioSource source;
		return sources.TryGetValue(clip, out source) ? source.volume : 0f;
	}

	public void ChangeMusicVolume(AudioClip clip, float volume)
	{
		AudioSource source;
		if (sources.TryGetValue(clip, out source))
			source.volume = volume;
	}

	/// <summary>
	/// Run with StartCoroutine. Fade.In goes from the clip's current volume to volume, Fade.Out from volume to 0,
	/// over timer seconds; removeWhenDone then stops and unloads the clip. Stops early if the clip is unloaded.
	/// </summary>
	public IEnumerator FadeAudio(float timer, AudioClip clip, float volume, bool removeWhenDone, Fade fadeType)
	{
		AudioSource source;
		if (!sources.TryGetValue(clip, out source))
			yield break;

		float startVolume = (fadeType == Fade.Out) ? volume : source.volume;
		float endVolume = (fadeType == Fade.Out) ? 0f : volume;
		float elapsed = 0f;
		while (elapsed < timer && sources.ContainsValue(source))
		{
			elapsed += Time.deltaTime;
			source.volume = Mathf.Lerp(startVolume, endVolume, elapsed / timer);
			yield return null;
		}

		if (removeWhenDone && sources.ContainsValue(source))
			RemoveSound(clip);
	}

	// Leaving the game for the menu: every music clip is stopped and unloaded; sounds stay loaded.
	public void StopAllMusicAndDestroy()
	{
		while (musicClips.Count > 0)
			RemoveSound(musicClips[0]);
	}
}
