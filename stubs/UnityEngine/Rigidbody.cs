// Stand-in for UnityEngine.Rigidbody: integrates the forces added to it each frame and moves its transform (no gravity, no collisions).
namespace UnityEngine
{
	public class Rigidbody : Component, IFrameTick
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
		public float drag { get; set; }

		Vector3 force;

		public Vector3 position { set { transform.position = value; } }

		public void AddForce(Vector3 f) { force += f; }

		void IFrameTick.FrameTick(float dt)
		{
			if (isKinematic) { force = Vector3.zero; return; }
			Vector3 v = (velocity + force * dt) * Mathf.Max(0f, 1f - drag * dt);
			velocity = v;
			force = Vector3.zero;
			transform.position += v * dt;
		}
	}
}
