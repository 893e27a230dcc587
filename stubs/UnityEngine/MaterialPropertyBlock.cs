// Stand-in for UnityEngine.MaterialPropertyBlock: keeps per-renderer colour overrides.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

		public void AddColor(int nameID, Color value) { colors[nameID] = value; }
		public void AddColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }

		public Color GetColor(int nameID) { Color c; colors.TryGetValue(nameID, out c); return c; }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

		public void Clear() { colors.Clear(); }
	}
}
