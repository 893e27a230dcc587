// Stand-in for NGUI's NGUITools: SetActive and PlaySound (a one-shot on a hidden AudioSource; nothing is heard).
using UnityEngine;

static public class NGUITools
{
	static AudioSource mSource;

	static public void SetActive (GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	static public AudioSource PlaySound (AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f) return null;
		if (mSource == null)
		{
			GameObject go = new GameObject("NGUI Sound");
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.pitch = pitch;
		mSource.PlayOneShot(clip, volume);
		return mSource;
	}
}
