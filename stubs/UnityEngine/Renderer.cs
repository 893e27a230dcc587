// Stand-in for UnityEngine.Renderer: keeps enabled, its material and the last property block set.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool on = true;
		Material mat;
		readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

		public bool enabled { get { return on; } set { on = value; } }

		public Material material
		{
			get { if (mat == null) mat = new Material(); return mat; }
			set { mat = value; }
		}

		// the block's values are copied, as in Unity
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			block.colors.Clear();
			foreach (var kv in properties.colors) block.colors[kv.Key] = kv.Value;
		}

		// a clone gets its own copy of the material
		internal override void OnCloned(Component original) { if (mat != null) mat = new Material(mat); }

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.colors.Clear();
			foreach (var kv in block.colors) dest.colors[kv.Key] = kv.Value;
		}
	}
}
