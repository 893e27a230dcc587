using UnityEngine;

/// <summary>
/// Added to a camera at run time: Shake jolts its local position for shakeTime seconds, fading out, then puts
/// it back and removes itself.
/// </summary>
public class CameraShake : MonoBehaviour
{
	public float shakeTime = 1f;
	public float shakeAmount = 0.3f;

	private Vector3 originalPosition;
	private float timeLeft;

	public void Shake()
	{
		originalPosition = transform.localPosition;
		timeLeft = shakeTime;
	}

	void Update()
	{
		if(timeLeft > 0)
		{
			float amount = shakeAmount * timeLeft / shakeTime;
			transform.localPosition = originalPosition + new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), Random.Range(-amount, amount));
			timeLeft -= Time.deltaTime;
			if(timeLeft <= 0)
			{
				transform.localPosition = originalPosition;
				Destroy(this);
			}
		}
	}
}
