// Stand-in for UnityEngine.AudioSource: keeps play state over time (clock is Time.realtimeSinceStartup; nothing is heard).
namespace UnityEngine
{
	public class AudioSource : Component
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		bool on, paused;
		float pos, startAt, oneShotEnd = float.MinValue;

		// seconds into the clip
		public float time
		{
			get
			{
				if (!on || paused || clip == null) return pos;
				float t = pos + (Time.realtimeSinceStartup - startAt) * pitch;
				return loop ? t % clip.length : t;
			}
			set { pos = value; startAt = Time.realtimeSinceStartup; }
		}

		public bool isPlaying
		{
			get
			{
				if (Time.realtimeSinceStartup < oneShotEnd) return true;
				if (!on || paused || clip == null) return false;
				if (!loop && time >= clip.length) { on = false; pos = 0f; }
				return on;
			}
		}

		// resumes when paused, else starts the clip from the beginning
		public void Play()
		{
			if (!paused) pos = 0f;
			paused = false;
			on = true;
			startAt = Time.realtimeSinceStartup;
		}

		public void Pause()
		{
			if (!on || paused) return;
			pos = time;
			paused = true;
		}

		public void Stop()
		{
			on = paused = false;
			pos = 0f;
			oneShotEnd = float.MinValue;
		}

		internal override void OnCloned(Component original) { Stop(); }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			float end = Time.realtimeSinceStartup + clip.length / pitch;
			if (end > oneShotEnd) oneShotEnd = end;
		}
	}
}
