using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sand worm, the ground boss of level index 3. It waits under the ground, rises in its cinematic, then
/// flies around firing at the player and dives into its holes, where its segments throw bombs. Only the
/// head takes damage; the segments trail the path of the head.
/// </summary>
public class EnemyWorm : BaseEnemy
{
	public List<WormSegment> childEnemies = new List<WormSegment>();
	public _typeExplosion explosionType = _typeExplosion.ExplosionSprites;
	public float timeToDisableExplosion = 0.8f;
	public float riseHeight = 3f;
	public float introTime = 3f;
	public float flyRadiusX = 4f;
	public float flyRadiusZ = 6f;
	public float flySpeed = 0.8f;
	public float stateTime = 8f;
	public float fireRate = 2f;
	// Frames of the head's path between two segments.
	public int segmentSpacing = 6;
	[HideInInspector]
	public BetterList<Vector3> holePositions = new BetterList<Vector3>();

	private AIWORM wormState = AIWORM.None;
	private Health healthEnemy;
	private Vector3[] headPath;
	private int pathIndex;
	private float stateTimer;
	private float nextShot;
	private Vector3 holePosition;

	public override void Awake()
	{
		base.Awake();
		isBoss = true;
		healthEnemy = GetComponent<Health>();
		headPath = new Vector3[(childEnemies.Count + 1) * segmentSpacing + 1];
	}

	public override void Start()
	{
		base.Start();
		healthEnemy.setDelegateNoHealth(EnemyIsDead);
	}

	public override void RestartEnemy()
	{
		base.RestartEnemy();
		wormState = AIWORM.None;
		healthEnemy.RestoreHealth();
		FillHeadPath();
	}

	/// <summary>
	/// Waits under the ground below its point.
	/// </summary>
	public override void SetEnemyPosition()
	{
		RestartEnemy();
		base.SetEnemyPosition();
		tr.position = initialPosition - Vector3.up * riseHeight;
		FillHeadPath();
	}

	public void StartCinematicIntro()
	{
		wormState = AIWORM.CinematicIntro;
		stateTimer = 0;
	}

	/// <summary>
	/// The fight: from here on it can be hit.
	/// </summary>
	public override void ActivateEnemy()
	{
		base.ActivateEnemy();
		primaryShoot.SetShootValues(ShootingPoint, 0f);
		ChangeState(AIWORM.FlyingAround);
	}

	void ChangeState(AIWORM newState)
	{
		wormState = newState;
		stateTimer = 0;
		nextShot = fireRate;

		if(newState == AIWORM.ShootingFromHole)
		{
			holePosition = holePositions[Random.Range(0, holePositions.size)];
		}
	}

	public override void UpdateEnemy()
	{
		if(gameInPause || wormState == AIWORM.None)
			return;

		stateTimer += Time.deltaTime;
		Vector3 oldPosition = tr.position;
		Vector3 flyCenter = initialPosition + Vector3.up * riseHeight;

		switch(wormState)
		{
			case AIWORM.CinematicIntro:
				tr.position = Vector3.Lerp(initialPosition - Vector3.up * riseHeight, flyCenter, stateTimer / introTime);
			break;

			case AIWORM.FlyingAround:
				// A figure of eight over its point.
				tr.position = flyCenter + new Vector3(Mathf.Sin(stateTimer * flySpeed) * flyRadiusX, 0, Mathf.Sin(stateTimer * flySpeed * 2f) * flyRadiusZ);
				if(stateTimer >= nextShot && primaryShoot.CanShoot())
				{
					nextShot = stateTimer + fireRate;
					primaryShoot.ShootProcess();
				}
				if(stateTimer >= stateTime && holePositions.size > 0)
				{
					ChangeState(AIWORM.ShootingFromHole);
				}
			break;

			case AIWORM.ShootingFromHole:
				// Out of the hole and back in once per state; the segments throw bombs meanwhile.
				tr.position = holePosition + Vector3.up * (riseHeight * Mathf.Sin(Mathf.PI * Mathf.Clamp01(stateTimer / stateTime)) - 1f);
				if(stateTimer >= nextShot)
				{
					nextShot = stateTimer + fireRate;
					for(int i = 0; i < childEnemies.Count; i++)
					{
						childEnemies[i].ShootBombs();
					}
				}
				if(stateTimer >= stateTime)
				{
					ChangeState(AIWORM.FlyingAround);
				}
			break;
		}

		if((tr.position - oldPosition).sqrMagnitude > 0)
		{
			tr.rotation = Quaternion.LookRotation(tr.position - oldPosition);
		}
		MoveSegments();
	}

	void FillHeadPath()
	{
		for(int i = 0; i < headPath.Length; i++)
		{
			headPath[i] = tr.position;
		}
		MoveSegments();
	}

	/// <summary>
	/// Each segment takes the place the head had segmentSpacing frames before the one ahead of it.
	/// </summary>
	void MoveSegments()
	{
		pathIndex = (pathIndex + 1) % headPath.Length;
		headPath[pathIndex] = tr.position;
		for(int i = 0; i < childEnemies.Count; i++)
		{
			int index = (pathIndex - (i + 1) * segmentSpacing + headPath.Length) % headPath.Length;
			childEnemies[i].transform.position = headPath[index];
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

	/// <summary>
	/// Flat test on the head, shifted on x by its height below the player like the other ground enemies.
	/// </summary>
	public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		if(isAlive)
		{
			bulletPos.y = 0;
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
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot2);
	}

	void EnemyIsDead()
	{
		ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, tr.position, 0f, false);
		for(int i = 0; i < childEnemies.Count; i++)
		{
			ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, childEnemies[i].transform.position, childEnemies[i].transform.position, 0f, false);
		}
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);

		wormState = AIWORM.None;
		EnemyDead();

		TimerManager.StartTimer(timeToDisableExplosion, RemoveDeadEnemy);
	}
}
