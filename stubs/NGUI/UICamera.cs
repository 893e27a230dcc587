// Stand-in for NGUI's UICamera: the touch state the game reads and Click, which delivers a click to an object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public bool dragStarted;
	}

	static public bool isOverUI;
	static public RaycastHit lastHit;
	static public MouseOrTouch currentTouch = new MouseOrTouch();

	static public bool Click (GameObject go) { return go != null && Click(go, go.transform.position); }

	static public bool Click (GameObject go, Vector3 worldPoint)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.collider;
		if (col != null && !col.enabled) return false;
		RaycastHit hit = new RaycastHit();
		hit.point = worldPoint;
		lastHit = hit;
		currentTouch = new MouseOrTouch();
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			if (!mb.destroyed) EngineLoop.Call(Messages.For(mb.GetType()).Named("OnClick"), mb);
		return true;
	}
}
