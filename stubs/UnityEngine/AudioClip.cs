// Stand-in for UnityEngine.AudioClip: a named sound of a given length (nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// seconds; the host sets it
		public float length { get; set; } = 1f;
	}
}
