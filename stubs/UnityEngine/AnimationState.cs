// Stand-in for UnityEngine.AnimationState: the play state of one clip in an Animation (clock is Time.time).
namespace UnityEngine
{
	public class AnimationState
	{
		public readonly string name;
		public readonly AnimationClip clip;
		float spd = 1f, t0, startAt;
		bool on;

		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

		public float length { get { return clip.length; } }

		public float speed { set { t0 = time; startAt = Time.time; spd = value; } }

		float time { get { return Running() ? t0 + (Time.time - startAt) * spd : t0; } }

		public bool enabled
		{
			get { return Running(); }
			set { if (value && !Running()) startAt = Time.time; on = value; }
		}

		// a clip plays once: at its end it stops and rewinds
		bool Running()
		{
			if (on)
			{
				float t = t0 + (Time.time - startAt) * spd;
				if (t >= length || t < 0f) { on = false; t0 = 0f; }
			}
			return on;
		}

		internal void Play() { enabled = true; }
		internal void Stop() { on = false; t0 = 0f; }
	}
}
