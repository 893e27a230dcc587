/*
 * A three-part enemy, made of a body and two wings, each with its own Health. It moves along a
 * waypoint path through Movements, shoots through primaryShoot, and checks bullets against
 * per-part hit points. Awake subscribes to Movements events, Start registers the no-health
 * callbacks and hit-tint blocks, and OnDestroy undoes both. Wings can be damaged at any time, but
 * the body only takes damage once both wing meshes have been removed, which happens 0.25 s after
 * each wing's health runs out. Part deaths set partDestroyed and start TimerManager timers for
 * cleanup and removal, and RestoreEnemyForNextWave resets all of this on activation, restart and
 * path completion.
 */
using UnityEngine;

public class EnemyDragonFly : BaseEnemy
{ 
	/// <summary>
	/// Passed to ExplosionManager.EnableExplosion for missile hits on any part and for the body's
	/// death explosion.
	/// </summary>
	public _typeExplosion explosionType = _typeExplosion.ExplosionSprites;
	public float timeToDisableExplosion = 0.8f;	

	/// <summary>
	/// Only flashed when maxQualitySettings is true and this reference is set.
	/// </summary>
	public MuzzleFlash muzzleFlash;

	/// <summary>
	/// body and bodyTail are tinted together on a body hit; bodyPart1 and bodyPart2 are the wing
	/// meshes hidden after their wing dies.
	/// </summary>
	public GameObject body;
	public GameObject bodyPart1;
	public GameObject bodyPart2;
	public GameObject bodyTail;

	public Health healthBody;
	public Health healthPartWings1;
	public Health healthPartWings2;

	/// <summary>
	/// Played at the hit point when the body is struck while the wings are still standing and the
	/// body cannot yet be damaged.
	/// </summary>
	public ParticleSystem hitEffectBody;

	/// <summary>
	/// The active state of a wing collider is that wing's alive flag: damage, hit-point tests and
	/// player contact checks all read activeSelf, and it is also the parent the wing explosion
	/// effect returns to.
	/// </summary>
	public GameObject colliderWings1;
	public GameObject colliderWings2;
	public GameObject colliderBody;

	/// <summary>
	/// Unparented while playing and reparented to their wing collider during cleanup.
	/// </summary>
	public ParticleSystem explosionEffectWings1;
	public ParticleSystem explosionEffectWings2;	
	/// <summary>
	/// Hidden at start and shown only when the body dies.
	/// </summary>
	public Animation explosionAnimation;

	/// <summary>
	/// Hidden on body death and shown again on restore; rotated only around the vertical axis.
	/// </summary>
	public Transform turretGun;
	public bool rotateTurretToPlayer;

	public float animationSpeed = 0.85f;
	/// <summary>
	/// Degrees per second, since it is scaled by Time.deltaTime as RotateTowards' maximum step.
	/// </summary>
	public float turretRotationSpeed = 50;

	public int megaBeamDamage = 1;

	/// <summary>
	/// colorhits is the tint shown for hitTime seconds before the part's renderer is set back to
	/// white.
	/// </summary>
	public Color colorhits = new Color();
	public float hitTime = 0.1f;

	/// <summary>
	/// Three blocks hold colorhits and one holds white, all under the colour property tagID, so
	/// tinting swaps a block instead of editing shared materials.
	/// </summary>
	MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();
	MaterialPropertyBlock materialProperty1 = new MaterialPropertyBlock();
	MaterialPropertyBlock materialProperty2 = new MaterialPropertyBlock();
	MaterialPropertyBlock materialPropertyWhite = new MaterialPropertyBlock();	

	/// <summary>
	/// Which part's explosion cleanup DisableTheExplosionEffect runs: 0 body, 1 first wing, 2
	/// second wing, -1 none pending.
	/// </summary>
	int partDestroyed = -1;	
		
	Movements movements;
	/// <summary>
	/// Incremented when a wing mesh is hidden. Body damage needs it to reach 2.
	/// </summary>
	int totalPartsDestroyed;
	/// <summary>
	/// Shared by all three parts, so only one hit tint and timer runs at a time for the whole
	/// enemy.
	/// </summary>
	bool hasBeenHit;

	/// <summary>
	/// Sample points tested against bullet positions in CheckBulletCollision, one array per part.
	/// </summary>
	public GameObject[] hitpointsBody;
	public GameObject[] hitpointsWing1;
	public GameObject[] hitpointsWing2;

	public override void Awake()
	{		
		// Base setup runs first; Movements must sit on the same GameObject, or GetComponent
		// returns null and the subscriptions below throw.
		base.Awake();

		movements = GetComponent<Movements>();
		movements.EvntShootProcess += ShootProcess;
		movements.EvntPathCompleted += PathCompleted;
		movements.EvntChangeAnimationIdle += ChangeAnimationToIdle;
		movements.EvntChangeAnimationWalk += ChangeAnimationToWalk;
	}

	public override void Start()
    {
		base.Start();

		// Filled here rather than at declaration because tagID comes from base setup.
		materialProperty.AddColor(tagID, colorhits);
		materialProperty1.AddColor(tagID, colorhits);
		materialProperty2.AddColor(tagID, colorhits);
		materialPropertyWhite.AddColor(tagID, Color.white);		

		// The clip named "Take 001" must exist on explosionAnimation, because its speed is set
		// here before the object is hidden until the body dies.
		explosionAnimation["Take 001"].speed = animationSpeed;
		explosionAnimation.gameObject.SetActive(false);

		// Each Health gets its own death handler, so the body and the two wings are destroyed
		// independently.
		healthBody.setDelegateNoHealth(PartDestroyedBody);
		healthPartWings1.setDelegateNoHealth(PartDestroyed1);
		healthPartWings2.setDelegateNoHealth(PartDestroyed2);
		
		// Stops the body hit particles and both wing explosions so nothing is playing at spawn.
		DisableAllHitEffects();
		DisableAllBodyEffects();

		partDestroyed = -1;
		totalPartsDestroyed = 0;
	}	

	void OnDestroy()
	{
		materialProperty = null;
		materialProperty1 = null;
		materialProperty2 = null;
		materialPropertyWhite = null;

		// Unsubscribing and clearing the Health callbacks stops Movements and the Health
		// components from calling back into this destroyed object.
		movements.EvntShootProcess -= ShootProcess;
		movements.EvntPathCompleted -= PathCompleted;
		movements.EvntChangeAnimationIdle -= ChangeAnimationToIdle;
		movements.EvntChangeAnimationWalk -= ChangeAnimationToWalk;

		healthBody.setDelegateNoHealth(null);
		healthPartWings1.setDelegateNoHealth(null);
		healthPartWings2.setDelegateNoHealth(null);

		muzzleFlash = null;

		colliderWings1 = null;
		colliderWings2 = null;
		colliderBody = null;

		body = null;
		bodyPart1 = null;
		bodyPart2 = null;

		healthBody = null;
		healthPartWings1 = null;
		healthPartWings2 = null;

		hitEffectBody = null;

		explosionEffectWings1 = null;
		explosionEffectWings2 = null;
		explosionAnimation = null;

		turretGun = null;
	}	

	public override void RestartEnemy()
	{
		// Base restart first, then every part, effect and counter is put back as on a fresh spawn.
		base.RestartEnemy();
		RestoreEnemyForNextWave();
	}

	//remove this enemy
	void RemoveThisDeadEnemy()
	{		
		// Reached from the 1.5 s timer started in PlayExplosionAnimation, 0.2 s after the 1.3 s
		// timer has hidden the explosion animation.
		EnemyDead();
	}	

	/// <summary>
	/// After base removal, all three healths are refilled so the enemy comes back with full parts.
	/// </summary>
	public override void RemoveDeadEnemy()
	{
		base.RemoveDeadEnemy();    
		
		healthBody.RestoreHealth();   	
		healthPartWings1.RestoreHealth();
		healthPartWings2.RestoreHealth();			 			
	}	

	void RestoreEnemyForNextWave()
	{        
		// Called from ActivateEnemy, RestartEnemy and PathCompleted; it clears the alive and
		// killed flags, and ActivateEnemy calls base.ActivateEnemy only after this runs.
		hasBeenHit = false;

		isAlive = false;
		wasKilled = false;

		// Running the explosion cleanup for each part value 0 to 2 hides the body's explosion, stops
		// the wing effects and puts them back under their colliders. They were unparented when the
		// wings exploded.
		for(int i = 0; i < 3; i ++)
		{
			partDestroyed = i;
			DisableTheExplosionEffect();
		}
		
		// Undoes PartDestroyedBody, which hid the turret.
		turretGun.gameObject.SetActive(true);
		movements.ResetValues();

		healthBody.RestoreHealth();   	
		healthPartWings1.RestoreHealth();
		healthPartWings2.RestoreHealth();

		// partDestroyed must be set back to -1 after the loop, so that a pending
		// DisableTheExplosionEffectOfPart timer does nothing.
		partDestroyed = -1;
		totalPartsDestroyed = 0;

		// Shows the wing meshes and re-enables their colliders, which makes the wings damageable
		// and collidable again.
		bodyPart1.SetActive(true);
		bodyPart2.SetActive(true);
		
		colliderWings1.SetActive(true);
		colliderWings2.SetActive(true);

		// Brings the mesh back from the far-off position that PartDestroyedBody moved it to.
		renderMesh.localPosition = new Vector3(0, -0.2f, 0);
	}

	//When the damage is too much to the body, the enemy dies
	void PartDestroyedBody()
	{	
		// Setting isAlive false at once stops all hit handlers, bullet tests, movement and contact
		// damage. The mesh is moved far away instead of being deactivated.
		isAlive = false;		
		shadowEnemiesScript.DisableShadow(true);
		renderMesh.localPosition = new Vector3(-3000, -4500, -4500);

		turretGun.gameObject.SetActive(false);

		// The delayed cleanup of part 0 hides the explosion animation. The body explosion is
		// handled by ExplosionManager with its own timeout.
		partDestroyed = 0;	
		
		// The explosion starts at the current position, aimed toward the next waypoint at the
		// path's initial speed.
		EnableExplosionEffectForBody();

		PlayExplosionAnimation();	
		primaryShoot.DisableShoot();

		// Part 0 cleanup hides the explosion animation at 1.3 s, before removal at 1.5 s.
		TimerManager.StartTimer(1.3f, DisableTheExplosionEffectOfPart, 0);		
	}	

	void PlayExplosionAnimation()
	{
		explosionAnimation.gameObject.SetActive(true);
		explosionAnimation.Play();

		// Removal is tied to the animation starting, so the enemy is removed 1.5 s after the body
		// dies.
		TimerManager.StartTimer(1.5f, RemoveThisDeadEnemy);
	}

	//When the damage is too much to the wing, the enemy wing is destroyed
	void PartDestroyed1()
	{		
		// Each cleanup timer carries its own part, so both wings breaking close together are each
		// cleaned up.
		partDestroyed = 1;
		
		// Plays the wing explosion and then detaches it, so it stays where the wing broke while
		// the enemy keeps moving.
		EnableExplosionEffectForWing1();
		// Turning off the collider right away stops any further damage, bullet tests and player
		// contact on this wing during the 0.25 s before the mesh hides.
		colliderWings1.SetActive(false);

		// The mesh hides after 0.25 s, which is also when the wing counts toward unlocking body
		// damage; the effect is reattached after 1.2 s.
		TimerManager.StartTimer(0.25f, RemoveDestroyedWing1);
		TimerManager.StartTimer(1.2f, DisableTheExplosionEffectOfPart, 1);		
	}

	//When the damage is too much to the wing, the enemy wing is destroyed
	void PartDestroyed2()
	{		
		// Same sequence as the first wing, with its own collider, mesh and timer payload of 2.
		partDestroyed = 2;
		
		EnableExplosionEffectForWing2();
		colliderWings2.SetActive(false);

		TimerManager.StartTimer(0.25f, RemoveDestroyedWing2);
		TimerManager.StartTimer(1.2f, DisableTheExplosionEffectOfPart, 2);
	}	

	void RemoveDestroyedWing1()
	{ 
		bodyPart1.SetActive(false);
		// Once both wings have run this, the count is 2 and EnableHitEffectBody starts applying
		// damage.
		totalPartsDestroyed++;
	}

	void RemoveDestroyedWing2()
	{ 
		bodyPart2.SetActive(false);
		totalPartsDestroyed++;
	}
	
	void ResetHitColorBody()
	{
		// A timer callback hitTime seconds after a body tint; clearing the shared flag lets the
		// next hit on any part tint again.
		hasBeenHit = false;

		body.renderer.SetPropertyBlock(materialPropertyWhite);
		bodyTail.renderer.SetPropertyBlock(materialPropertyWhite);	
	}

	void ResetHitColorWing1()
	{
		// Restores the first wing's colour and clears the shared flag.
		hasBeenHit = false;
		bodyPart1.renderer.SetPropertyBlock(materialPropertyWhite);		
	}

	void ResetHitColorWing2()
	{
		// Restores the second wing's colour and clears the shared flag.
		hasBeenHit = false;
		bodyPart2.renderer.SetPropertyBlock(materialPropertyWhite);		
	}

	//-----------------------------------------------------
	//HIT
	//called when receive hit, if lifebody == 0, Destroy part
	public void EnableHitEffectBody(int _valueHit, Vector3 theHitPoint, _BulletTypes bulletType)
	{
		// Before both wings are gone, body hits only play particles and sounds and deal no damage.
		// Damage is picked from the player's current weapon, not from bulletType, and any other
		// weapon deals none.
		if(isAlive)
		{
			//enable body hit effect
			if(totalPartsDestroyed >= 2)
			{
				switch(thePlayer.GetCurrentWeapon())
				{		
					case _BulletTypes._machineGun:
                        // Machine-gun damage scales with weapon power, and the product is cast to
                        // int, which truncates. For example, if damageValueFor2Bullets were 0.5, a
                        // hit of 3 at power 2 removes (int)1.5 = 1. Powers 3 and 4 share a
                        // multiplier, and other powers deal the plain value.
                        switch (thePlayer.GetCurrentWeaponPower())
                        {
                            case 1:
                                healthBody.RemoveHealth(_valueHit);
                            break;

                            case 2:
                                healthBody.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor2Bullets));
                            break;

                            case 3:
                                healthBody.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                                break;

                            case 4:
                                healthBody.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            default:
                                healthBody.RemoveHealth(_valueHit);
                            break;                         
                        }                       
                    break;                   

                    case _BulletTypes._3wayPlayer:
                    case _BulletTypes._3wayPlayer1:
                        // For the 3-way weapons, secondary power 2 uses the three-or-more
                        // multiplier; power 1 and every other value deal the plain hit.
                        switch (thePlayer.GetCurrentSecondaryWeaponPower())
                        {
                            case 1:
                                healthBody.RemoveHealth(_valueHit);
                            break;

                            case 2:
                                healthBody.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            default:
                                healthBody.RemoveHealth(_valueHit);
                            break;
                        }
                    break;

					default:			
					break;
				}				
				
				//if the health <= 0 remove body enable dead body	
				if(healthBody.GetHealth() <= 0)
				{
					SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
				}
				else
				{
					// A missile hit that doesn't kill adds a world explosion through
					// ExplosionManager.
					if(bulletType == _BulletTypes._missileBullet)
					{
						SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
						ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position,
						    movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);												
					}

					//set hit effect for body	
					if(!hasBeenHit)
					{
						hasBeenHit = true;

						body.renderer.SetPropertyBlock(materialProperty);
						bodyTail.renderer.SetPropertyBlock(materialProperty);

						TimerManager.StartTimer(hitTime, ResetHitColorBody);

						SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic1);
					}				
				}				
			}
			else
			{
				//when part was not destroyed yet, just set hit effect for body
				Vector3 newPos;
				// The particle is placed at the bullet's x and z, 0.2 above the body collider's
				// height.
				newPos.x = theHitPoint.x;	
				newPos.y = colliderBody.transform.position.y + 0.2f;
				newPos.z = theHitPoint.z;

				hitEffectBody.transform.position = newPos;
	
				hitEffectBody.Play(true);
				if(bulletType == _BulletTypes._missileBullet)
				{
					SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
					ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position,
					    movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);
				}
				else
				{
					SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
				}                           
			}
		}
	}

	//called when receive hit, if lifebody == 0, Destroy part
	public void EnableHitEffectPart1(int _valueHit, Vector3 theHitPoint, _BulletTypes bulletType)
	{
		//enable hit body effect
		if(isAlive)	
		{
			// A wing is hit only while its collider is active, and its damage does not wait on any
			// other part, unlike the body.
			if(colliderWings1.activeSelf)
			{
				// Same damage table as the body: machine-gun power 2 uses the two-bullet
				// multiplier, powers 3 and 4 the three-or-more one, and 3-way power 2 also uses
				// the three-or-more one.
				switch(thePlayer.GetCurrentWeapon())
				{		
					case _BulletTypes._machineGun:
                        switch (thePlayer.GetCurrentWeaponPower())
                        {
                            case 1:
                                healthPartWings1.RemoveHealth(_valueHit);
                                break;

                            case 2:
                                healthPartWings1.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor2Bullets));
                            break;

                            case 3:
                                healthPartWings1.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                                break;

                            case 4:
                                healthPartWings1.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            default:
                                healthPartWings1.RemoveHealth(_valueHit);
                            break;                            
                        }
                    break;                    

                    case _BulletTypes._3wayPlayer:
                    case _BulletTypes._3wayPlayer1:
                        switch (thePlayer.GetCurrentSecondaryWeaponPower())
                        {
                            case 1:
								healthPartWings1.RemoveHealth(_valueHit);
                            break;

                            case 2:
								healthPartWings1.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            default:
								healthPartWings1.RemoveHealth(_valueHit);
                            break;
                        }
                    break;

					default:			
					break;
				}			

				// A killing blow only plays a sound; a non-fatal blow may add a missile explosion
				// and a tint.
				if(healthPartWings1.GetHealth() <= 0)
				{
					SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
				}
				else
				{
					if(bulletType == _BulletTypes._missileBullet)
					{
						SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
						ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position,
						    movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);												
					}

					if(!hasBeenHit)
					{
						hasBeenHit = true;
						bodyPart1.renderer.SetPropertyBlock(materialProperty1);

						TimerManager.StartTimer(hitTime, ResetHitColorWing1);
						SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
					}				
				}			
			}
		}
	}

	public void EnableHitEffectPart2(int _valueHit, Vector3 theHitPoint, _BulletTypes bulletType)
	{
		//enable hit body effect
		if(isAlive)		
		{	
			// Mirrors EnableHitEffectPart1 for the second wing, its health, mesh and property
			// block.
			if(colliderWings2.activeSelf)
			{
				switch(thePlayer.GetCurrentWeapon())
				{		
					case _BulletTypes._machineGun:
                        switch (thePlayer.GetCurrentWeaponPower())
                        {
                            case 1:
                                healthPartWings2.RemoveHealth(_valueHit);
                            break;

                            case 2:
                                healthPartWings2.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor2Bullets));
                            break;

                            case 3:
                                healthPartWings2.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            case 4:
                                healthPartWings2.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            default:
                                healthPartWings2.RemoveHealth(_valueHit);
                            break;                            
                        }                        
                    break;                    

                    case _BulletTypes._3wayPlayer:
                    case _BulletTypes._3wayPlayer1:
                        switch (thePlayer.GetCurrentSecondaryWeaponPower())
                        {
                            case 1:
								healthPartWings2.RemoveHealth(_valueHit);
                            break;

                            case 2:
								healthPartWings2.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                            break;

                            default:
								healthPartWings2.RemoveHealth(_valueHit);
                            break;
                        }
                    break;

					default:			
					break;
				}
				
				// Same handling as the first wing for killing and non-fatal blows.
				if(healthPartWings2.GetHealth() <= 0)
				{
					SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
				}
				else
				{
					if(bulletType == _BulletTypes._missileBullet)
					{
						SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
						ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position,
						    movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);												
					}

					if(!hasBeenHit)
					{
						hasBeenHit = true;
						bodyPart2.renderer.SetPropertyBlock(materialProperty2);

						TimerManager.StartTimer(hitTime, ResetHitColorWing2);
						SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
					}						
				}			
			}
		}
	}	
	
	public override void EnableHitEffect(int _valueHit)
	{
		// Hits all three parts with the machine-gun type. The wings go first, but a wing killed
		// here cannot unlock body damage in the same call, because the count only rises 0.25 s
		// later.
		EnableHitEffectPart1(_valueHit, Vector3.zero, _BulletTypes._machineGun);
		EnableHitEffectPart2(_valueHit, Vector3.zero, _BulletTypes._machineGun);
		EnableHitEffectBody(_valueHit, Vector3.zero, _BulletTypes._machineGun);
	} 	

	//-----------------------------------------------------
	//EXPLOSIONS	
	void DisableAllHitEffects()
	{
		// Called from Start so the body hit particles are idle at spawn.
		hitEffectBody.Stop(true);
	}

	void DisableAllBodyEffects()
	{		
		// Called from Start so both wing explosions are idle at spawn.
		explosionEffectWings1.Stop(true);
		explosionEffectWings2.Stop(true);
	}

	void EnableExplosionEffectForWing1()
    {		
		explosionEffectWings1.Play(true);
		// Detached after Play so the effect stays in world space; DisableTheExplosionEffect
		// reattaches it.
		explosionEffectWings1.transform.parent = null;
    }

	void EnableExplosionEffectForWing2()
    {		
		explosionEffectWings2.Play(true);
		// Same as the first wing, for the second wing's effect.
		explosionEffectWings2.transform.parent = null;
    }		

	void EnableExplosionEffectForBody()
	{
		// Uses the same ExplosionManager call as missile hits, with the boss explosion sound.
		ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position,
		    movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);

		SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionEnemyBoss);
	}	

	// A pending cleanup does nothing once the enemy has been restored (-1).
	void DisableTheExplosionEffectOfPart(TimerCallBackData data)
	{
		if(partDestroyed != -1)
		{
			// The timer's payload replaces partDestroyed, so each timer cleans its own part. For
			// example, if the first wing dies at 0 s and the second at 0.5 s, partDestroyed is 2
			// when the first timer fires at 1.2 s, and the payload of 1 sets it back to 1.
			partDestroyed = (int)data.dataCallback[0];
			DisableTheExplosionEffect();
		}
	}

	void DisableTheExplosionEffect()
	{				
		// -1 (nothing pending) does nothing.
		switch(partDestroyed)
		{
			case 0:
				explosionAnimation.gameObject.SetActive(false);
			break;

			case 1:				
				explosionEffectWings1.Stop(true);				
				// Reattaching and zeroing the local position puts the effect back at its wing,
				// ready for the next time that wing explodes.
				explosionEffectWings1.transform.parent = colliderWings1.transform;
				explosionEffectWings1.transform.localPosition = Vector3.zero;
			break;

			case 2:		
				explosionEffectWings2.Stop(true);		
				explosionEffectWings2.transform.parent = colliderWings2.transform;
				explosionEffectWings2.transform.localPosition = Vector3.zero;
			break;			

			default:
			break;
		}		
	}	
	
	public override void UpdateEnemy()
	{
		base.UpdateEnemy();

		// Nothing moves, collides or aims while paused or after the body dies.
		if(!gameInPause)
		{
			if(isAlive)
			{
				//Check the enemy movement
				movements.UpdateMovements(tr.position, tr, renderMesh);				

				// The body and each surviving wing are checked separately with a radius of 1.3, so
				// touching two parts in one frame applies contact damage twice.
				if(CheckCollisionWithPlayer(thePlayer.GetPlayerPosition(), colliderBody.transform.position, 1.3f ))
				{
					thePlayer.EnableHitEffect(damageOnCollision);
				}

				if(colliderWings1.activeSelf)
				{
					if(CheckCollisionWithPlayer(thePlayer.GetPlayerPosition(), colliderWings1.transform.position, 1.3f ))
					{
						thePlayer.EnableHitEffect(damageOnCollision);
					}
				}		

				if(colliderWings2.activeSelf)
				{
					if(CheckCollisionWithPlayer(thePlayer.GetPlayerPosition(), colliderWings2.transform.position, 1.3f ))
					{
						thePlayer.EnableHitEffect(damageOnCollision);
					}
				}

				//Turret gun to player
				if(rotateTurretToPlayer)
				{
					Quaternion _lookRotation;
					Vector3 _direction;

					//find the vector pointing from our position to the target
					_direction = (thePlayer.transform.position - turretGun.position);
					// The height difference is dropped so the turret only turns around the
					// vertical axis.
					_direction.y = 0;

					//create the rotation we need to be in to look at the target
					_lookRotation = Quaternion.LookRotation(_direction);

					//rotate us over time according to speed until we are in the required rotation					
					turretGun.rotation = Quaternion.RotateTowards(turretGun.rotation, _lookRotation, turretRotationSpeed * Time.deltaTime);
				}
			}
		}
	}	

	//-----------------------------------------------------
	//SHOOTING
	//Main Shooting function
	public override void ShootProcess()
	{	
		// Called by the Movements shoot event subscribed in Awake, and fires only when
		// primaryShoot allows it, passing the current movement speed.
		if(primaryShoot.CanShoot())
		{		
			primaryShoot.SetShootValues(ShootingPoint, null, movements.movementSpeed);
			primaryShoot.ShootProcess();
		}
	}
	
	public override void HandleE_EvntPrimaryShootFired()
	{
		// The muzzle flash needs both the quality flag and a set reference; the shoot sound always
		// plays.
		if(maxQualitySettings == true && muzzleFlash != null)
		{		
			muzzleFlash.ActiveMuzzleFlash();
		}

		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot1);
	}
	
	//-----------------------------------------------------
	//Collision
	public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		// Returns 3 when a hit point matches and 0 otherwise, including when the enemy is dead.
		if(isAlive)
		{	
			// Tests run on the y = 0 plane using squared distances against sqrDetectionRadius.
			bulletPos.y = 0;

			//body hit points
			for(int i = 0; i < hitpointsBody.Length; i ++)
			{
				// Each point is shifted in x by the player's height minus its own height. For
				// example, a point at (5, 2, 7) with the player at y 10 maps to (-3, 0, 7).
				Vector3 hitPos = new Vector3(hitpointsBody[i].transform.position.x - (thePlayer.GetPlayerPosition().y - hitpointsBody[i].transform.position.y),	0,	hitpointsBody[i].transform.position.z);
				
				Vector3 diff = bulletPos - hitPos;
				if(diff.sqrMagnitude < sqrDetectionRadius)
				{						
					// Body points are tested first and the first match wins. They are tested even
					// while the wings stand, where the body handler only plays particles.
					EnableHitEffectBody(hitValue, bulletPos, bulletType);
					return 3;
				}						
			}

			//wing1 hit points
			if(colliderWings1.activeSelf)
			{
				for(int i = 0; i < hitpointsWing1.Length; i ++)
				{
					Vector3 hitPos = new Vector3(hitpointsWing1[i].transform.position.x - (thePlayer.GetPlayerPosition().y - hitpointsWing1[i].transform.position.y),	0,	hitpointsWing1[i].transform.position.z);
					
					Vector3 diff = bulletPos - hitPos;
					if(diff.sqrMagnitude < sqrDetectionRadius)
					{						
						EnableHitEffectPart1(hitValue, bulletPos, bulletType);
						return 3;
					}						
				}
			}

			//wing2 hit points
			if(colliderWings2.activeSelf)
			{
				for(int i = 0; i < hitpointsWing2.Length; i ++)
				{
					Vector3 hitPos = new Vector3(hitpointsWing2[i].transform.position.x - (thePlayer.GetPlayerPosition().y - hitpointsWing2[i].transform.position.y),	0,	hitpointsWing2[i].transform.position.z);
					
					Vector3 diff = bulletPos - hitPos;
					if(diff.sqrMagnitude < sqrDetectionRadius)
					{						
						EnableHitEffectPart2(hitValue, bulletPos, bulletType);
						return 3;
					}						
				}
			}
		}
		
		return 0;
	}	

	//-----------------------------------------------------
	//PATH
	//Called by the movement class if the enemy arrives at the end of the path
	public override void PathCompleted(bool destroyAtendpath)
	{
		// Base handling first; then the enemy is reset so it can be reused in a later wave.
		base.PathCompleted(destroyAtendpath);
		RestoreEnemyForNextWave();
	}

	public override void ActivateEnemy()
	{
		//recover the enemy values
		RestoreEnemyForNextWave();
		
		// The enemy is restored before base activation, and only then placed on its path.
		base.ActivateEnemy();

		//get the waypoint 0		
		tr.position = movements.assignedPathWP.GetWaypointByID(0).position;
		int lookToWaypoint = 0;
	
		// Faces waypoint 1 when the path has more than one waypoint, otherwise waypoint 0.
		if(movements.wayPointCount > 1)
		{
			lookToWaypoint = 1;
		}

		Vector3 _direction = (movements.assignedPathWP.GetWaypointByID(lookToWaypoint).position - tr.position);		
		tr.rotation = Quaternion.LookRotation(_direction);

		//init the waypoint
		lookToWaypoint = 0;
		movements.ResetValues();
		// The enemy was just placed at waypoint 0, so this difference is Vector3.zero at this
		// point.
		movements.movementDirection = tr.position - movements.assignedPathWP.GetWaypointByID(lookToWaypoint).position;
	}

	//-----------------------------------------------------
	//Path
	public override void AssignPath(WaypointsManager newPath)
	{
		// Forwards with the enemy's current waveID.
		AssignPath(newPath, waveID);
	}

	public override void AssignPath(WaypointsManager newPath, int waveValue)
	{
		base.AssignPath(newPath, waveValue);

		// After base assignment, Movements receives the path and the mesh's current local
		// rotation.
		movements.SetMovementValues(newPath, renderMesh.localRotation);
	}
}
