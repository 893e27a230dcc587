// Stand-in for UnityEngine.Animation: named clips that play for their length at their speed (nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		// the default clip that Play() plays; when null, the first state
		public AnimationClip clip { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(newName, clip));
		}

		// a state missing from the host's setup is made on demand with a 1 s clip
		public AnimationState this[string name]
		{
			get
			{
				foreach (var s in states) if (s.name == name) return s;
				var c = new AnimationClip();
				c.name = name;
				var st = new AnimationState(name, c);
				states.Add(st);
				return st;
			}
		}

		public bool isPlaying { get { foreach (var s in states) if (s.enabled) return true; return false; } }

		public bool IsPlaying(string name) { foreach (var s in states) if (s.name == name) return s.enabled; return false; }

		public bool Play()
		{
			if (clip != null) return Play(clip.name);
			if (states.Count == 0) return false;
			return Play(states[0].name);
		}

		// plays the named clip (not rewinding it when already playing) and stops the others
		public bool Play(string animation)
		{
			var st = this[animation];
			foreach (var s in states) if (s != st) s.Stop();
			st.Play();
			return true;
		}

		// the fade is instant here
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (var s in states) s.Stop(); }

		// a clone gets its own states for the original's clips
		internal override void OnCloned(Component original)
		{
			foreach (var s in ((Animation)original).states) states.Add(new AnimationState(s.name, s.clip));
		}
	}
}
