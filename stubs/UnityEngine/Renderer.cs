// Stand-in for UnityEngine.Renderer: keeps enabled and its material; a property block set on it draws nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;

		public bool enabled { get; set; } = true;

		public Material material { get { if (mat == null) mat = new Material(); return mat; } }

		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}
}
