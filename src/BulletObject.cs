/*
 * Wraps a bullet GameObject as a reusable projectile. InitBullet must run first. It caches the
 * transform, camera and child effects, and records the speed, lifetime and health that every later
 * reset restores. ShootBullet activates the bullet, places it and picks a travel direction from
 * BulletType. The owner then calls UpdateBullet each frame, or UpdateBulletMissile for homing
 * shots. Movement either runs down lifeTime or checks the camera viewport, and removal parks the
 * object far away. Hits arrive through EnableHitEffect or the BulletDead methods, and both reset
 * paths raise EvntBulletDead with uniqueID once the bullet is free again.
 */
using UnityEngine;
using System.Collections.Generic;


public class BulletObject  {
	public float speed = 10;
	public float lifeTime = 1.5f;
	public int damagePerHit = 10;	
	public float spreadFactor = 0.5f;
		/// <summary>
		/// Snapshots taken at the end of InitBullet. Each reset restores speed and lifeTime from
		/// them, because ShootBullet adds to speed and movement counts lifeTime down.
		/// </summary>
		private float initialSpeed;
		private float initialLifeTime;
		public _BulletTypes BulletType;



		/// <summary>
		/// Gates both movement methods. ShootBullet sets it and each reset clears it, so an idle
		/// bullet neither moves nor ages.
		/// </summary>
		private bool  startLifeDecreasing;
		private bool  isAlive;
		/// <summary>
		/// True between a delayed death call and the timed RemoveBulletDead. It blocks a second
		/// delayed death and keeps the bullet out of reuse during that window.
		/// </summary>
		private bool deadWithDelay;
		/// <summary>
		/// The healthBullet value seen at InitBullet, written back on every reset.
		/// </summary>
		private float  initialBulletHealth;
		
		
		/// <summary>
		/// Travel vector chosen by ShootBullet. Spread offsets are added without renormalising, so
		/// they change its length as well as its heading.
		/// </summary>
		private Vector3 direction = Vector3.zero;
		/// <summary>
		/// Parking position that InitBullet sets and each reset moves the bullet to.
		/// </summary>
		private Vector3 outsidePos = Vector3.zero;
		/// <summary>
		/// For missiles, false means the enemy lists are searched on the next update. It starts
		/// true and resets restore true, so only a ShootBullet of a missile triggers a search.
		/// </summary>
		private bool targetFound = true;
		
		public ParticleSystem beingHitParticleSystem;
	
		private Transform shotPlaneRender;
		private bool isExploding;
		
		//Animation
		private Animation animationComponent;
		/// <summary>
		/// Missile target state. One of the two references holds the chosen target, and the four
		/// flags record which kind of list it came from, which selects the steering branch in
		/// BulletMovementMissiles.
		/// </summary>
		private MonoBehaviour closestChildEnemyTrackedByMissile;
		private BaseEnemy closestEnemyTrackedByMissile;
		private bool foundEnemy;
		private bool foundChildEnemy;
		private bool foundEnemyGround;
		private bool foundChildEnemyGround;
		
		private Transform bulletTransform;
		
		private GameObject bulletGO;
		//CAMERA
		public AnimationFrames explosionMissile;
		
		private Camera the3DCamera;
		
		public int uniqueID;

	public System.Action<int> EvntBulletDead;
		
		
		/// <summary>
		/// Local Euler tilt given to the shot plane of player bullets.
		/// </summary>
		Vector3 playerBulletRotation = new Vector3(55,0,0);
		
		
		
		//PROPERTIES
		public float healthBullet { get; set; }

		//GENERAL FUNCTIONS
		public void InitBullet(GameObject theBulletGO)
		{
				// Every other method relies on the references cached here, so this call must come
				// before any of them.
				the3DCamera = Camera.main;
				outsidePos= new Vector3(-3000,-4000, -3000);
				
				bulletGO = theBulletGO;
				bulletTransform = theBulletGO.transform;
				
				
				// May stay null if there is no child named shot; SetBulletProperties replaces it
				// anyway.
				shotPlaneRender = bulletTransform.Find("shot");
				
				
				Transform childAnim = bulletTransform.FindChild("AnimatedMesh");
				
				if(childAnim != null)
				{
					 animationComponent = childAnim.GetComponent<Animation>();
					 if(animationComponent != null)
					 {
						// Plays the named clip at 0.35 of normal speed, but only when both the
						// child and its Animation component exist.
						animationComponent["Take 001"].speed = 0.35f;
					 }
				}
				
					
				// The bomb and green-ship types look up a hit particle system and an explosion
				// sprite and keep both stopped or hidden. They need children named Hit and
				// Explosion, and BulletType must already hold its final value when this runs.
				switch(BulletType)
				{
					case _BulletTypes._bombWorm:
						{
							Transform childHit = bulletTransform.FindChild("Hit");
							 beingHitParticleSystem = childHit.GetComponent<ParticleSystem>();
							
							if(beingHitParticleSystem != null)
							{
								beingHitParticleSystem.Stop();
							}
							
							 Transform explosionTransform = bulletTransform.FindChild("Explosion");
							 Transform childExplosion = explosionTransform.FindChild("planeExplosion");
							
							if(childExplosion != null)
							{
								explosionMissile = childExplosion.GetComponent<AnimationFrames>();
		
							if(explosionMissile != null)
							{
								// Hides the Explosion node, the sprite's parent, until a
								// detonation shows it.
								explosionMissile.transform.parent.gameObject.SetActive(false);
							}
						}
						}
						break;
					case _BulletTypes._bombBrainBug:
						{
							Transform childHit = bulletTransform.FindChild("Hit");
							 beingHitParticleSystem = childHit.GetComponent<ParticleSystem>();
							
							if(beingHitParticleSystem != null)
							{
								beingHitParticleSystem.Stop();
							}
							
							 Transform explosionTransform = bulletTransform.FindChild("Explosion");
							 Transform childExplosion = explosionTransform.FindChild("planeExplosion");
							
							if(childExplosion != null)
							{
								explosionMissile = childExplosion.GetComponent<AnimationFrames>();
		
							if(explosionMissile != null)
							{
								explosionMissile.transform.parent.gameObject.SetActive(false);
							}
						}
						}
						break;
					case _BulletTypes._greenShip:
						{
							Transform childHit = bulletTransform.FindChild("Hit");
							 beingHitParticleSystem = childHit.GetComponent<ParticleSystem>();
							
							if(beingHitParticleSystem != null)
							{
								beingHitParticleSystem.Stop();
							}
							
							 Transform explosionTransform = bulletTransform.FindChild("Explosion");
							 Transform childExplosion = explosionTransform.FindChild("planeExplosion");
							
							if(childExplosion != null)
							{
								explosionMissile = childExplosion.GetComponent<AnimationFrames>();
		
							if(explosionMissile != null)
							{
								explosionMissile.transform.parent.gameObject.SetActive(false);
							}
						}
						}
						break;
						default:
						break;
					
				}
				
				// Whatever healthBullet, lifeTime and speed hold at this point become the values
				// every reset returns to.
				initialBulletHealth = healthBullet;
				bulletTransform.rotation = Quaternion.identity;
				
				initialLifeTime = lifeTime;
				initialSpeed = speed;
		}
		
		//SET
		public void SetBulletProperties(BulletDefinition bulletdefinition, Transform transformBullet)
		{
			// Copies the definition's stats and swaps in a new visual. The old one is detached,
			// and the given transform is parented to the bullet at its local origin.
			damagePerHit = bulletdefinition.damage;
			lifeTime = bulletdefinition.lifetime;
			speed = bulletdefinition.speed;
			spreadFactor = bulletdefinition.spreadFactor;
			BulletType = bulletdefinition.bulletType;
			
			if(shotPlaneRender != null)
			{
				shotPlaneRender.parent=null;
			}
			shotPlaneRender = transformBullet;
			shotPlaneRender.parent = bulletTransform;
			shotPlaneRender.localPosition = Vector3.zero;
			
			
		}
		
		
		//GET
		public bool GetBulletDeadWithDelay()
		{
			return deadWithDelay;
		}
		
		public Transform ReturnBulletTransform()
		{
			return bulletTransform;
		}
		
		
		public Vector3 ReturnBulletPosition()
		{
			return bulletTransform.position;
		}
		
		
		public bool GetBulletAlive()
		{
			return isAlive;
		}
	
		public void SetBulletAlive(bool alive)
		{
			isAlive = alive;
		}
	
	
		


		
		
		//PUBLIC FUNCTIONS
		
		
		public bool isBulletReadyToShoot()
		{
		
			// Free only when the bullet is neither alive nor inside a delayed-death window. A
			// bullet waiting its 0.15 or 0.08 seconds is therefore not reusable yet.
			if(!isAlive && !deadWithDelay)
			{
				
			return true;
			}
			return false;
		}
	
		public bool BulletIsDeadWithDelay()
		{
			return deadWithDelay;
		}
		
		public void UpdateBullet()
		{
			BulletMovement();
		}
		
		
			
		public void UpdateBulletMissile(ref BetterList<BaseEnemy> enemiesList, ref BetterList<BaseEnemy> groundEnemiesList)
		{
			// The ref lists are only read and searched, never modified.
			BulletMovementMissiles(ref enemiesList, ref groundEnemiesList);
		}


		public void EnableHitEffect(float _damage, Vector3 _position, _BulletTypes bulletType)
		{
		// Damage is subtracted before the test, so health that reaches zero or below kills. For
		// example, health 20 dies on the second hit of 10. The isAlive check stops later hits from
		// killing an already reset bullet again.
		healthBullet -= _damage;
		if(beingHitParticleSystem != null)
		{
		// Moves the hit particles to the hit's z, 0.1 above the bullet, keeping their own x.
		beingHitParticleSystem.transform.position = new Vector3(beingHitParticleSystem.transform.position.x, bulletTransform.position.y + 0.1f,_position.z);
			beingHitParticleSystem.Play();
		
		}
		
		// Every branch applies the same death test, so the passed type does not change the result.
		switch(bulletType)
		{
			case _BulletTypes._standard:
				if(healthBullet <=0 && isAlive)
				{
					BulletDead(_position);
				}
				
			break;
			
			case _BulletTypes._missileBullet:
			
				if(healthBullet <=0 && isAlive)
				{
					BulletDead(_position);
				}
			
				
			break;
			
			
			default:
				if(healthBullet <=0 && isAlive)
				{
					BulletDead(_position);
				}
			break;
		}
	}
	
	
	public void ShootBullet(Vector3 _positionToShoot, Quaternion faceRotation, float bulletSpeed)
	{
	
		// Clears any leftover explosion state, then shows the object and sets its pose before
		// choosing a direction.
		isExploding = false;
		bulletGO.SetActive(true);
		bulletTransform.rotation = Quaternion.identity;

		bulletTransform.localRotation = faceRotation;
		bulletTransform.position = _positionToShoot;
		
		// Adds the shooter's speed on top of the base speed; initialSpeed undoes this on removal.
		speed = speed+bulletSpeed;
		startLifeDecreasing =  true;
		
		isAlive = true;
		deadWithDelay = false;
		
		float randomOffset = 0;
		
		// Enemy and player straight shots drop y to stay flat. Missiles start along the right
		// axis. Spread types add one random offset in [-spreadFactor, spreadFactor] to both x and
		// z. Shots that use LookAt turn their plane to face the main camera.
		switch(BulletType)
		{
			case _BulletTypes._enemyBullet:
				direction.x = bulletTransform.forward.x;
				direction.y = 0;
				direction.z = bulletTransform.forward.z;
				shotPlaneRender.LookAt(Camera.main.transform);
				break;
			case _BulletTypes._enemyGroundBullet:
				direction.x = bulletTransform.forward.x;
				direction.y = bulletTransform.forward.y;
				direction.z = bulletTransform.forward.z;
				shotPlaneRender.LookAt(Camera.main.transform);
				break;
			case _BulletTypes._missileBullet:
				foundEnemy = false;
				foundChildEnemy = false;
				// With targetFound false, the next missile update searches for a target.
				targetFound = false;
				foundEnemyGround = false;
				foundChildEnemyGround = false;
				direction.x = bulletTransform.right.x;
				direction.y = bulletTransform.right.y;
				direction.z = bulletTransform.right.z;
				break;
			case _BulletTypes._machineGun:
			
				direction.x = bulletTransform.forward.x;
				direction.y = 0;
				direction.z = bulletTransform.forward.z;
				shotPlaneRender.localEulerAngles = playerBulletRotation;
				break;
			case _BulletTypes._3wayPlayer:
			case _BulletTypes._3wayPlayer1:
				direction.x = bulletTransform.forward.x;
				direction.y = 0;
				direction.z = bulletTransform.forward.z;
				shotPlaneRender.localEulerAngles = playerBulletRotation;
				break;
			case _BulletTypes._3wayBulletTurretSpray:
			case _BulletTypes._3wayBulletSpray:
				randomOffset = Random.Range(-spreadFactor, spreadFactor);
				direction.x = bulletTransform.forward.x+randomOffset;
				direction.y = bulletTransform.forward.y;
				direction.z = bulletTransform.forward.z+randomOffset;
				shotPlaneRender.LookAt(Camera.main.transform);
				break;
			case _BulletTypes._bombWorm:
			case _BulletTypes._bombBrainBug:
				// Recalls any explosion still showing from the previous shot. This dereferences
				// explosionMissile, so these types need the explosion found in InitBullet.
				DisableExplosionEffect();
				direction.x = bulletTransform.forward.x;
				direction.y = bulletTransform.forward.y;
				direction.z = bulletTransform.forward.z;
				
				 // The integer overload returns 0 to 69, and the same value tilts both the y and z
				 // axes of the bomb mesh.
				 randomOffset = Random.Range(0,70);
				animationComponent.transform.localRotation = Quaternion.Euler(new Vector3(0, randomOffset, randomOffset));
				animationComponent.Play();
				break;
			case _BulletTypes._greenShip:
				DisableExplosionEffect();
				randomOffset = Random.Range(-spreadFactor, spreadFactor);
				direction.x = bulletTransform.forward.x+randomOffset;
				direction.y = bulletTransform.forward.y;
				direction.z = bulletTransform.forward.z+randomOffset;
				break;
			case _BulletTypes._acidEnemy:
			case _BulletTypes._acidEnemy2:
				direction.x = bulletTransform.forward.x;
				direction.y = bulletTransform.forward.y;
				direction.z = bulletTransform.forward.z;
				break;
			default:
				direction.x = bulletTransform.forward.x;
				direction.y = bulletTransform.forward.y;
				direction.z = bulletTransform.forward.z;
				shotPlaneRender.LookAt(Camera.main.transform);
				break;
		}
	}
	
	
	//PRIVATE FUNCTIONS
	
	private void BulletMovement()
	{
	// Only a shot bullet moves; after a reset nothing happens until the next ShootBullet.
	if(startLifeDecreasing)
	{
		switch(BulletType)
		{
			case _BulletTypes._bombWorm:
				
				// Bombs slow by 0.9 units per second until stopped; at speed 10 that is about 11
				// seconds, while their lifetime runs down.
				if(speed >0)
				{
					bulletTransform.position += direction * speed * Time.deltaTime;
					speed-= 0.9f * Time.deltaTime;
					
					if (speed < 0)
					{
						speed =0;
					}
				}
				
				lifeTime -= Time.deltaTime;
				break;
				
				// Slows at 0.3 units per second, so from speed 10 it takes about 33 seconds to
				// stop.
				case _BulletTypes._bombBrainBug:
				if (speed > 0)
				{
					bulletTransform.position += direction * speed * Time.deltaTime;
					speed -= 0.3f * Time.deltaTime;
					if (speed < 0)
					{
						speed = 0;
					}
				}

				lifeTime -= Time.deltaTime;
				break;
						
			// Player shots do not age. They are removed once viewport y reaches 1.1, a tenth of
			// the screen height past the top edge.
			case _BulletTypes._machineGun:
			case _BulletTypes._3wayPlayer:
			case _BulletTypes._3wayPlayer1:
			
				bulletTransform.position += direction * speed *  Time.deltaTime;
				Vector3 pos = the3DCamera.WorldToViewportPoint(bulletTransform.position);
				
				if(pos.y >= 1.1f)
				{
					RemoveBulletAfterTimer();
				}
				break;
			
			case _BulletTypes._greenShip:
				bulletTransform.position += direction * speed *  Time.deltaTime;
				lifeTime -= Time.deltaTime;
				break;
			case _BulletTypes._showerBulletHell:
			case _BulletTypes._3wayBulletBoss:
			case _BulletTypes._3wayManta:
				bulletTransform.position += direction * speed *  Time.deltaTime;
				 lifeTime -= Time.deltaTime;
				
				break;
			default:
				if(shotPlaneRender != null)
				{
					// PingPong(Time.time*2.1, 0.62) swings between 0 and 0.62, so x and y scale
					// pulse from 0.7 to 1.32 while z is 0.7 times the swing, 0 to about 0.43.
					shotPlaneRender.localScale = new Vector3(0.7f + Mathf.PingPong(Time.time*2.1f, 0.62f), 0.7f+Mathf.PingPong(Time.time*2.1f, 0.62f), 0.7f*Mathf.PingPong(Time.time*2.1f, 0.62f));
				}
				
				bulletTransform.position += direction * speed * Time.deltaTime;
				 lifeTime -= Time.deltaTime;
				
				break;
		}
		
		// Lifetime expiry removes the bullet for every type here; the player types above never
		// count lifeTime down.
		if(lifeTime <0)
		{
			RemoveBulletAfterTimer();
		}
	}
	}
	
	
	private void BulletMovementMissiles(ref BetterList<BaseEnemy> enemiesList, ref BetterList<BaseEnemy> groundEnemiesList)
	{
	if(startLifeDecreasing)
	{
		// The search runs only while no target is held. It compares squared distances, which is
		// enough for ordering and skips a square root. closestDistance is shared by both loops, so
		// the reference ends on the nearest candidate overall, and the air flags are checked first
		// below.
		if(!targetFound)
		{
			
			float closestDistance = Mathf.Infinity; 
			
			if(groundEnemiesList!=null)
			{
				for(int i=0;i<groundEnemiesList.size;i++)
				{
					// A ground enemy made of parts offers its parts as targets.
					if(groundEnemiesList[i] is IGroundEnemyParent)
					{
						List<MonoBehaviour> childObjects = (groundEnemiesList[i] as IGroundEnemyParent).ReturnChildList();

						for(int j = 0; j < childObjects.Count; j++)
						{
							// Each child is read through IGroundEnemy, so every child of a ground
							// parent is expected to implement it.
							IGroundEnemy enemyTocheck = childObjects[j] as IGroundEnemy;
							
							if(enemyTocheck.GetIsAlive())
							{
								Vector3 diff = bulletTransform.position - enemyTocheck.GetPosition();
								float curDistance = diff.sqrMagnitude;
								
								if(curDistance < closestDistance)
								{
									closestDistance = curDistance;
									closestChildEnemyTrackedByMissile = childObjects[j];
									foundChildEnemyGround = true;
								}
							}
						}
					}else
					{
						// Bosses are never chosen from the standalone ground list.
						if(groundEnemiesList[i].GetEnemyAlive() && !groundEnemiesList[i].GetIsBoss())
						{
							Vector3 diff = bulletTransform.position - groundEnemiesList[i].GetEnemyPosition();
							float curDistance = diff.sqrMagnitude;
							
							if(curDistance < closestDistance)
							{
								closestDistance = curDistance;
								closestEnemyTrackedByMissile = groundEnemiesList[i];
								foundEnemyGround = true;
							}
						}
					}
				}
			}
			if(enemiesList!=null)
			{
				for(int i=0;i<enemiesList.size;i++)
				{
					// A grouped air enemy offers its living children as targets instead of itself.
					if(enemiesList[i] is EnemiesInGroup)
					{
						EnemiesInGroup parentEnemy = enemiesList[i] as EnemiesInGroup;

						for(int j = 0; j < parentEnemy.childEnemies.size; j++)
						{
							if(parentEnemy.childEnemies[j].GetAlive())
							{
								Vector3 diff = bulletTransform.position - parentEnemy.childEnemies[j].GetEnemyPosition();
								float curDistance = diff.sqrMagnitude;
								
								if(curDistance < closestDistance)
								{
									closestDistance = curDistance;
									// Stored as MonoBehaviour and read back later through
									// GetComponent<EnemyGroupped>.
									closestChildEnemyTrackedByMissile = parentEnemy.childEnemies[j].GetComponent<MonoBehaviour>();
									foundChildEnemy = true;
								}
							}
						}
					}else
					{
						if(enemiesList[i].GetEnemyAlive())
						{
							Vector3 diff = bulletTransform.position - enemiesList[i].GetEnemyPosition();
							float curDistance = diff.sqrMagnitude;
							
							if(curDistance < closestDistance)
							{
								closestDistance = curDistance;
								closestEnemyTrackedByMissile = enemiesList[i];
								foundEnemy = true;
							}
						}
					}
				}
			}
		}
		if(foundEnemy || foundChildEnemy)
		{
			targetFound = true;
			lifeTime -= Time.deltaTime;
			
			if(foundChildEnemy)
			{
				if(closestChildEnemyTrackedByMissile.GetComponent<EnemyGroupped>().GetAlive())
				{
					// A Lerp factor of 4.5*deltaTime turns the missile part way toward the target
					// each frame, about 7.5% at 60 fps, giving a curved path. It then advances
					// along its new forward.
					bulletTransform.rotation = Quaternion.Lerp(bulletTransform.rotation, Quaternion.LookRotation(closestChildEnemyTrackedByMissile.GetComponent<EnemyGroupped>().GetEnemyPosition() - bulletTransform.position), 4.5f*Time.deltaTime);
					
					bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
				}else
				{
					// The target died, so the flags are cleared and the next frame searches again;
					// this frame it keeps flying straight.
					foundChildEnemy = false;
					targetFound = false;
				
					bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
				}
			}else
			{
				if(closestEnemyTrackedByMissile.GetEnemyAlive())
				{
					bulletTransform.rotation = Quaternion.Lerp(bulletTransform.rotation, Quaternion.LookRotation(closestEnemyTrackedByMissile.GetEnemyPosition() - bulletTransform.position), 4.5f*Time.deltaTime);
					bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
				}else
				{
					foundEnemy = false;
					targetFound = false;
				
					bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
				}
			}
		}else if(foundEnemyGround || foundChildEnemyGround)
		{
			
			targetFound = true;
			lifeTime -= Time.deltaTime;
			
			if(foundChildEnemyGround)
			{
				if(closestChildEnemyTrackedByMissile is IGroundEnemy)
				{
					if((closestChildEnemyTrackedByMissile as IGroundEnemy).GetIsAlive())
					{
						bulletTransform.rotation = Quaternion.Lerp(bulletTransform.rotation, Quaternion.LookRotation((closestChildEnemyTrackedByMissile as IGroundEnemy).GetPosition() - bulletTransform.position), 4.5f*Time.deltaTime);
						bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
					}else
					{
						foundChildEnemyGround = false;
						targetFound = false;
				
						bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
					}
				}
			}else
			{
				if(closestEnemyTrackedByMissile.GetEnemyAlive())
				{
					bulletTransform.rotation = Quaternion.Lerp(bulletTransform.rotation, Quaternion.LookRotation(closestEnemyTrackedByMissile.GetEnemyPosition() - bulletTransform.position), 4.5f*Time.deltaTime);
					bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
				}else
				{
					foundEnemyGround = false;
					targetFound = false;
				
					bulletTransform.position += bulletTransform.forward * speed * Time.deltaTime;
				}
			}
		}else
		{
			// With no target, it flies along its current forward with y dropped.
			direction.x = bulletTransform.forward.x;
			direction.y = 0;
			direction.z = bulletTransform.forward.z;
			
			bulletTransform.position += direction * speed *  Time.deltaTime;
			
			lifeTime -= Time.deltaTime;
		}
		
		// Missiles are also removed when they leave the view: past 0.99 at the top, below 0.01 at
		// the bottom, or more than 0.15 screen widths beyond either side.
		Vector3 pos = the3DCamera.WorldToViewportPoint(bulletTransform.position);
		
		if(pos.y >= 0.99f)
		{
			RemoveBulletAfterTimer();
		}else if(pos.x > 1.15f)
		{
			RemoveBulletAfterTimer();
		}else if(pos.x < -0.15f)
		{
			RemoveBulletAfterTimer();
		}else if(pos.y < 0.01f)
		{
			RemoveBulletAfterTimer();
		}
		
		if(lifeTime < 0)
		{	
				    RemoveBulletAfterTimer();
		}
	}
	}
	
	private void SendDelegateBulletDead()
	{
		if (EvntBulletDead != null)
		{
			EvntBulletDead(uniqueID);
		}
	}
	
	
	private void RemoveBulletAfterTimer()
	{
		// Clears any pending delayed state and its RemoveBulletDead timer, which would otherwise
		// reset the bullet's next shot.
		if(deadWithDelay)
			TimerManager.StopTimer(RemoveBulletDead);
		deadWithDelay = false;
	
				// Marks the bullet free before raising the event, so a handler already sees
				// isBulletReadyToShoot as true.
				startLifeDecreasing =  false;
		
				lifeTime = initialLifeTime;
				isAlive = false;
				
				if(EvntBulletDead != null)
				{
					EvntBulletDead(uniqueID);

				}
				
				// An expiring bomb or green-ship shot shows its explosion where the bullet is. The
				// explosion is detached first so it stays in place when the bullet is parked, and
				// this is skipped if a hit already started one. DisableExplosionEffect re-attaches
				// it after 1.2 seconds.
				switch(BulletType)
				{
					
					case _BulletTypes._bombWorm:
				        case _BulletTypes._greenShip:
					case _BulletTypes._bombBrainBug:
					if(explosionMissile != null && !isExploding)
					{
						explosionMissile.transform.parent.gameObject.transform.parent = null;
						explosionMissile.ResetAnimation();
						explosionMissile.transform.parent.gameObject.SetActive(true);
						TimerManager.StartTimer(1.2f, DisableExplosionEffect);
					}
							break;
				}
			
				

				// Restores the InitBullet snapshots and parks the bullet off-screen with identity
				// rotation.
				speed = initialSpeed;
				healthBullet = initialBulletHealth;
                if (shotPlaneRender != null)
                {
                    shotPlaneRender.localScale = Vector3.one;
                }
				targetFound = true;
				foundEnemy = false;
				closestEnemyTrackedByMissile = null;
                closestChildEnemyTrackedByMissile = null;
				bulletTransform.position = outsidePos;
				bulletTransform.rotation = Quaternion.identity;
	}
	
	private void RemoveBulletDead()
	{
		// Performs the same reset without an explosion. It is both the immediate death path and
		// the timer callback of the delayed ones, which is why the timer is stopped here.
		if(deadWithDelay)
			TimerManager.StopTimer(RemoveBulletDead);
		deadWithDelay = false;
	
				startLifeDecreasing =  false;
		
				lifeTime = initialLifeTime;
				isAlive = false;
				if(EvntBulletDead != null)
				{
					EvntBulletDead(uniqueID);

				}
				
			
				

				speed = initialSpeed;
				healthBullet = initialBulletHealth;
                                if (shotPlaneRender != null)
                                {
                                    shotPlaneRender.localScale = Vector3.one;
                                }
				targetFound = true;
				foundEnemy = false;
				closestEnemyTrackedByMissile = null;
                                closestChildEnemyTrackedByMissile = null;
				bulletTransform.position = outsidePos;
				bulletTransform.rotation = Quaternion.identity;
	}
	
	public void BulletDead(Vector3 thehitpoint)
	{
			// TakeActionForBullet detaches the explosion at the hit point before the reset parks
			// the bullet, so the effect stays where the hit happened.
			TakeActionForBullet(thehitpoint);
			RemoveBulletDead();
	}
	
	public void BulletDeadDelayed(Vector3 thehitpoint)
	{
		// Only the first call counts. The bullet keeps moving and can still expire for 0.15
		// seconds, then RemoveBulletDead resets it.
		if(!deadWithDelay)
		{
			deadWithDelay=true;
		
				TimerManager.StartTimer(0.15f, RemoveBulletDead);
			
			TakeActionForBullet(thehitpoint);
		}
	}
	
	public void BulletDeadDelayedShort(Vector3 thehitpoint)
	{
		if(!deadWithDelay)
		{
			// Same as BulletDeadDelayed, but with a 0.08 second window.
			deadWithDelay=true;
		
				TimerManager.StartTimer(0.08f, RemoveBulletDead);
			
			TakeActionForBullet(thehitpoint);
		}
	}
	
	private void TakeActionForBullet(Vector3 thehitpoint)
	{
		// Only the bomb and green-ship types react, and their two cases are identical. They
		// detonate at the hit point unless already exploding, play the death sound only if it is
		// not already playing, hide the explosion after 1.1 seconds and stop the mesh animation.
		switch(BulletType)
				{
					case _BulletTypes._bombWorm:
				    case _BulletTypes._bombBrainBug:
					    {
						    if(explosionMissile != null && !isExploding)
						    {
							    isExploding = true;
							    explosionMissile.transform.parent.gameObject.transform.parent = null;
							    explosionMissile.transform.parent.gameObject.transform.position = thehitpoint;
							    explosionMissile.ResetAnimationWithoutCameraLook();
							    explosionMissile.transform.parent.gameObject.SetActive(true);
							    if(!SoundManager.instance.IsAudioPlaying(SoundsGame.instance.soundEnemyDead))
								    SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
							
							    TimerManager.StartTimer(1.1f, DisableExplosionEffect);
						    }

                            if (animationComponent != null)
                            {
                                animationComponent.Stop();
                            }
                        }
						break;
					case _BulletTypes._greenShip:
				        {
						    if(explosionMissile != null && !isExploding)
						    {
							    isExploding = true;
							    explosionMissile.transform.parent.gameObject.transform.parent = null;
							    explosionMissile.transform.parent.gameObject.transform.position = thehitpoint;
							    explosionMissile.ResetAnimationWithoutCameraLook();
							    explosionMissile.transform.parent.gameObject.SetActive(true);
							    if(!SoundManager.instance.IsAudioPlaying(SoundsGame.instance.soundEnemyDead))
								    SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
							
							    TimerManager.StartTimer(1.1f, DisableExplosionEffect);
						    }

                            if (animationComponent != null)
                            {
                                animationComponent.Stop();
                            }
                        }
						break;
					
					default:
					break;
					
				}
	}
	
	public void BulletDead()
	{
			// Resets the bullet without any explosion or sound.
			RemoveBulletDead();
	}
	
	
	
	
	private void DisableExplosionEffect()
		{
			// Hides the explosion, re-attaches it to the bullet at its local origin and clears
			// isExploding so the next detonation can run. explosionMissile must be set.
			explosionMissile.transform.parent.gameObject.SetActive(false);
			explosionMissile.transform.parent.gameObject.transform.parent = bulletTransform;
			explosionMissile.transform.parent.gameObject.transform.localPosition = Vector3.zero;
			isExploding = false;
		}
	
	
	
	
}
