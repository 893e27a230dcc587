using UnityEngine;

/// <summary>
/// Like AnimationCars, with a second set for the tile's aliens: both start again when the level starts.
/// </summary>
public class AnimationCarsAndAliens : MonoBehaviour
{
	public Animation[] carsAnimations;
	public Animation[] aliensAnimations;

	public void ActivateAnimations(int levelState)
	{
		for(int i = 0; i < carsAnimations.Length; i++)
		{
			carsAnimations[i].Stop();
			carsAnimations[i].Play();
		}
		for(int i = 0; i < aliensAnimations.Length; i++)
		{
			aliensAnimations[i].Stop();
			aliensAnimations[i].Play();
		}
	}
}
