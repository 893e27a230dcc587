// Stand-in for UnityEngine.Renderer: keeps enabled, its material and the last property block set.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;
		readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

		public bool enabled { get; set; } = true;

		public Material material { get { if (mat == null) mat = new Material(); return mat; } }

		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block.colors.Clear();
			foreach (var kv in properties.colors) block.colors[kv.Key] = kv.Value;
		}

		internal override void OnCloned(Component original) { if (mat != null) mat = new Material(mat); }
	}
}
