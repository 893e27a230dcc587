/*
 * Runs a stationary turret enemy that aims at the player, fires on its own timer and can be shot,
 * with the same damage, hit-flash and collision rules as EnemyGround but with no path or Movements
 * component. Start sets the idle clip speed, builds the hit-flash blocks, registers EnemyIsDead
 * with Health and detaches the hit box. SetEnemyPosition resets the enemy, puts it at
 * initialPosition facing the player and polls until it is on screen; it then becomes alive with
 * its turret snapped toward the player. While the game is unpaused and the turret is active and
 * alive, UpdateEnemy moves the hit box, times shots against fireRate and turns the turret.
 */
using UnityEngine;

public class EnemyGroundTurret : BaseEnemy
{
    #region VARIABLES
    public _typeExplosion explosionType = _typeExplosion.ExplosionSprites;
    public float timeToDisableExplosion = 0.8f;
    public MuzzleFlash muzzleFlash;
    public Transform turretGun;
    public bool rotateTurretToPlayer;
    public float fireRate = 1.0f;
    public float turretRotationSpeed = 50.0f;
    public float idleAnimationSpeed = 1.0f;
    public Color colorhits = new Color(1, 0, 0, 1);
    public float hitTime = 0.1f;
    public Animation animationComponent;
    public AnimationClip idleAnimation;
    public Renderer hitPartRenderer;
    public Renderer hitPartTurretRenderer;
    public Transform hitBox;

    private MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();
    private MaterialPropertyBlock materialPropertyWhite = new MaterialPropertyBlock();
    private Health healthEnemy;
    /// <summary>
    /// Time of the last shot attempt. It is updated even when the viewport check blocks the shot,
    /// so a turret outside the band waits another full fireRate before trying again.
    /// </summary>
    private float lastShotAttemptTime;
    [HideInInspector]
    public bool enemyIsActive = false;
    /// <summary>
    /// True while the hit flash shows; ResetHitColor clears it after hitTime seconds.
    /// </summary>
    private bool hasBeenHit = false;
    /// <summary>
    /// Recomputed on every active frame; the turret turns toward it at turretRotationSpeed.
    /// </summary>
    private Quaternion turretAimRotation;
    #endregion

    #region MAIN METHODS
    public override void Awake()
    {
        base.Awake();

        healthEnemy = (Health)GetComponent(typeof(Health));
    }

    public override void Start()
    {
        animationComponent[idleAnimation.name].speed = idleAnimationSpeed;

        enemyIsActive = false;

        base.Start();

        materialProperty.AddColor(tagID, colorhits);
        materialPropertyWhite.AddColor(tagID, Color.white);

        // Health calls EnemyIsDead when health runs out; OnDestroy clears this again.
        healthEnemy.setDelegateNoHealth(EnemyIsDead);

        RootGameManager.instance.E_EventGameInDialogs += PauseEnemyOnDialogs;

        //UNPAREMNT HITBOX FROM THIS ENEMY SO IT CAN MOVE INDEPENDENTLY FROM THIS ENEMY!
        hitBox.parent = null;
    }

    void OnDestroy()
    {
        // The unsubscribe runs only when the manager instance is not null.
        if (RootGameManager.instance != null)
        {
            RootGameManager.instance.E_EventGameInDialogs -= PauseEnemyOnDialogs;
        }

        materialProperty = null;
        materialPropertyWhite = null;

        hitPartRenderer = null;
        hitPartTurretRenderer = null;

        healthEnemy.setDelegateNoHealth(null);

        muzzleFlash = null;
        animationComponent = null;
        idleAnimation = null;
        turretGun = null;
        the3DCamera = null;
        healthEnemy = null;
    }

    /// <summary>
    /// Full reset that also clears enemyIsActive, unlike RestartEnemyForNextWave.
    /// </summary>
    public override void RestartEnemy()
    {
        base.RestartEnemy();

        hasBeenHit = false;
        wasKilled = false;

        enemyIsActive = false;

        // Parks the hit box off screen until the next active update places it.
        MoveColliderOutside();

        if (healthEnemy != null)
            healthEnemy.RestoreHealth();
    }

    /// <summary>
    /// Reset used by SetEnemyPosition; it keeps enemyIsActive as it is.
    /// </summary>
    private void RestartEnemyForNextWave()
    {
        base.RestartEnemy();

        hasBeenHit = false;
        wasKilled = false;

        MoveColliderOutside();

        if (healthEnemy != null)
        {
            healthEnemy.RestoreHealth();
        }
    }

    public override void RemoveDeadEnemy()
    {
        base.RemoveDeadEnemy();

        isAlive = false;
        hasBeenHit = false;

        MoveColliderOutside();
    }

    /// <summary>
    /// Only toggles the flag; with just an idle clip, the turret changes no animation on pause.
    /// </summary>
    private void PauseEnemyOnDialogs(bool theValue)
    {
        enemyIsActive = !theValue;
    }

    //WHEN ENEMY HEALTH REACH 0
    void EnemyIsDead()
    {
        // wasKilled is set first, then the explosion and sound play before EnemyDead runs; the hit
        // box is parked 0.1 seconds later.
        wasKilled = true;

        EnableDeathEffect();

        EnemyDead();

        TimerManager.StartTimer(0.1f, MoveColliderOutside);
    }

    void MoveColliderOutside()
    {
        hitBox.position = outsideScreen;
    }

    void RemoveHealth(int _valueHit)
    {
        if (healthEnemy != null)
        {
            healthEnemy.RemoveHealth(_valueHit);
        }
    }

    /// <summary>
    /// Plain damage without weapon scaling or effects, applied only while alive.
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
            // Scaling follows the player's current weapon, not bulletType. Machine gun power 2
            // uses damageValueFor2Bullets, and powers 3 and 4 use the 3-or-more multiplier. The
            // 3-way weapons use the secondary power, with the 3-or-more multiplier at power 2.
            // Other powers are unscaled, other weapons remove nothing, and the int cast truncates.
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

            // Health is read after the damage; a killing hit only plays the hit sound here.
            if (healthEnemy.GetHealth() <= 0)
            {
                SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
            }else {
                
                 if (bulletType == _BulletTypes._missileBullet)
                 {
                    SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
                    // With no path, the explosion gets Vector3.zero and a fixed 0.5 where
                    // EnemyGround passes a waypoint position and the path's initial speed.
                    ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, Vector3.zero, 0.5f, false);
                 }
                 
                 // Only the first hit in a flash window tints the renderers and plays the sound;
                 // ResetHitColor reopens the window after hitTime seconds.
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

    void ResetHitColor()
    {
        hasBeenHit = false;

        hitPartRenderer.SetPropertyBlock(materialPropertyWhite);
        hitPartTurretRenderer.SetPropertyBlock(materialPropertyWhite);
    }

    void EnableDeathEffect()
    {
        ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, tr.position, Vector3.zero, 0.5f, false);

        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
    }
    #endregion

    /// <summary>
    /// Fires whenever the weapon allows it; UpdateEnemy does the viewport band check before calling
    /// this.
    /// </summary>
    public override void ShootProcess()
    {
        if (primaryShoot.CanShoot())
        {
            primaryShoot.ShootProcess();
        }
    }

    public override void HandleE_EvntPrimaryShootFired()
    {
        // The muzzle flash needs max quality and an assigned MuzzleFlash; the shot sound always
        // plays.
        if (maxQualitySettings && muzzleFlash != null)
        {
            muzzleFlash.ActiveMuzzleFlash();
        }

        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot3);
    }

    public override void UpdateEnemy()
    {
        if (!gameInPause && enemyIsActive && isAlive)
        {
            // The hit box is repositioned only on even frames to halve the work; aiming and fire
            // timing still run every frame.
            //HIT BOX
            if (Time.frameCount % 2 == 0)
            {
                Vector3 thePos = the3DCamera.WorldToViewportPoint(tr.position);
                RecalculateColliderBounds(ref thePos);
            }

            // With fireRate 1 and the last attempt at 10.0, the next is at 11.0 or later.
            float spentTime = Time.time - lastShotAttemptTime;

            if (spentTime >= fireRate)
            {
                // A shot is allowed only for viewport y strictly between 0.25 and 0.95, a higher
                // lower bound than EnemyGround's 0.15.
                Vector3 thePos = the3DCamera.WorldToViewportPoint(tr.position);

                // Stamped before the band check, so a blocked attempt still starts a new fireRate
                // wait.
                lastShotAttemptTime = Time.time;

                if (thePos.y > 0.25f && thePos.y < 0.95f)
                {
                    ShootProcess();
                }
            }

            //ROTATE TURRET TO PLAYER
            if (rotateTurretToPlayer)
            {
                // Unlike in EnemyGround, the aim target is recomputed on every frame.
                CalculateTurretRotation();

                // The turn per frame is capped: at 50 degrees per second and a 0.02-second frame,
                // the turret turns at most 1 degree.
                turretGun.rotation = Quaternion.RotateTowards(turretGun.rotation, turretAimRotation, turretRotationSpeed * Time.deltaTime);
            }
        }
    }

    void CalculateTurretRotation()
    {
        Vector3 dir = thePlayer.transform.position - turretGun.position;
        // Height is dropped so the turret only yaws toward the player.
        dir.y = 0;
        turretAimRotation = Quaternion.LookRotation(dir);
    }

    void ActivateThisGroundEnemy()
    {
        // Runs once per life; repeat calls do nothing while the turret is alive.
        if (!isAlive)
        {
            wasKilled = false;
            isAlive = true;

            // Snaps the turret at the player using the unflattened direction, so it may pitch.
            // When rotateTurretToPlayer is set, UpdateEnemy then eases it toward the flattened
            // aim.
            turretGun.rotation = Quaternion.LookRotation(thePlayer.transform.position - turretGun.position);
        }
    }

    //SET START POSITION!
    public override void SetEnemyPosition()
    {
        RestartEnemyForNextWave();

        base.SetEnemyPosition();

        // A turret has no path, so it always starts from initialPosition.
        tr.position = initialPosition;

        // The body faces the player on the horizontal plane.
        Vector3 dir = thePlayer.transform.position - tr.position;
        dir.y = 0;
        tr.rotation = Quaternion.LookRotation(dir);

        primaryShoot.SetShootValues(ShootingPoint, 0f);

        // Polls by method name every 0.02 seconds until the turret enters the screen.
        InvokeRepeating("CalculatePositionToActivateEnemy", 0.02f, 0.02f);
    }


    /// <summary>
    /// Left empty: activation comes from the polling that SetEnemyPosition starts.
    /// </summary>
    public override void ActivateEnemy()
    {
    }

    void CalculatePositionToActivateEnemy()
    {
        Vector3 thePos = the3DCamera.WorldToViewportPoint(tr.position);

        // Viewport y below 0.96 means the turret is just inside the top of the view; once it
        // activates, polling stops.
        if (thePos.y < 0.96f)
        {
            ActivateThisGroundEnemy();

            CancelInvoke("CalculatePositionToActivateEnemy");
        }
    }
    #endregion

    #region CHECK BULLET HIT
    /// <summary>
    /// XZ-plane test: a hit needs the squared horizontal distance to the hit box to be below
    /// sqrDetectionRadius and returns 1, otherwise 0. A bullet at (3, 2, 4) against a box at (0, 0,
    /// 0) gives 25.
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
    /// Same test, but against the turret's own position instead of the hit box.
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
    /// Same placement as EnemyGround's, with one extra band: an x distance above 11.5 and up to 13
    /// gives 0.9. Example: at distance 12.5, with the player 4 above in y, the box moves 3.6 lower
    /// in x.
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
        } else if (distance <= 13)
        {
            hitBoxFactor = 0.9f;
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

        // Viewport x at or below 0, exactly on a band edge, or between 0.5 and 0.502 matches no
        // branch, so the hit box stays where it was.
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
