using UnityEngine;

/// <summary>
/// One body segment of the sand worm: it throws the worm's bombs from where it is.
/// </summary>
public class WormSegment : MonoBehaviour
{
	public PrimaryShoot secondaryShoot;

	public void ShootBombs()
	{
		if(secondaryShoot.CanShoot())
		{
			secondaryShoot.SetShootValues(transform, 0f);
			secondaryShoot.ShootProcess();
		}
	}
}
