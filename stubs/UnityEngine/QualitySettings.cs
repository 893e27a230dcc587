// Stand-in for UnityEngine.QualitySettings: keeps the texture limit and anti-aliasing level the game sets.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
		public static int antiAliasing { get; set; }
	}
}
