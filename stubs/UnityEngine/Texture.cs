// Stand-in for UnityEngine.Texture: an image's size only.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}
}
