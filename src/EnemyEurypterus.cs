/*
 * A path-following enemy that hooks into its Movements component's events and its Health
 * component's no-health delegate. Hits only cost health once it has passed its second waypoint. A
 * hit with a point also flashes the body colour and plays a particle burst. On death the mesh is
 * pushed far away, an explosion and an explosion animation play, and two timed steps later
 * RestoreEnemyForNextWave puts the mesh back for reuse. Awake must run first, since Start,
 * OnDestroy and most methods use the components it caches.
 */
using UnityEngine;

public class EnemyEurypterus : BaseEnemy
{	
	public _typeExplosion explosionType = _typeExplosion.ExplosionSprites;
	public ParticleSystem beingHitParticleSystem;
	public float timeToDisableExplosion = 0.8f;
	public float animationExplosionSpeed = 0.55f;
	public MuzzleFlash muzzleFlash1, muzzleFlash2;
	public Transform ShootingPoint2, ShootingPoint3, ShootingPoint4;
	public Color colorhits = new Color();
	public float hitTime = 0.1f;
	public Animation explosionAnimation;

	public GameObject bodyMesh, colliderBody;
	public ReceiveHit receiveHitBody;
	
	//components
	private Movements movements;
	private Health healthEnemy;
	
	//constructor
	public EnemyEurypterus():base()
	{
		
	}
	
	public override void Awake()
	{	
		base.Awake();
		movements = GetComponent<Movements>();
		healthEnemy = GetComponent<Health>();
		
		// These four subscriptions are removed one for one in OnDestroy; keep both lists in step,
		// or Movements keeps calling into a destroyed enemy.
		movements.EvntShootProcess			+= ShootProcess;		
		movements.EvntPathCompleted			+= PathCompleted;
		movements.EvntChangeAnimationIdle 	+= ChangeAnimationToIdle;
		movements.EvntChangeAnimationWalk 	+= ChangeAnimationToWalk;
	}
	
	public override void Start()
	{
		base.Start();
		// Health calls EnemyIsDead when it runs out. This is wired in Start because healthEnemy is
		// only cached in Awake.
		healthEnemy.setDelegateNoHealth(EnemyIsDead);
		beingHitParticleSystem.Stop(true);
		
		//animationExplosionSpeed
		explosionAnimation["Take 001"].speed = animationExplosionSpeed;
		
		// The explosion animation object stays hidden until PlayExplosionAnimation shows it on
		// death. RestoreEnemyForNextWave hides it again.
		NGUITools.SetActive(explosionAnimation.gameObject, false);
	}
	
	void OnDestroy()
	{
		movements.EvntShootProcess			-= ShootProcess;		
		movements.EvntPathCompleted			-= PathCompleted;
		movements.EvntChangeAnimationIdle 	-= ChangeAnimationToIdle;
		movements.EvntChangeAnimationWalk 	-= ChangeAnimationToWalk;
		// Clearing the delegate stops Health from calling back into this object once it is gone.
		healthEnemy.setDelegateNoHealth(null);
		muzzleFlash1 = null;
		muzzleFlash2 = null;
		beingHitParticleSystem = null;
		
		colliderBody = null;
		healthEnemy = null;
		explosionAnimation = null;
	}

	public override void RestartEnemy()
	{
		base.RestartEnemy();
		if(healthEnemy != null){
			healthEnemy.RestoreHealth();
		}
		RestoreEnemyForNextWave();
	}
	
	//Functions used for pooling
	public override void RemoveDeadEnemy()
	{
		// Removal schedules the restore after restoreEnemyTimeForNextWave seconds, so the pooled
		// enemy is ready for its next wave.
		TimerManager.StartTimer(restoreEnemyTimeForNextWave, RestoreEnemyForNextWave);
		EnemyDead();	
	}
	
	public void EnemyIsDead()
	{
		isAlive = false;
		shadowEnemiesScript.DisableShadow(true);
		// The mesh is hidden by moving it to a far-off local position rather than deactivating it.
		// RestoreEnemyForNextWave sets it back to Vector3.zero.
		renderMesh.localPosition = new Vector3(-1000f, -3500f, -3000f);
		
		EnableDeathEffect();
		PlayExplosionAnimation();
	}
	
	/// <summary>
	/// A collision death skips the explosion animation and goes straight to removal, then shows the
	/// explosion effect.
	/// </summary>
	public void EnemyIsDeadOnCollision()
	{
		RemoveDeadEnemy();
		EnableDeathEffect();
	}
	
	void RestoreEnemyForNextWave()
	{
		renderMesh.localPosition = Vector3.zero;
		NGUITools.SetActive(explosionAnimation.gameObject, false);
	}
	
	void RemoveHealth(int _valueHit)
	{
		if(healthEnemy != null){
			healthEnemy.RemoveHealth(_valueHit);	
		}
	}
	
	//check collision on SceneEnemies through script
	public override void EnableHitEffect(int _valueHit)
	{		
		// While currentWaypoint is 0 or 1, hits are ignored, so the enemy cannot be damaged as it
		// enters.
		if(isAlive && movements.currentWaypoint > 1)
		{
			RemoveHealth(_valueHit);
		}
	}
	
	public override void EnableHitEffect(int _valueHit, Vector3 theHitPoint, _BulletTypes bulletType)
	{	
		if(isAlive && movements.currentWaypoint > 1)
		{
			RemoveHealth(_valueHit);
			Vector3 hitEffectPos = new Vector3();
			hitEffectPos.x = theHitPoint.x;
			// The particles take x and z from the hit point, but their height is fixed at 0.2
			// above the enemy.
			hitEffectPos.y = tr.position.y + 0.2f;
			hitEffectPos.z = theHitPoint.z;
			beingHitParticleSystem.transform.position = hitEffectPos;
			beingHitParticleSystem.Play(true);			
			bodyMesh.renderer.material.SetColor("_Color", colorhits);
			// Each hit starts its own timer that sets the body back to white after hitTime
			// seconds.
			TimerManager.StartTimer(hitTime, ResetHitColorBody);	
			SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic1);
		}
	}
	
	void ResetHitColorBody()
	{
		bodyMesh.renderer.material.SetColor("_Color", Color.white);
	}
	
	void EnableDeathEffect()
	{	
		// The explosion is aimed at the next waypoint and uses initialSpeed, so it carries on
		// along the enemy's path.
		ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, 
		movements.initialSpeed, true);	
	}
	
	void PlayExplosionAnimation()
	{
		NGUITools.SetActive(explosionAnimation.gameObject, true);
		explosionAnimation.Play();
		// Death leads to removal after restoreEnemyTimeForNextWave, and removal waits that long
		// again before restoring. The mesh is therefore reset two intervals after death.
		TimerManager.StartTimer(restoreEnemyTimeForNextWave, RemoveDeadEnemy);
	}
	
	//shoot the enemy to the player
	public override void ShootProcess()
	{		
		if(primaryShoot.CanShoot()){	
			// Every shooting point is passed: one round fires the twin shots, a shower all four.
			primaryShoot.SetShootValues(ShootingPoint, ShootingPoint2, ShootingPoint3, ShootingPoint4, movements.movementSpeed);
			primaryShoot.ShootProcess();				
		}
	}
	//event shoot
	public override void HandleE_EvntPrimaryShootFired()
	{
		// Muzzle flashes only show at max quality and when both are assigned; the shot sound plays
		// either way.
		if(maxQualitySettings && muzzleFlash1 != null && muzzleFlash2 != null){
			muzzleFlash1.ActiveMuzzleFlash();
			muzzleFlash2.ActiveMuzzleFlash();
		}
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot1);
	}
	//event shoot
	public override void HandleE_EvntPrimaryShootCompleted()
	{
	}
	
	public override void UpdateEnemy()
	{
		base.UpdateEnemy();
		if(isAlive && !gameInPause){
			// Movement only advances while the enemy is alive and the game is not paused.
			movements.UpdateMovements(tr.position, tr, renderMesh);
		}
	}
	
	public override void PathCompleted(bool destroyAtendpath)
	{
		base.PathCompleted(destroyAtendpath);
		// Finishing the path resets the mesh and explosion animation the same way as a death does.
		RestoreEnemyForNextWave();
	}
	
	public override void ActivateEnemy()
	{
		// Health is refilled before base activation, so the enemy never comes back active with
		// leftover damage.
		healthEnemy.RestoreHealth();
		base.ActivateEnemy();
	}
}
