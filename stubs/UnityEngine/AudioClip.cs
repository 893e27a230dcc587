// Stand-in for UnityEngine.AudioClip: a named sound of a given length (nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float len = 1f;

		// seconds; settable here so the host can give clips their lengths
		public float length { get { return len; } set { len = value; } }
	}
}
