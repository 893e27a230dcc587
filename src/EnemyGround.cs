/*
 * Runs a ground enemy that follows a path, turns its turret toward the player and can be shot.
 * Awake fetches the Movements and Health components and subscribes to Movements events, so
 * movement drives shooting and the idle and walk animations. Start sets the clip speeds, builds
 * the red and white hit-flash property blocks, registers EnemyIsDead as Health's no-health
 * delegate and detaches the hit box. SetEnemyPosition resets state, places the enemy on waypoint 0
 * and polls CalculatePositionToActivateEnemy until the enemy is on screen, which marks it alive.
 * While the game is unpaused and the enemy is active and alive, UpdateEnemy moves the detached hit
 * box, advances Movements and aims the turret; bullet checks against that hit box feed
 * EnableHitEffect, which scales damage by the player's weapon.
 */
using UnityEngine;

public class EnemyGround : BaseEnemy
{
    #region VARIABLES
    /// <summary>
    /// Both values go to ExplosionManager, for the missile-hit explosion and for the death
    /// explosion.
    /// </summary>
    public _typeExplosion explosionType = _typeExplosion.ExplosionSprites;
    public float timeToDisableExplosion = 0.8f;
    public MuzzleFlash muzzleFlash;
    public Transform turretGun;
    public bool rotateTurretToPlayer;
    public float fireRate = 1.0f;
    public float turretRotationSpeed = 50.0f;
    public float walkAnimationSpeed = 1.0f;
    public float idleAnimationSpeed = 1.0f;
    /// <summary>
    /// Start writes this tint into materialProperty under tagID; the hit renderers show it for
    /// hitTime seconds after a hit the enemy survives.
    /// </summary>
    public Color colorhits = new Color(1, 0, 0, 1);
    public float hitTime = 0.1f;
    public Animation animationComponent;
    public AnimationClip walkAnimation;
    public AnimationClip idleAnimation;
    public Renderer hitPartRenderer;
    public Renderer hitPartTurretRenderer;
    /// <summary>
    /// Start detaches this from the enemy so it can be placed on its own. RecalculateColliderBounds
    /// moves it on each active update, MoveColliderOutside parks it at outsideScreen, and
    /// CheckBulletCollision tests bullets against it.
    /// </summary>
    public Transform hitBox;

    /// <summary>
    /// The red and white blocks are built once and swapped onto the renderers, so a hit flash needs
    /// no new block.
    /// </summary>
    private MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();
    private MaterialPropertyBlock materialPropertyWhite = new MaterialPropertyBlock();
    private Movements movements;
    private Health healthEnemy;
    [HideInInspector]
    public bool enemyIsActive = false;
    /// <summary>
    /// True while a hit flash is showing. Further hits then neither restart the flash timer nor
    /// replay the hit sound until ResetHitColor clears it.
    /// </summary>
    private bool hasBeenHit = false;
    /// <summary>
    /// Target for the turret, recomputed on every fifth frame; the turret eases toward it on every
    /// frame.
    /// </summary>
    private Quaternion turretAimRotation;
    #endregion

    #region MAIN METHODS
    public override void Awake()
    {
        base.Awake();

        // Both components must be on the same GameObject; if Movements is missing, the
        // subscriptions below throw a NullReferenceException.
        movements = (Movements)GetComponent(typeof(Movements));
        healthEnemy = (Health)GetComponent(typeof(Health));

        // Movements raises these events as it walks its path. OnDestroy removes each handler again
        // so Movements keeps no reference to a destroyed enemy.
        movements.EvntShootProcess += ShootProcess;
        movements.EvntPathCompleted += PathCompleted;
        movements.EvntChangeAnimationIdle += ChangeAnimationToIdle;
        movements.EvntChangeAnimationWalk += ChangeAnimationToWalk;
    }

    public override void Start()
    {
        // Speeds are set on the clip states by name, so both clips must be present in
        // animationComponent.
        animationComponent[walkAnimation.name].speed = walkAnimationSpeed;
        animationComponent[idleAnimation.name].speed = idleAnimationSpeed;

        enemyIsActive = false;

        base.Start();

        // Each block holds only a color under tagID and replaces a renderer's whole property block
        // when applied.
        materialProperty.AddColor(tagID, colorhits);
        materialPropertyWhite.AddColor(tagID, Color.white);

        // From here on Health calls EnemyIsDead when health runs out; OnDestroy clears this again.
        healthEnemy.setDelegateNoHealth(EnemyIsDead);

        // The game manager's dialog event pauses and resumes this enemy through
        // PauseEnemyOnDialogs.
        RootGameManager.instance.E_EventGameInDialogs += PauseEnemyOnDialogs;

        //UNPAREMNT HITBOX FROM THIS ENEMY SO IT CAN MOVE INDEPENDENTLY FROM THIS ENEMY!
        hitBox.parent = null;
    }

    void OnDestroy()
    {
        // The unsubscribe is skipped when the manager instance is already null.
        if (RootGameManager.instance != null)
        {
            RootGameManager.instance.E_EventGameInDialogs -= PauseEnemyOnDialogs;
        }

        materialProperty = null;
        materialPropertyWhite = null;

        movements.EvntShootProcess -= ShootProcess;
        movements.EvntPathCompleted -= PathCompleted;
        movements.EvntChangeAnimationIdle -= ChangeAnimationToIdle;
        movements.EvntChangeAnimationWalk -= ChangeAnimationToWalk;

        hitPartRenderer = null;
        hitPartTurretRenderer = null;

        // Clearing the delegate keeps Health from calling EnemyIsDead on this destroyed object.
        healthEnemy.setDelegateNoHealth(null);

        muzzleFlash = null;
        animationComponent = null;
        walkAnimation = null;
        idleAnimation = null;
        turretGun = null;
        the3DCamera = null;
        healthEnemy = null;
    }

    /// <summary>
    /// Full reset. Unlike RestartEnemyForNextWave, it also clears enemyIsActive, so the enemy waits
    /// for the dialog event again.
    /// </summary>
    public override void RestartEnemy()
    {
        base.RestartEnemy();

        hasBeenHit = false;
        wasKilled = false;

        enemyIsActive = false;

        movements.ResetValues();
        // Parks the hit box off screen so bullets cannot reach it before the next active update
        // places it again.
        MoveColliderOutside();

        if (healthEnemy != null)
        {
            healthEnemy.RestoreHealth();
        }

        ChangeAnimationToIdle();
    }

    /// <summary>
    /// Does the same reset as RestartEnemy but keeps enemyIsActive, so an enemy reused by
    /// SetEnemyPosition stays unpaused.
    /// </summary>
    private void RestartEnemyForNextWave()
    {
        base.RestartEnemy();

        hasBeenHit = false;
        wasKilled = false;

        movements.ResetValues();
        MoveColliderOutside();

        if (healthEnemy != null)
        {
            healthEnemy.RestoreHealth();
        }

        ChangeAnimationToIdle();
    }

    /// <summary>
    /// With theValue true the enemy pauses: enemyIsActive becomes false and the idle clip plays.
    /// With false it resumes with a walk cross-fade.
    /// </summary>
    private void PauseEnemyOnDialogs(bool theValue)
    {
        enemyIsActive = !theValue;

        if (enemyIsActive)
        {
            ChangeAnimationWalk();
        }
        else
        {
            ChangeAnimationToIdle();
        }
    }

    //WHEN ENEMY HEALTH REACH 0
    void EnemyIsDead()
    {
        // The explosion is placed from tr.position and the current waypoint before EnemyDead runs.
        EnableDeathEffect();

        isAlive = false;
        wasKilled = true;

        EnemyDead ();

        // TimerManager parks the hit box 0.1 seconds later rather than at once.
        TimerManager.StartTimer(0.1f, MoveColliderOutside);
    }

    void MoveColliderOutside()
    {
        hitBox.position = outsideScreen;
    }

    public override void RemoveDeadEnemy()
    {
        base.RemoveDeadEnemy();

        isAlive = false;
        hasBeenHit = false;

        MoveColliderOutside();
    }

    void RemoveHealth(int _valueHit)
    {
        if (healthEnemy != null)
        {
            healthEnemy.RemoveHealth(_valueHit);
        }
    }

    /// <summary>
    /// Deals plain damage with no weapon scaling, flash, sound or explosion, and is ignored once
    /// the enemy is not alive.
    /// </summary>
    public override void EnableHitEffect(int _valueHit)
    {
        if (isAlive)
        {
			RemoveHealth(_valueHit);
        }
    }

    #region PLAYER COLLISION
    //WHEN PLAYER'S BULLET COLLIDE WITH THE ENEMY, THIS METHOD IS CALLED BY PLAYER MANAGER!
    public override void EnableHitEffect(int _valueHit, Vector3 hitPoint, _BulletTypes bulletType)
    {
        if (isAlive)
        {
            #region PLAYER CURRENT WEAPON DAMAGE
            // Scaling follows the weapon the player holds now, not the bulletType argument.
            // Machine gun power 2 uses damageValueFor2Bullets, powers 3 and 4 share
            // damageValueFor3OrMoreBullets, and any other power is unscaled. The int cast
            // truncates: with a multiplier of 0.5, a 10-point hit removes 5 and a 3-point hit
            // removes 1. A weapon outside these three cases removes no health.
            switch (thePlayer.GetCurrentWeapon())
            {
                case _BulletTypes._machineGun:

                    switch (thePlayer.GetCurrentWeaponPower())
                    {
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
                    
                case _BulletTypes._3wayPlayer:

                    // The 3-way weapons use the secondary power. Power 2 takes the 3-or-more
                    // multiplier, and every other power is unscaled.
                    switch (thePlayer.GetCurrentSecondaryWeaponPower())
                    {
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

                case _BulletTypes._3wayPlayer1:
                    
                    switch (thePlayer.GetCurrentSecondaryWeaponPower())
                {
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
                    
            }
            #endregion PLAYER CURRENT WEAPON DAMAGE

            // Health is read after the damage above. A killing hit only plays the hit sound here
            // and skips the missile explosion and the flash.
            if (healthEnemy.GetHealth() <= 0)
            {
                SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
            }else {

                if (bulletType == _BulletTypes._missileBullet)
                 {
                    SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);

                    // With a path assigned, the explosion gets the next waypoint's position;
                    // without one it gets Vector3.zero. Either way it also gets the path's initial
                    // speed.
                    if (movements.assignedPathWP != null)
                    {
                        ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);
                    }else if (movements.assignedPathWP == null)
                    {
                        ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, Vector3.zero, movements.initialSpeed, false);
                    }
                 }
                 
                 // Only the first hit in a flash window tints both renderers and plays the sound;
                 // later hits in that window only deal damage.
                 if (!hasBeenHit)
                 {
                     hasBeenHit = true;

                     hitPartRenderer.SetPropertyBlock(materialProperty);
                     hitPartTurretRenderer.SetPropertyBlock(materialProperty);

                     TimerManager.StartTimer(hitTime, ResetHitColor); 

                     SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
                 }
            }
        }
    }

    /// <summary>
    /// Timer callback that ends the flash by applying the white block and reopening the flash
    /// window.
    /// </summary>
    void ResetHitColor()
    {
        hasBeenHit = false;

        hitPartRenderer.SetPropertyBlock(materialPropertyWhite);
        hitPartTurretRenderer.SetPropertyBlock(materialPropertyWhite);
    }

    void EnableDeathEffect()
    {
        if (movements.assignedPathWP != null)
        {
            ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, movements.assignedPathWP.GetNextWaypointByID(movements.currentWaypoint).position, movements.initialSpeed, false);
        }else if (movements.assignedPathWP == null)
        {
            ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, Vector3.zero, movements.initialSpeed, false);
        }

        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
    }
    #endregion

    public override void UpdateEnemy()
    {
        if (!gameInPause && enemyIsActive && isAlive)
        {
            // Result is 0 on frames whose count is a multiple of 5 (100, 105 and so on), which is
            // when the turret target is recomputed.
            int frameCheck = Time.frameCount % 5;

            //HIT BOX
            Vector3 thePos = the3DCamera.WorldToViewportPoint(tr.position);
            // The hit box is placed from tr.position before Movements advances, so it uses this
            // frame's starting position.
            RecalculateColliderBounds(ref thePos);

            //FIRST UPDATE THE MOVEMENTS AND THEN, THE SHOOT TIMERS!
            movements.UpdateMovements(tr.position, tr, renderMesh);

            //ROTATE TURRET TO PLAYER
            if (rotateTurretToPlayer)
            {
                if (frameCheck == 0)
                {
                    CalculateTurretRotation();
                }

                // RotateTowards caps the turn per frame: at 50 degrees per second and a
                // 0.02-second frame, the turret turns at most 1 degree.
                turretGun.rotation = Quaternion.RotateTowards(turretGun.rotation, turretAimRotation, turretRotationSpeed * Time.deltaTime);
            }
        }
    }

    public override void ChangeAnimationToWalk()
    {
        ChangeAnimationWalk();
    }

    /// <summary>
    /// Idle snaps in with Play, while walk cross-fades over 0.1 seconds.
    /// </summary>
    public override void ChangeAnimationToIdle()
    {
        //PLAY IDLE ANIMATION!
        animationComponent.Play(idleAnimation.name);
    }

    public void ChangeAnimationWalk()
    {
        //PLAY WALK ANIMATION!
        animationComponent.CrossFade(walkAnimation.name, 0.1f);
    }

    /// <summary>
    /// Called through the Movements shoot event. It fires only when the enemy's viewport y lies
    /// strictly between 0.15 and 0.95, so at y 0.1, near the bottom edge, no shot is taken even if
    /// the weapon is ready.
    /// </summary>
    public override void ShootProcess()
    {
        if (primaryShoot.CanShoot())
        {
            Vector3 thePos = the3DCamera.WorldToViewportPoint(tr.position);

            if (thePos.y > 0.15f && thePos.y < 0.95f)
            {
                primaryShoot.ShootProcess();
            }
        }
    }

    public override void HandleE_EvntPrimaryShootFired()
    {
        // The muzzle flash needs max quality and an assigned MuzzleFlash; the shot sound plays
        // either way.
        if (maxQualitySettings && muzzleFlash != null)
        {
            muzzleFlash.ActiveMuzzleFlash();
        }

        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot2);
    }

    void CalculateTurretRotation()
    {
        // The aim direction always loses its height. With rotateToPlaceHolderPoint, z is dropped
        // as well, so the turret can only face along plus or minus x.
        Vector3 dir = thePlayer.transform.position - turretGun.position;

        if (rotateToPlaceHolderPoint)
        {
            dir.y = 0;
            dir.z = 0;
        }else
        {
            dir.y = 0;
        }

        turretAimRotation = Quaternion.LookRotation(dir);
    }

    /// <summary>
    /// Runs once per life: the !isAlive guard makes repeat calls do nothing until the enemy dies or
    /// is reset.
    /// </summary>
    void ActivateThisGroundEnemy()
    {
        if (!isAlive)
        {
            wasKilled = false;
            isAlive = true;

            movements.ResetValues();

            //RESETS MOVEMENTS AND ANIMATION
            if (enemyIsActive)
            {
                ChangeAnimationWalk();
            }else{
                ChangeAnimationToIdle();
            }
        }
    }

    //SET START POSITION!
    public override void SetEnemyPosition()
    {
        // Order matters: the reset restores health and clears flags before the base positions the
        // enemy, and the path placement below then overrides the position.
        RestartEnemyForNextWave();

        base.SetEnemyPosition();

        movements.ResetValues();
        
        primaryShoot.SetShootValues(ShootingPoint, null, movements.movementSpeed);

        ChangeAnimationToIdle();

        if (movements.assignedPathWP != null)
        {
            // The enemy starts on waypoint 0 and faces waypoint 1 when the path has at least two
            // points.
            tr.position = movements.assignedPathWP.GetWaypointByID(0).position;

            int lookToWaypoint = 0;

            if (movements.wayPointCount > 1)
                lookToWaypoint = 1;

            Vector3 dir = movements.assignedPathWP.GetWaypointByID(lookToWaypoint).position - tr.position;
            tr.rotation = Quaternion.LookRotation(dir);

            lookToWaypoint = 0;

            // Since tr.position was just set to waypoint 0, this difference starts as the zero
            // vector.
            movements.movementDirection = tr.position - movements.assignedPathWP.GetWaypointByID(lookToWaypoint).position;
        }

        // Placeholder-point enemies keep their initial rotation instead of facing along the path.
        if (rotateToPlaceHolderPoint)
        {
            tr.rotation = initialRotation;
        }

        // Polls by method name, first after 0.02 seconds and then every 0.01 seconds, until the
        // enemy enters the screen; the string must match the method name exactly.
        InvokeRepeating("CalculatePositionToActivateEnemy", 0.02f, 0.01f);
    }


    /// <summary>
    /// Left empty: activation comes from the CalculatePositionToActivateEnemy polling that
    /// SetEnemyPosition starts.
    /// </summary>
    public override void ActivateEnemy()
    {
    }

    /// <summary>
    /// Delegates to the wave overload using the current waveID.
    /// </summary>
    public override void AssignPath(WaypointsManager newPath)
    {
        AssignPath(newPath, waveID);

        movements.SetMovementValues(newPath, renderMesh.localRotation);
    }

    public override void AssignPath(WaypointsManager newPath, int waveValue)
    {
        base.AssignPath(newPath, waveValue);

        movements.SetMovementValues(newPath, renderMesh.localRotation);
    }

    void CalculatePositionToActivateEnemy()
    {
        Vector3 thePos = the3DCamera.WorldToViewportPoint(tr.position);

        // Viewport y below 0.96 means the enemy has come just inside the top of the view; at y 1.2
        // polling continues. Once the enemy activates, the repeating invoke stops.
        if (thePos.y < 0.96f)
        {
            ActivateThisGroundEnemy();

            CancelInvoke("CalculatePositionToActivateEnemy");
        }
    }
    #endregion

    #region CHECK BULLET HIT
    /// <summary>
    /// Distance test on the XZ plane: both points drop their height, and a hit needs a squared
    /// distance below sqrDetectionRadius. A bullet at (1, 5, 1) against a hit box at (0, 0, 0)
    /// gives 2, a hit when sqrDetectionRadius exceeds 2. Returns 1 on a hit and 0 otherwise; 1 is
    /// returned even when EnableHitEffect ignores a dead enemy.
    /// </summary>
    public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
    {
        bulletPos.y = 0;
        Vector3 diff;

        Vector3 hitBoxPosition = new Vector3(hitBox.position.x, 0, hitBox.position.z);

        diff = bulletPos - hitBoxPosition;

        if (diff.sqrMagnitude < sqrDetectionRadius)
        {
            //HIT!
            EnableHitEffect(hitValue, bulletPos, bulletType);

            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Same test as CheckBulletCollision, but against the enemy's own position instead of the
    /// detached hit box.
    /// </summary>
    public override int CheckBulletCollisionNohitBox(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
    {
        bulletPos.y = 0;
        Vector3 diff;

        Vector3 bodyPosition = new Vector3(tr.position.x, 0, tr.position.z);

        diff = bulletPos - bodyPosition;

        if (diff.sqrMagnitude < sqrDetectionRadius)
        {
            //HIT!
            EnableHitEffect(hitValue, bulletPos, bulletType);

            return 1;
        }

        return 0;
    }
    #endregion

    /// <summary>
    /// Places the hit box on the ground plane at y 0. Its x is shifted by the player's height
    /// difference times a factor chosen from the x distance, and its z is shifted by a viewport-x
    /// band. Example: an x distance of 10 gives 0.85; with the player at y 8 and the enemy at y 0,
    /// the box sits 6.8 lower in x, and viewport x 0.2 puts it at z minus 0.5.
    /// </summary>
    void RecalculateColliderBounds(ref Vector3 thePos)
    {
        //CHANGE HIT BOX POSITION 
        float distance = tr.position.x - thePlayer.GetPlayerPosition().x;
        float hitBoxFactor = 0;

        if (distance <= 7.5f)
        {
            hitBoxFactor = 0.75f;
        } else if (distance <= 8.5f)
        {
            hitBoxFactor = 0.8f;
        } else if (distance <= 11.5f)
        {
            hitBoxFactor = 0.85f;
        } else if (distance <= 14.5f)
        {
            hitBoxFactor = 0.95f;
        } else if (distance <= 25.5f)
        {
            hitBoxFactor = 1f;
        } else
        {
            hitBoxFactor = 1.1f;
        }

        // Viewport x at or below 0, exactly 0.3, 0.61, 0.81 or 0.91, or between 0.5 and 0.502
        // matches no band, so the hit box keeps its previous position.
        if (thePos.x > 0 && thePos.x < 0.3f)
        {
            hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 0, tr.position.z - (thePos.x + 0.3f));
        }else if (thePos.x > 0.3f && thePos.x < 0.5f)
        {
            hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 0, tr.position.z - thePos.x);
        } else if (thePos.x > 0.502f && thePos.x < 0.61f)
        {
            hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 0, tr.position.z);
        } else if (thePos.x > 0.61f && thePos.x < 0.81f)
        {
            hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 0, tr.position.z + (thePos.x - 0.1f));
        } else if (thePos.x > 0.81f && thePos.x < 0.91f)
        {
            hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 0, tr.position.z + (thePos.x - 0.25f));
        } else if (thePos.x > 0.91f)
        {
            hitBox.position = new Vector3(tr.position.x - ((thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor), 0, tr.position.z + (thePos.x - 0.3f));
        }
    }
}
