// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer colour overrides; nothing is drawn.
namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		public void AddColor(int nameID, Color value) { }
	}
}
