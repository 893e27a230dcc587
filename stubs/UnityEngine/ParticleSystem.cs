// Stand-in for UnityEngine.ParticleSystem: keeps playing and emission state (nothing is emitted).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool enableEmission { get; set; } = true;

		// the game always includes the children
		public void Play(bool withChildren = true) { Apply(transform, true); }
		public void Stop(bool withChildren = true) { Apply(transform, false); }

		static void Apply(Transform t, bool play)
		{
			var ps = t.GetComponent<ParticleSystem>();
			if (ps != null) ps.isPlaying = play;
			for (int i = 0; i < t.childCount; i++) Apply(t.GetChild(i), play);
		}
	}
}
