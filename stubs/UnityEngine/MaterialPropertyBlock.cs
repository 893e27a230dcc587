// Stand-in for UnityEngine.MaterialPropertyBlock: keeps per-renderer colour overrides.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

		public void AddColor(int nameID, Color value) { colors[nameID] = value; }
	}
}
