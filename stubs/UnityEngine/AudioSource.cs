// Stand-in for UnityEngine.AudioSource: keeps play state over time (clock is Time.realtimeSinceStartup; nothing is heard).
namespace UnityEngine
{
	public class AudioSource : Component
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		bool on;
		float startAt, oneShotEnd = float.MinValue;

		public bool isPlaying
		{
			get
			{
				if (Time.realtimeSinceStartup < oneShotEnd) return true;
				if (on && clip != null && !loop && (Time.realtimeSinceStartup - startAt) * pitch >= clip.length) on = false;
				return on && clip != null;
			}
		}

		public void Play() { on = true; startAt = Time.realtimeSinceStartup; }
		public void Stop() { on = false; oneShotEnd = float.MinValue; }

		internal override void OnCloned(Component original) { Stop(); }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		/// <summary>
		/// volumeScale is ignored and a null clip throws here, whereas Unity scales the shot's
		/// volume by volumeScale and only logs a null clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			float end = Time.realtimeSinceStartup + clip.length / pitch;
			if (end > oneShotEnd) oneShotEnd = end;
		}
	}
}
