/*
 * Tracks one formation ship's life: hits drain its Health, the no-health callback marks it dead,
 * explodes it and hides its object, and RestoreEnemy revives it with full health.
 */
using UnityEngine;

/// <summary>
/// One ship of a flying formation (EnemiesInGroup): it has its own health and is hidden when it dies.
/// </summary>
public class EnemyGroupped : MonoBehaviour
{
	public _typeExplosion explosionType = _typeExplosion.ExplosionSprites;
	public float timeToDisableExplosion = 0.8f;

	private Transform tr;
	private Health healthEnemy;
	private bool isAlive;

	void Awake()
	{
		tr = transform;
		healthEnemy = GetComponent<Health>();
		healthEnemy.setDelegateNoHealth(EnemyIsDead);
	}

	public bool GetAlive()
	{
		return isAlive;
	}

	public Vector3 GetEnemyPosition()
	{
		return tr.position;
	}

	public void RestoreEnemy()
	{
		isAlive = true;
		healthEnemy.RestoreHealth();
		gameObject.SetActive(true);
	}

	public void EnableHitEffect(int _valueHit)
	{
		// A ship that is dead, or not yet restored, ignores hits, because isAlive starts false and
		// only RestoreEnemy sets it true.
		if(isAlive)
		{
			healthEnemy.RemoveHealth(_valueHit);
		}
	}

	void EnemyIsDead()
	{
		isAlive = false;
		ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, tr.position, 0f, false);
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
		gameObject.SetActive(false);
	}
}
