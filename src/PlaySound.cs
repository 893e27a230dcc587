/*
 * Plays audioClip through NGUITools at the set volume and pitch.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour 
{
	public AudioClip audioClip ;
	public float volume = 1f;
	public float pitch = 1f;

	public void PlayTheSound()
    {
         NGUITools.PlaySound(audioClip, volume, pitch);
	}
}
