// Stand-in for UnityEngine.Material: colours and texture scales/offsets are set on it; nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		public void SetColor(string propertyName, Color value) { }
		public void SetTextureScale(string propertyName, Vector2 scale) { }
		public void SetTextureOffset(string propertyName, Vector2 offset) { }
	}
}
