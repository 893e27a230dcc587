// Stand-in for UnityEngine.Animation: named clips that play for their length at their speed (nothing moves).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		readonly List<AnimationState> states = new List<AnimationState>();

		// played by Play(); when null, the first state
		public AnimationClip clip { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(newName, clip));
		}

		// a state the host did not set up is made on demand with a 1 s clip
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

		public bool Play()
		{
			if (clip != null) return Play(clip.name);
			if (states.Count == 0) return false;
			return Play(states[0].name);
		}

		// not rewinding the clip when already playing; stops the others
		public bool Play(string animation)
		{
			var st = this[animation];
			foreach (var s in states) if (s != st) s.Stop();
			st.Play();
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop() { foreach (var s in states) s.Stop(); }

		internal override void OnCloned(Component original)
		{
			foreach (var s in ((Animation)original).states) states.Add(new AnimationState(s.name, s.clip));
		}
	}
}
