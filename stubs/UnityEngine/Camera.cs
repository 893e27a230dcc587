// Stand-in for UnityEngine.Camera: a perspective camera projecting through its transform onto the Screen (nothing is drawn).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float depth { get; set; }
		float aspect { get { return (float)Screen.width / Screen.height; } }

		// the first enabled camera on an active object tagged MainCamera
		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		float HalfHeight(float z) { return (float)Math.Tan(fieldOfView * Math.PI / 360.0) * z; }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
			float h = HalfHeight(p.z), w = h * aspect;
			return new Vector3(0.5f + p.x / (2f * w), 0.5f + p.y / (2f * h), p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		// z is the distance in front of the camera
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float h = HalfHeight(position.z), w = h * aspect;
			return t.position + t.rotation * new Vector3((position.x - 0.5f) * 2f * w, (position.y - 0.5f) * 2f * h, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		// from the near plane (0.3), through the screen point
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = ScreenToWorldPoint(new Vector3(position.x, position.y, 0.3f));
			return new Ray(p, p - transform.position);
		}
	}
}
