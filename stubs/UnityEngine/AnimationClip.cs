// Stand-in for UnityEngine.AnimationClip: a named animation of a given length.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		float len = 1f;

		// seconds; settable here so the host can give clips their lengths
		public float length { get { return len; } set { len = value; } }
	}
}
