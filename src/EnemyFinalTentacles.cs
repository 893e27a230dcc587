/*
 * A boss made of a head and a list of grouped child tentacles; it manages their activation,
 * shooting, hits and deaths. SetEnemyPosition resets everything and then polls until the head is
 * inside the top of the view, activating each child and only then marking itself alive. While
 * alive, UpdateEnemy moves a detached hitbox every other frame and starts timed rounds of shots
 * from random living children. Bullet checks test the children first and then the head. Head
 * damage is scaled by the player's current weapon and its power. Death either plays the big
 * tentacle's die animation or raises the death event and, after 0.3 s, hits every child with 1000.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyFinalTentacles : BaseEnemy, IGroundFinalTentacles, IGroundEnemyParent
{
	/// <summary>
	/// Only the branch of EnemyIsDead without a big tentacle animation raises this event, passing
	/// this enemy.
	/// </summary>
	public delegate void EvntTentacleFinalDead(EnemyFinalTentacles thisEnemy);
	public EvntTentacleFinalDead E_EvntTentacleFinalDead;
		
	/// <summary>
	/// Start counts these into totalInList, mirrors them into childList and subscribes
	/// OneEnemyDestroyed to each one's death.
	/// </summary>
	public List<EnemyFinalTentaclesGroupped> childEnemies = new List<EnemyFinalTentaclesGroupped>();
	public _typeExplosion explosionType = _typeExplosion.ParticlesAcid;
	
	public float timeToDisableExplosion = 0.8f;
	public float fireRate = 1.0f;
	public float animationIdleSpeed = 0.45f;
	public float animationDieSpeed = 0.55f;
	public Color colorhits = new Color(1,0.6f,0);
	public float hitTime = 0.1f;
	public Animation tentacleDestroyedAnimation;
	public Animation animationBigTentacle;
	//non public vars
	List<MonoBehaviour> childList = new List<MonoBehaviour>();
	
	public Renderer hitPartRenderer;
	public Transform hitBox;
	/// <summary>
	/// Two property blocks for hitPartRenderer, one with the hit colour and one with white for the
	/// reset. Both are filled in Start under tagID.
	/// </summary>
	MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();
	MaterialPropertyBlock materialPropertyWhite = new MaterialPropertyBlock();
	
	/// <summary>
	/// totalEnemiesDead counts child deaths up to totalInList. When they match it is set to 99999,
	/// which stops ShootChildren from firing.
	/// </summary>
	int totalEnemiesDead = 0, totalInList = 0;
	Health healthEnemy;
	/// <summary>
	/// The Time.time at which the next round may start; SetEnemyPosition resets it to 0 so the
	/// first round can fire at once.
	/// </summary>
	float nextShot = 0;
	/// <summary>
	/// Set while the hit colour shows, so repeated hits do not stack reset timers.
	/// </summary>
	bool hasBeenHit;
	
	public void setDelegateTentacleDead(EvntTentacleFinalDead newcallback)
	{
		E_EvntTentacleFinalDead = newcallback;
	}
	
	public List<MonoBehaviour> ReturnChildList()
	{
		return childList;
	}
	
	public override void Awake()
	{	
		base.Awake();
		healthEnemy = GetComponent<Health>();
	}
	
	public override void Start()
	{
		base.Start();
		
		materialProperty.AddColor(tagID, colorhits);
		materialPropertyWhite.AddColor(tagID, Color.white);

		if(tentacleDestroyedAnimation != null){
			tentacleDestroyedAnimation.gameObject.SetActive(false);
		}
		if(animationBigTentacle != null){
			animationBigTentacle["bigTentacleIdle"].speed = animationIdleSpeed;
			animationBigTentacle["bigTentacleDie"].speed = animationDieSpeed;
		}
		healthEnemy.setDelegateNoHealth(EnemyIsDead);
		// The count is taken once here; children added to the list later are not counted as deaths
		// to wait for.
		totalInList = childEnemies.Count;

		//populate our childList for the collision system
		for(int i=0; i < childEnemies.Count; i++){
			// The same children as plain MonoBehaviours, handed out by ReturnChildList.
			childList.Add(childEnemies[i].GetComponent<MonoBehaviour>());
		}
		//before anything unparent the hitbox
		hitBox.parent = null;
		//assign delegates to child enemies as this enemy will monitor these childrens
		for(int i=0; i < childEnemies.Count; i++){
			// Each child reports its death to OneEnemyDestroyed. OnDestroy clears these callbacks
			// again.
			childEnemies[i].setDelegateDead(OneEnemyDestroyed);
		}		
	}
	
	void OnDestroy()
	{		
		//now lets unassigned above delegates
		for(int i=0; i < childEnemies.Count; i++){
			childEnemies[i].setDelegateDead(null);
		}
		healthEnemy.setDelegateNoHealth(null);
		childList.Clear();
		materialProperty = null;
		materialPropertyWhite = null;
		hitPartRenderer = null;
		childEnemies.Clear();
		childEnemies = null;
		if(tentacleDestroyedAnimation != null){
			tentacleDestroyedAnimation = null;
		}
	}
	
	public override void RestartEnemy()
	{
		base.RestartEnemy();
		hasBeenHit = false;
		totalEnemiesDead = 0;
		// Restarting leaves the boss not alive; only CalculatePositionToActivateEnemy sets isAlive
		// back to true.
		isAlive = false;
		wasKilled = false;
		if(healthEnemy != null){
			healthEnemy.RestoreHealth();
		}
		for(int i=0; i < childEnemies.Count; i++){
			childEnemies[i].RestoreEnemyForNextWave();
		}
	}
	
	void RemoveHealth(int _valueHit)
	{
		if(healthEnemy != null){
			healthEnemy.RemoveHealth(_valueHit);	
		}
	}
	
	void EnableDeathEffect()
	{
		// The explosion starts slightly below the head and 0.2 forward on z. It moves toward the
		// head at the speed used for static objects.
		ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, 
		new Vector3(tr.position.x, tr.position.y - 0.3f, tr.position.z + 0.2f), tr.position, RootGameManager.instance.defaultSpeedForStaticObjects, false);
		
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
	}
	
	void PlayExplosionAnimation()
	{
		if(tentacleDestroyedAnimation != null){
			tentacleDestroyedAnimation.gameObject.SetActive(true);
			tentacleDestroyedAnimation.Play();
			Invoke("DisableAnimation", 2);
		}
	}
	
	//check collision on SceneEnemies through script
	public override void EnableHitEffect(int _valueHit)
	{		
		if(isAlive)
		{
			RemoveHealth(_valueHit);
		}
	}
	
	void EnableHitEffectWhenHeadExplodes(TimerCallBackData data)
	{
		// Reads the int given when the timer was started, which is 1000 from EnemyIsDead. It then
		// hits every child with it, alive or not.
		int _value = (int) data.dataCallback[0];
		for(int i=0; i < childEnemies.Count; i++){
			childEnemies[i].EnableHitEffect(_value,Vector3.zero,_BulletTypes._machineGun);
		}
		//if this happen let's take the hitbox out of screen
		hitBox.position = outsideScreen;
	}
	
	public override void EnableHitEffect(int _valueHit, Vector3 hitPoint, _BulletTypes bulletType)
	{		
		if(isAlive){
			// Damage is scaled by the player's current weapon, not by the bulletType argument. For
			// example, with a hypothetical factor of 0.75, machine gun power 3 turns a hit of 10
			// into (int)7.5 = 7.
			switch(thePlayer.GetCurrentWeapon()){
				case _BulletTypes._machineGun:
					switch(thePlayer.GetCurrentWeaponPower()){
						case 1:
							RemoveHealth(_valueHit);
						break;
						case 2:
							RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor2Bullets));
						break;
						case 3:
							RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
						break;
						case 4:
							RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));							
						break;
						default:
							RemoveHealth(_valueHit);
						break;						
					}
				break;
				
				// For the 3-way weapons, power 2 uses the 3-or-more factor. Any other weapon
				// removes no health here, but the sound and flash below still run.
				case _BulletTypes._3wayPlayer:
				case _BulletTypes._3wayPlayer1:
					switch(thePlayer.GetCurrentSecondaryWeaponPower()){
						case 1:
							RemoveHealth(_valueHit);
						break;
						case 2:
							RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));							
						break;
						default:
							RemoveHealth(_valueHit);
						break;
					}
				break;
				default:
				break;
			}

			
			// A blow that leaves health at zero or below only plays the hit sound. The missile
			// explosion and colour flash are skipped.
			if(healthEnemy.GetHealth() <= 0){
				SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);				
			} else {
				if(bulletType == _BulletTypes._missileBullet){
					SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
					ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, 
							new Vector3(tr.position.x, tr.position.y - 0.3f, tr.position.z + 0.2f), tr.position, 
							RootGameManager.instance.defaultSpeedForStaticObjects, false);
				}
				// Only the first hit in a flash window sets the hit colour and starts the reset
				// timer.
				if(!hasBeenHit){
					hasBeenHit = true;
					hitPartRenderer.SetPropertyBlock(materialProperty);
					TimerManager.StartTimer(hitTime, ResetHitColor);
				}
				SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);	
			}
		}
	}
	
	void ResetHitColor()
	{
		hasBeenHit = false;
		hitPartRenderer.SetPropertyBlock(materialPropertyWhite);
	}
	
	void ShootChildProcess()
	{
		// Schedules shotsPerRound shots spaced fireInterval apart, with the first at once. For
		// example, 3 shots at 0.2 fire at 0, 0.2 and 0.4 s.
		for(int i=0; i < primaryShoot.shotsPerRound; i++){
			//we could create a list and store the shot order, that way we can
			//shoot the enemies in order but this works fine
			TimerManager.StartTimer(primaryShoot.fireInterval*i, ShootChildren);
		}
	}
	
	void ShootChildren()
	{			
		if(isAlive && totalEnemiesDead < totalInList)
		{
			// One child is picked at random; if it is dead, that shot is skipped rather than
			// redrawn, so rounds thin out as children die.
			int randomChild = Random.Range(0, childEnemies.Count);
	
			if(childEnemies[randomChild].GetAlive()){
				childEnemies[randomChild].Shoot(primaryShoot.bulletType);
				SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot1);
			}
		}		
	}

	public override void UpdateEnemy()
	{	
		if(isAlive && !gameInPause && childEnemies != null && childEnemies.Count > 0)
		{		
			//calculate shooting
				Vector3 screenPoint;
				// Viewport coordinates run from 0 to 1 across the screen. They choose both the
				// hitbox placement and the shooting window.
				screenPoint = the3DCamera.WorldToViewportPoint(tr.position);
				//recalculate every other frame
				if(Time.frameCount % 2 == 0){
					// The hitbox is only moved on even frame counts.
					RecalculateColliderBounds(ref screenPoint);
				}
				//if sprite > 0.2 and < 0.95
				if(screenPoint.y > 0.2f && screenPoint.y < 0.95f && Time.time >= nextShot && isAlive){
					// A round starts only while the head's viewport y is between 0.2 and 0.95 and
					// fireRate seconds have passed since the last one.
					nextShot = Time.time + fireRate;
					ShootChildProcess();
				}
		}
	}
	
	/// <summary>
	/// The boss ignores path completion.
	/// </summary>
	public override void PathCompleted(bool destroyAtendpath)
	{
	
	}
	
	void EnemyIsDead()
	{
		//call our destroyed tentacle animation
		if(animationBigTentacle != null){
			// In this branch score is sent and the die animation plays, but
			// E_EvntTentacleFinalDead is not raised.
			wasKilled = true;
			DelegateSendScoreEnemyDead();
			EnableDeathEffect();
			SetDeadEnemy();
			isAlive = false;
			//we don't have to send an event to the RootGameManager like the other tentacles
			//here every child in the list must trigger an event stating the death of his parent 
			animationBigTentacle.Play("bigTentacleDie");
		} else {
			wasKilled = true;
			if(E_EvntTentacleFinalDead != null){E_EvntTentacleFinalDead(this);} //lets send the event
			EnableDeathEffect();
			PlayExplosionAnimation();
			isAlive = false;
			renderMesh.gameObject.SetActive(false);
			// The head mesh is hidden here. The timer below hits every child 0.3 s later and moves
			// the hitbox off screen.
			SetDeadEnemy();
			//lets make sure we move the head somewhere else so it can receive damage
			TimerManager.StartTimer(0.3f, EnableHitEffectWhenHeadExplodes, 1000);
		}
	}
	
	public override void RemoveDeadEnemy()
	{
		// Unlike EnemyIsDead, removal sends no score, no event and no explosion effect.
		isAlive = false;
		renderMesh.gameObject.SetActive(false);

		if(tentacleDestroyedAnimation != null){
			tentacleDestroyedAnimation.gameObject.SetActive(true);
			tentacleDestroyedAnimation.Play();
			Invoke("DisableAnimation", 2);
		}
		SetDeadEnemy();
	}
	
	void DisableAnimation()
	{
		// Invoked 2 s after the destroyed animation starts, to stop and hide it.
		tentacleDestroyedAnimation.Stop();
		tentacleDestroyedAnimation.gameObject.SetActive(false);
	}
	
	void OneEnemyDestroyed()
	{
		// Extra calls after all children are counted change nothing.
		if(totalEnemiesDead < totalInList){
			SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
			wasKilled = true;
			totalEnemiesDead++;
			wasKilled = false;
		}
		
		if(totalEnemiesDead == totalInList){
			// Past this point the first check fails for every later call, and ShootChildren's
			// count test also fails.
			totalEnemiesDead = 99999; //make sure
		}
	}
		
	public override void SetEnemyPosition()
	{
		// Reset comes before base positioning, so health, hit state and children are restored
		// before the boss is placed.
		RestartEnemy();
		base.SetEnemyPosition();
		
		nextShot = 0;
		tr.localPosition = Vector3.zero;
		if(animationBigTentacle != null){
			animationBigTentacle.Play("bigTentacleIdle");
		}
		tr.localRotation = Quaternion.identity;
		renderMesh.gameObject.SetActive(true);
		if(tentacleDestroyedAnimation != null){
			tentacleDestroyedAnimation.gameObject.SetActive(false);
		}
		// Polling starts after 0.02 s and repeats every 0.01 s until
		// CalculatePositionToActivateEnemy cancels it.
		InvokeRepeating("CalculatePositionToActivateEnemy", 0.02f, 0.01f);
	}
	
	void CalculatePositionToActivateEnemy()
	{
		Vector3 screenPoint;
		screenPoint = the3DCamera.WorldToViewportPoint(tr.position);
		// A viewport y below 1 means the head has come under the top edge of the view.
		if(screenPoint.y < 1){
			for(int i=0; i < childEnemies.Count; i++){
				// Each child is activated with primaryShoot's bulletManager, which it uses for its
				// own shots.
				childEnemies[i].ActivateEnemy(primaryShoot.bulletManager);
			}
			wasKilled = false;
			isAlive = true;
			CancelInvoke("CalculatePositionToActivateEnemy");
		}
	}
	
	public void ActiveObject()
	{
		SetEnemyPosition();
	}

	public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		if(isAlive)
		{	
			// Distances are measured on the XZ plane only. The squared distance to each child's
			// hitbox is compared with that child's GetDetectionRadius value, and the first living
			// child in range takes the hit.
			bulletPos.y = 0;
			//send it to the other enemies so they can be destroyed, which is the default path
			for(int i=0, j = childEnemies.Count; i < j; i++){
				if(childEnemies[i].GetAlive()){
					Vector3 enemyPos = new Vector3(childEnemies[i].hitBox.position.x, 0, childEnemies[i].hitBox.position.z);
					Vector3 vectorDistance = bulletPos - enemyPos;
					if(vectorDistance.sqrMagnitude < childEnemies[i].GetDetectionRadius())
					{
						childEnemies[i].EnableHitEffect(hitValue, bulletPos, bulletType);
						return 1;
					}
				}
			}
			//now check if we really made a hit on the head
			bulletPos.y = 0;
			// The head is tested at the detached hitbox, which RecalculateColliderBounds keeps
			// moving. A return of 1 means a hit and 0 a miss.
			Vector3 enemyBossPos = new Vector3(hitBox.position.x, 0, hitBox.position.z);
			Vector3 headDistance = bulletPos - enemyBossPos;
			if(headDistance.sqrMagnitude < sqrDetectionRadius)
			{
				EnableHitEffect(hitValue, bulletPos, bulletType);
				return 1;
			}
		}
		return 0;
	}
	
	//collision will only work in test game because of the hitbox, this is a no hitbox collision
	public override int CheckBulletCollisionNohitBox(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		// This variant ignores isAlive and uses the children's enemy positions and the head
		// transform. It applies sqrDetectionRadius to children and head alike.
		bulletPos.y = 0;
		for(int i=0, j = childEnemies.Count; i < j; i++){
			if(childEnemies[i].GetAlive()){
				Vector3 enemyPos = new Vector3(childEnemies[i].GetEnemyPosition().x, 0, childEnemies[i].GetEnemyPosition().z);
				Vector3 vectorDistance = bulletPos - enemyPos;
				if(vectorDistance.sqrMagnitude < sqrDetectionRadius)
				{
					childEnemies[i].EnableHitEffect(hitValue, bulletPos, bulletType);
					return 1;
				}
			}
		}
		Vector3 enemyBossPos = new Vector3(tr.position.x, 0, tr.position.z);
		Vector3 headDistance = bulletPos - enemyBossPos;
		if(headDistance.sqrMagnitude < sqrDetectionRadius)
		{
			EnableHitEffect(hitValue, bulletPos, bulletType);
			return 1;
		}
		return 0;
	}
	
	void RecalculateColliderBounds(ref Vector3 thePos)
	{
		// This is a signed x difference, so a head behind the player gives a negative value, which
		// falls into the first band (0.3).
		float distance = tr.position.x - thePlayer.GetPlayerPosition().x; // we do this instead of Vector3.Distance
		float hitBoxFactor = 0;
			
		// Bands step the factor up with distance. For example, a distance of 10 gives 0.5, 24
		// gives 1.0 and anything over 39.5 gives 1.55.
		if(distance <= 7.5f){hitBoxFactor = 0.3f;}else if(distance <= 8.5f){hitBoxFactor = 0.4f;}else if(distance <= 11.5f){hitBoxFactor = 0.5f;}
		else if(distance <= 12.5f){hitBoxFactor = 0.55f;}else if(distance <= 13.5f){hitBoxFactor = 0.6f;}else if(distance <= 14.5f){hitBoxFactor = 0.65f;}
		else if(distance <= 15.5f){hitBoxFactor = 0.7f;}else if(distance <= 16.5f){hitBoxFactor = 0.75f;}
		else if(distance <= 18.5f){hitBoxFactor = 0.8f;}else if(distance <= 20.5f){hitBoxFactor = 0.85f;}else if(distance <= 22.5f){hitBoxFactor = 0.9f;}
		else if(distance <= 25.5f){hitBoxFactor = 1.0f;}else if(distance <= 29.5f){hitBoxFactor = 1.1f;}else if(distance <= 31.5f){hitBoxFactor = 1.15f;}
		else if(distance <= 32.5f){hitBoxFactor = 1.2f;}else if(distance <= 33.5f){hitBoxFactor = 1.25f;}else if(distance <= 35.5f){hitBoxFactor = 1.27f;}
		else if(distance <= 36.5f){hitBoxFactor = 1.3f;}else if(distance <= 37.5f){hitBoxFactor = 1.35f;}else if(distance <= 38.5f){hitBoxFactor = 1.4f;}
		else if(distance <= 39.5f){hitBoxFactor = 1.45f;}else if(distance > 39.5f){hitBoxFactor = 1.55f;}		
		else {hitBoxFactor = 1.6f;}
	
		// Every band sets x to head x minus (player y − head y) × factor and y to player y; only
		// the z offset varies with viewport x. For example, head x 20 and player x 10 give factor
		// 0.5, and with player y 2 and head y 0 the hitbox x is 19. A viewport x of 0.65 puts z at
		// head z + 0.9. Values that fall in no moving band, such as 0.4, leave the hitbox where it
		// was.
		if(thePos.x > 0 && thePos.x < 0.3f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z - (thePos.x + 0.95f));
		} else if(thePos.x > 0.301f && thePos.x < 0.5f){
		} else if(thePos.x > 0.502f && thePos.x < 0.61f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z + 0.45f);
		} else if(thePos.x > 0.61f && thePos.x < 0.71f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z + (thePos.x + 0.25f));
		} else if(thePos.x > 0.71f && thePos.x < 0.75f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z + (thePos.x + 0.5f));
		} else if(thePos.x > 0.75f && thePos.x < 0.81f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z + (thePos.x + 0.6f));
		} else if(thePos.x > 0.81f && thePos.x < 0.91f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z + (thePos.x - 0.25f));
		}else if(thePos.x > 0.91f){
			hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 
				thePlayer.GetPlayerPosition().y, tr.position.z + (thePos.x - 0.35f));
		}	
	}
}
