/*
 * Runs as a small state machine advanced by UpdateEnemy each frame. SetEnemyPosition parks the
 * boss riseHeight below its point in the hidden state, ActiveObject starts the climb, and
 * ActivateEnemy starts the fight with fresh timers. All damage goes to the Health component, whose
 * empty callback EnemyIsDead explodes the boss, reports its death and schedules its removal.
 */
using UnityEngine;

/// <summary>
/// Brain bug, the ground boss of level index 7. It waits under the ground, rises when activated, and in the
/// fight sways side to side throwing bombs from its primary shoot and ships from its secondary one, in turns.
/// </summary>
public class EnemyBrainBugBoss : BaseEnemy, IGroundBrainBug
{
	public PrimaryShoot secondaryShoot;
	public Transform ShootingPoint2;
	public _typeExplosion explosionType = _typeExplosion.ParticlesAcid;
	public float timeToDisableExplosion = 0.8f;
	public float riseHeight = 4f;
	public float introTime = 4f;
	public float swayDistance = 3f;
	public float swaySpeed = 0.5f;
	public float fireRate = 2.5f;

	/// <summary>
	/// STATEHIDDEN has no case in UpdateEnemy, so in that state the boss stays wherever it was
	/// left.
	/// </summary>
	private const int STATEHIDDEN = 0;
	private const int STATERISING = 1;
	private const int STATEFIGHT = 2;

	private Health healthEnemy;
	private int bossState = STATEHIDDEN;
	private float stateTimer;
	private float nextShot;
	/// <summary>
	/// Flips on every due shot, even when the chosen shoot cannot fire, so a blocked turn passes to
	/// the other shoot.
	/// </summary>
	private bool shootSecondary;

	public override void Awake()
	{
		base.Awake();
		isBoss = true;
		healthEnemy = GetComponent<Health>();
	}

	public override void Start()
	{
		base.Start();
		healthEnemy.setDelegateNoHealth(EnemyIsDead);
	}

	public override void RestartEnemy()
	{
		base.RestartEnemy();
		bossState = STATEHIDDEN;
		healthEnemy.RestoreHealth();
	}

	public override void SetEnemyPosition()
	{
		RestartEnemy();
		base.SetEnemyPosition();
		tr.position = initialPosition - Vector3.up * riseHeight;
	}

	/// <summary>
	/// Rises out of the ground; it cannot be hit until the fight starts.
	/// </summary>
	public void ActiveObject()
	{
		bossState = STATERISING;
		stateTimer = 0;
	}

	public override void ActivateEnemy()
	{
		base.ActivateEnemy();
		primaryShoot.SetShootValues(ShootingPoint, 0f);
		secondaryShoot.SetShootValues(ShootingPoint2, 0f);
		bossState = STATEFIGHT;
		stateTimer = 0;
		// The first shot comes fireRate seconds into the fight, at 2.5 s with the defaults.
		nextShot = fireRate;
	}

	public override void UpdateEnemy()
	{
		if(gameInPause)
			return;

		stateTimer += Time.deltaTime;

		switch(bossState)
		{
			case STATERISING:
				// Lerp clamps the fraction, so after introTime the boss rests on its point; with
				// the defaults it is 2 below its point at 2 s.
				tr.position = Vector3.Lerp(initialPosition - Vector3.up * riseHeight, initialPosition, stateTimer / introTime);
			break;

			case STATEFIGHT:
				// The sway starts on the point because stateTimer was zeroed; with the defaults
				// one full swing takes 2π / 0.5, about 12.6 s.
				tr.position = initialPosition + new Vector3(0, 0, Mathf.Sin(stateTimer * swaySpeed) * swayDistance);
				if(stateTimer >= nextShot)
				{
					nextShot = stateTimer + fireRate;
					PrimaryShoot shoot = shootSecondary ? secondaryShoot : primaryShoot;
					if(shoot.CanShoot())
					{
						shoot.ShootProcess();
					}
					shootSecondary = !shootSecondary;
				}
			break;
		}
	}

	public override void EnableHitEffect(int _valueHit)
	{
		if(isAlive)
		{
			healthEnemy.RemoveHealth(_valueHit);
		}
	}

	public override void EnableHitEffect(int _valueHit, Vector3 theHitPoint, _BulletTypes bulletType)
	{
		if(isAlive)
			SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
		EnableHitEffect(_valueHit);
	}

	public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		if(isAlive)
		{
			bulletPos.y = 0;
			// Bullets are tested on a flat plane, so the boss is compared there with its x shifted
			// by how far it sits below the player, as the other ground enemies do.
			Vector3 myPosition = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y), 0, tr.position.z);
			if((bulletPos - myPosition).sqrMagnitude < sqrDetectionRadius)
			{
				EnableHitEffect(hitValue, bulletPos, bulletType);
				return 1;
			}
		}
		return 0;
	}

	public override int CheckBulletCollisionNohitBox(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		return CheckBulletCollision(bulletPos, hitValue, bulletType);
	}

	public override void HandleE_EvntPrimaryShootFired()
	{
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot1);
	}

	void EnemyIsDead()
	{
		ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, tr.position, 0f, false);
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);

		// Back to the hidden state, so UpdateEnemy stops moving it while the explosion plays.
		bossState = STATEHIDDEN;
		EnemyDead();

		TimerManager.StartTimer(timeToDisableExplosion, RemoveDeadEnemy);
	}
}
