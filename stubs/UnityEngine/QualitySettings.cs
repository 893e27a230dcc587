// Stand-in for UnityEngine.QualitySettings: keeps the texture limit the game sets.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
	}
}
