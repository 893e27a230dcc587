using UnityEngine;

/// <summary>
/// A flying formation: one path follower carrying several EnemyGroupped ships. Bullets hit the ships one by
/// one; the formation counts as killed when its last ship dies.
/// </summary>
public class EnemiesInGroup : BaseEnemy
{
	[HideInInspector]
	public BetterList<EnemyGroupped> childEnemies = new BetterList<EnemyGroupped>();

	private Movements movements;

	public override void Awake()
	{
		base.Awake();

		EnemyGroupped[] ships = GetComponentsInChildren<EnemyGroupped>(true);
		for(int i = 0; i < ships.Length; i++)
		{
			childEnemies.Add(ships[i]);
		}

		movements = GetComponent<Movements>();
		movements.EvntShootProcess += ShootProcess;
		movements.EvntPathCompleted += PathCompleted;
	}

	public override void ActivateEnemy()
	{
		for(int i = 0; i < childEnemies.size; i++)
		{
			childEnemies[i].RestoreEnemy();
		}
		base.ActivateEnemy();
	}

	public override void UpdateEnemy()
	{
		if(!gameInPause && isAlive)
		{
			movements.UpdateMovements(tr.position, tr, renderMesh);

			for(int i = 0; i < childEnemies.size; i++)
			{
				if(childEnemies[i].GetAlive() && CheckCollisionWithPlayer(thePlayer.GetPlayerPosition(), childEnemies[i].GetEnemyPosition(), 1f))
				{
					thePlayer.EnableHitEffect(damageOnCollision);
				}
			}
		}
	}

	/// <summary>
	/// Flat test on every live ship, each shifted on x by its height below the player.
	/// </summary>
	public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		if(isAlive)
		{
			bulletPos.y = 0;
			for(int i = 0; i < childEnemies.size; i++)
			{
				if(childEnemies[i].GetAlive())
				{
					Vector3 shipPos = childEnemies[i].GetEnemyPosition();
					Vector3 hit = new Vector3(shipPos.x - (thePlayer.GetPlayerPosition().y - shipPos.y), 0, shipPos.z);
					if((bulletPos - hit).sqrMagnitude < sqrDetectionRadius)
					{
						childEnemies[i].EnableHitEffect(hitValue);
						SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitMetallic);
						CheckAllShipsDead();
						return 1;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Area damage reaches every ship.
	/// </summary>
	public override void EnableHitEffect(int _valueHit)
	{
		if(isAlive)
		{
			for(int i = 0; i < childEnemies.size; i++)
			{
				childEnemies[i].EnableHitEffect(_valueHit);
			}
			CheckAllShipsDead();
		}
	}

	void CheckAllShipsDead()
	{
		for(int i = 0; i < childEnemies.size; i++)
		{
			if(childEnemies[i].GetAlive())
				return;
		}
		EnemyDead();
	}

	public override void ShootProcess()
	{
		if(primaryShoot.CanShoot())
		{
			primaryShoot.SetShootValues(ShootingPoint, null, movements.movementSpeed);
			primaryShoot.ShootProcess();
		}
	}

	public override void HandleE_EvntPrimaryShootFired()
	{
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot1);
	}
}
