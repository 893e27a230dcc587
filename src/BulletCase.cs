using UnityEngine;

/// <summary>
/// A spent shell case thrown out of the player's gun: it flies out sideways and up, spins, falls and is
/// parked off screen when its short life ends.
/// </summary>
public class BulletCase
{
	public Transform thisTransform;

	private const float LIFETIME = 0.6f;
	private const float GRAVITY = 25f;
	private Vector3 outsidePos = new Vector3(-3000, -4000, -3000);
	private Vector3 velocity;
	private Vector3 spin;
	private float lifeTime;
	private bool isAlive;

	public void Start(Transform instanceTransform)
	{
		thisTransform = instanceTransform;
		thisTransform.position = outsidePos;
		isAlive = false;
	}

	public bool GetAlive()
	{
		return isAlive;
	}

	/// <summary>
	/// A case still flying is simply thrown again from the new shot.
	/// </summary>
	public void LaunchBulletCase(Vector3 pos, Quaternion rot)
	{
		thisTransform.position = pos;
		thisTransform.rotation = rot;
		velocity = rot * new Vector3(Random.Range(2f, 3.5f), 0, -Random.Range(0.5f, 1.5f)) + Vector3.up * Random.Range(3f, 5f);
		spin = new Vector3(Random.Range(360f, 720f), Random.Range(-360f, 360f), 0);
		lifeTime = LIFETIME;
		isAlive = true;
	}

	public void UpdateBulletCase()
	{
		lifeTime -= Time.deltaTime;
		if(lifeTime <= 0)
		{
			isAlive = false;
			thisTransform.position = outsidePos;
			return;
		}
		velocity.y -= GRAVITY * Time.deltaTime;
		thisTransform.position += velocity * Time.deltaTime;
		thisTransform.Rotate(spin * Time.deltaTime);
	}
}
