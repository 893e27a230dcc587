// Stand-in for UnityEngine.AnimationClip: a named animation of a given length.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		// seconds; the host sets it
		public float length { get; set; } = 1f;
	}
}
