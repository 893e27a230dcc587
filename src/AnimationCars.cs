using UnityEngine;

/// <summary>
/// Traffic on a level tile: its cars' animations start again from the beginning when the level starts.
/// </summary>
public class AnimationCars : MonoBehaviour
{
	public Animation[] carsAnimations;

	public void ActivateAnimations(int levelState)
	{
		for(int i = 0; i < carsAnimations.Length; i++)
		{
			carsAnimations[i].Stop();
			carsAnimations[i].Play();
		}
	}
}
