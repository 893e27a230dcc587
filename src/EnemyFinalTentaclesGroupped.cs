/*
 * Drives a stationary enemy with up to three guns that turn toward the player, fire bullets on
 * request, and take damage through a separate hit box kept in world space. Start detaches the hit
 * box and registers EnemyIsDead with the Health component. ActivateEnemy must then supply the
 * bullet manager and set the enemy alive before Update aims the guns and Shoot can fire. Hits
 * arrive through EnableHitEffect, which scales damage by the player's weapon power and briefly
 * tints a renderer. At death the enemy reparents itself, explodes, notifies its listener and parks
 * the hit box far away; RestoreEnemyForNextWave brings the model back.
 */
using UnityEngine;

public class EnemyFinalTentaclesGroupped : MonoBehaviour, IGroundEnemy
{

    /// <summary>
    /// Wreck shown in place of renderMesh after death; Update turns it along with the gun, so it
    /// appears at the gun's last heading.
    /// </summary>
    public GameObject turretDestroyed;

    public Transform turretTransformGun;

    public Animation explosionAnimation;

    public Transform ShootingTurretPoint;

    public MuzzleFlash muzzleFlash;
    public MuzzleFlash muzzleFlash2;
    public MuzzleFlash muzzleFlash3;

    public Transform ShootingPoint2;

    public Transform ShootingPoint3;


    /// <summary>
    /// Live model; hidden by RemoveDeadEnemy and shown again by RestoreEnemyForNextWave.
    /// </summary>
    public Transform renderMesh;

    public Renderer hitPartRenderer;

    /// <summary>
    /// The point that bullet checks test against. It is unparented in Start and placed every frame
    /// by RecalculateColliderBounds, so it usually sits away from where the model is drawn.
    /// </summary>
    public Transform hitBox;

    /// <summary>
    /// Kept squared in sqrDetectionRadius, so 0.7 becomes 0.49, and distances are compared without
    /// a square root.
    /// </summary>
    public float detectionBulletRadius = 0.7f;

    public _typeExplosion explosionType = _typeExplosion.ParticlesAcid;

    public float timeToDisableExplosion = 0.8f;

    /// <summary>
    /// Degrees per second passed to Quaternion.RotateTowards; at 50 a 90 degree turn takes 1.8
    /// seconds.
    /// </summary>
    public float turretRotationSpeed = 50f;

    public float animationExplosionSpeed = 0.55f;

    public Color colorhits = new Color(1f, 0.6f, 0f, 1f);

    public float hitTime = 0.1f;

    private BulletRootManager bulletManager;

    private Transform thisTR;

    private Health healthEnemy;

    /// <summary>
    /// Yaw-only target for the gun and the wreck; the three shooting-point targets below also keep
    /// the pitch toward the player.
    /// </summary>
    private Quaternion rotate = Quaternion.identity;

    private Quaternion rotateShootingPoint1 = Quaternion.identity;

    private Quaternion rotateShootingPoint2 = Quaternion.identity;

    private Quaternion rotateShootingPoint3 = Quaternion.identity;

    /// <summary>
    /// Tint applied to hitPartRenderer during a hit flash; materialPropertyWhite restores it
    /// afterwards.
    /// </summary>
    private MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();

    private MaterialPropertyBlock materialPropertyWhite = new MaterialPropertyBlock();

    private float sqrDetectionRadius;

    private bool isAlive;

    /// <summary>
    /// Set only when the quality value is exactly 1.0 at Start; muzzle flashes play only when it is
    /// true.
    /// </summary>
    private bool maxQualitySettings;

    /// <summary>
    /// Looked up by name in Start; the enemy becomes its child at death.
    /// </summary>
    private GameObject battleshipParentGO;

    private int tagID;

    /// <summary>
    /// True while a hit flash is showing, so further hits don't start a second reset timer.
    /// </summary>
    private bool hasBeenHit;

    private Camera the3DCamera;

    /// <summary>
    /// Single listener slot; setDelegateDead replaces any earlier listener rather than adding to
    /// it.
    /// </summary>
    public EnemyFinalTentaclesGroupped.EvntEnemyDead E_EvntEnemyDead;

    public delegate void EvntEnemyDead();

    public void setDelegateDead(EvntEnemyDead newcallback)
    {
        this.E_EvntEnemyDead = newcallback;
    }

    public Vector3 GetEnemyPosition()
    {
        return this.thisTR.position;
    }

    public Transform GetEnemyTransform()
    {
        return this.thisTR;
    }

    public void SetAlive(bool newBool)
    {
        this.isAlive = newBool;
    }

    public bool GetAlive()
    {
        return this.isAlive;
    }

    /// <summary>
    /// Returns the squared radius, so callers must compare it with squared distances.
    /// </summary>
    public float GetDetectionRadius()
    {
        return this.sqrDetectionRadius;
    }

    public bool GetIsAlive()
    {
        return this.isAlive;
    }

    public Vector3 GetPosition()
    {
        return this.thisTR.position;
    }

    private void Awake()
    {
        this.thisTR = this.transform;
        // Fetched in Awake so Health is available when Start registers the death callback.
        this.healthEnemy = base.GetComponent<Health>();
    }

    private void Start()
    {
        this.sqrDetectionRadius = this.detectionBulletRadius * this.detectionBulletRadius;
        this.tagID = Shader.PropertyToID("_Color");
        this.the3DCamera = Camera.main;
        this.materialProperty.AddColor(this.tagID, this.colorhits);
        this.materialPropertyWhite.AddColor(this.tagID, Color.white);
        if (this.explosionAnimation != null)
        {
            // The explosion clip is looked up by this fixed name, sped up or slowed down, and
            // hidden until PlayExplosionAnimation shows it.
            this.explosionAnimation["Take 001"].speed = this.animationExplosionSpeed;
            this.explosionAnimation.gameObject.SetActive(false);
        }
        turretDestroyed.SetActive(false);

        // Exact float equality, so any quality value other than 1.0 leaves muzzle flashes off.
        if (RootGameManager.instance.qualityValue == 1.0f)
        {
            this.maxQualitySettings = true;
        }
        healthEnemy.setDelegateNoHealth(EnemyIsDead);
        this.battleshipParentGO = GameObject.Find("battleship");
        // Detached so its position is absolute; moving or reparenting the enemy no longer carries
        // the hit box along.
        this.hitBox.parent = null;
    }

    private void OnDestroy()
    {
        this.materialProperty = null;
        this.materialPropertyWhite = null;
        this.hitPartRenderer = null;
        this.ShootingTurretPoint = null;
        this.muzzleFlash = null;
        this.muzzleFlash2 = null;
        this.muzzleFlash3 = null;
        this.bulletManager = null;
        this.healthEnemy = null;
    }

    private void RemoveHealth(int _valueHit)
    {
        if (this.healthEnemy != null)
        {
            this.healthEnemy.RemoveHealth(_valueHit);
        }
    }

    /// <summary>
    /// Registered with Health in Start. Reparents first, then plays the explosion and sound, then
    /// calls the listener, then hides the model and parks the hit box.
    /// </summary>
    private void EnemyIsDead()
    {
        this.thisTR.parent = this.battleshipParentGO.transform;
        this.EnableDeathEffect();
        if (this.E_EvntEnemyDead != null)
        {
            this.E_EvntEnemyDead();
        }
        this.RemoveDeadEnemy();
    }

    private void RemoveDeadEnemy()
    {
        this.isAlive = false;
        this.renderMesh.gameObject.SetActive(false);
        turretDestroyed.SetActive(true);
        // Far outside the play area, so bullet distance checks miss the dead enemy. Update only
        // moves the box back once isAlive is true again.
        this.hitBox.position = new Vector3(-3000f, -2000f, -2000f);
    }

    /// <summary>
    /// Restores health and visuals but leaves isAlive false; ActivateEnemy must run again before
    /// the enemy aims, repositions its hit box or takes damage.
    /// </summary>
    public void RestoreEnemyForNextWave()
    {
        this.hasBeenHit = false;
        if (this.healthEnemy != null)
        {
            this.healthEnemy.RestoreHealth();
        }
        turretDestroyed.SetActive(false);
        this.renderMesh.gameObject.SetActive(true);
    }

    public void ActivateEnemy(BulletRootManager bulletMngr)
    {
        this.bulletManager = bulletMngr;
        this.isAlive = true;
    }

    /// <summary>
    /// Fires one bullet from ShootingTurretPoint and one more from each of ShootingPoint2 and
    /// ShootingPoint3 that is assigned. Each bullet plays its own machine-gun sound, so three
    /// points give three sounds.
    /// </summary>
    public void Shoot(_BulletTypes _bulletType)
    {
        this.bulletManager.ShootBullet(RootGameManager.instance.defaultSpeedForStaticObjects, false, this.ShootingTurretPoint, _bulletType);
        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyMachineGun);
        if (this.ShootingPoint2 != null)
        {
            this.bulletManager.ShootBullet(RootGameManager.instance.defaultSpeedForStaticObjects, false, this.ShootingPoint2, _bulletType);
            SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyMachineGun);
        }

        if (this.ShootingPoint3 != null)
        {
            this.bulletManager.ShootBullet(RootGameManager.instance.defaultSpeedForStaticObjects, false, this.ShootingPoint3, _bulletType);
            SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyMachineGun);
        }
       
        // Muzzle flashes only play at maximum quality; bullets and sounds play regardless.
        if (maxQualitySettings)
        {
            this.muzzleFlash.ActiveMuzzleFlash();
            if (this.muzzleFlash2 != null)
            {
                this.muzzleFlash2.ActiveMuzzleFlash();
            }
            if (this.muzzleFlash3 != null)
            {
                this.muzzleFlash3.ActiveMuzzleFlash();
            }
        }
    }

    /// <summary>
    /// The damage multiplier comes from the player's current weapon and its power, not from
    /// bulletType; bulletType only decides whether a missile explosion plays. Hits while not alive
    /// are ignored entirely.
    /// </summary>
    public void EnableHitEffect(int _valueHit, Vector3 hitPoint, _BulletTypes bulletType)
    {
        if (this.isAlive)
        {
            switch (RootGameManager.instance.thePlayer.GetCurrentWeapon())
            {  
                case _BulletTypes._machineGun:
                    {
                        switch (RootGameManager.instance.thePlayer.GetCurrentWeaponPower())
                        {
                            case 1:
                                {
                                    this.RemoveHealth(_valueHit);
                                    break;
                                }
                            case 2:
                                {
                                    // The scaled value is truncated by the int cast: with a hit of
                                    // 10 and a multiplier of 0.75, 7.5 becomes 7.
                                    this.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor2Bullets));
                                    break;
                                }
                            case 3:
                                {
                                    // Power 3 and power 4 use the same multiplier; any other
                                    // power, such as 0 or 5, removes the raw value.
                                    this.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                                    break;
                                }
                            case 4:
                                {
                                    this.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                                    break;
                                }
                            default:
                                {
                                    this.RemoveHealth(_valueHit);
                                    break;
                                }
                        }
                        break;
                    }
                case _BulletTypes._3wayPlayer:
                case _BulletTypes._3wayPlayer1:
                    {
                        // The secondary weapon's power picks the scaling. Power 2 uses the
                        // three-bullet multiplier, and every other power removes the raw value.
                        switch (RootGameManager.instance.thePlayer.GetCurrentSecondaryWeaponPower())
                        {
                            case 1:
                                {
                                    this.RemoveHealth(_valueHit);
                                    break;
                                }
                            case 2:
                                {
                                    this.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor3OrMoreBullets));
                                    break;
                                }
                            default:
                                {
                                    this.RemoveHealth(_valueHit);
                                    break;
                                }
                        }
                        break;
                    }

                // When the player's current weapon is neither the machine gun nor the 3-way
                // weapon, no health is removed, whatever bulletType is.
                default:
                    break;
            }

            // Health is read after the damage. A hit that leaves zero or less only plays the
            // metallic sound, with no flash; the death effects are left to EnemyIsDead.
            if (healthEnemy.GetHealth() <= 0)
            {
                SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitMetallic);
            }
            else
            {
                if (bulletType == _BulletTypes._missileBullet)
                {
                    SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
                    Vector3 expPos = this.thisTR.position;
                    // Places the missile explosion one unit above the enemy's origin.
                    expPos.y++;

                    ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, expPos, this.thisTR.position, 1f, false);
                }

                if (!this.hasBeenHit)
                {
                    this.hasBeenHit = true;
                    this.hitPartRenderer.SetPropertyBlock(this.materialProperty);
                    // ResetHitColor runs hitTime seconds later and clears hasBeenHit, which allows
                    // the next flash.
                    TimerManager.StartTimer(hitTime, ResetHitColor);
                }
                SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitMetallic);
            }
                
        }




    }

    private void ResetHitColor()
    {
        this.hasBeenHit = false;
        this.hitPartRenderer.SetPropertyBlock(this.materialPropertyWhite);
    }

    /// <summary>
    /// Shares the missile-hit placement, one unit above the enemy, but plays the death sound
    /// instead.
    /// </summary>
    private void EnableDeathEffect()
    {
        Vector3 expPos = this.thisTR.position;
        expPos.y++;

        ExplosionManager.instance.EnableExplosion(explosionType, timeToDisableExplosion, expPos, this.thisTR.position, 1f, false);
        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);
    }

    /// <summary>
    /// Shows and plays the explosion clip, then hides it two seconds later through a name-based
    /// Invoke of DisableAnimation.
    /// </summary>
    private void PlayExplosionAnimation()
    {
        if (this.explosionAnimation != null)
        {
            this.explosionAnimation.gameObject.SetActive(true);
            this.explosionAnimation.Play();
            this.Invoke("DisableAnimation", 2f);
        }
    }

    private void DisableAnimation()
    {
        this.explosionAnimation.Stop();
        this.explosionAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Targets are recomputed every frame while alive. Each part then turns at most
    /// turretRotationSpeed times deltaTime degrees toward its target, so aiming lags a moving
    /// player.
    /// </summary>
    private void Update()
    {
        if (this.isAlive)
        {
                CalculateTurretRotation();
                // The enemy's viewport position picks the hit box's z offset inside
                // RecalculateColliderBounds.
                Vector3 viewPos = the3DCamera.WorldToViewportPoint(thisTR.position);
                RecalculateColliderBounds(ref viewPos);
            turretTransformGun.rotation = Quaternion.RotateTowards(turretTransformGun.rotation, rotate, turretRotationSpeed * Time.deltaTime);
            // The wreck follows the same yaw as the gun, so after death it matches the gun's final
            // heading.
            turretDestroyed.transform.rotation = Quaternion.RotateTowards(turretDestroyed.transform.rotation, rotate, turretRotationSpeed * Time.deltaTime);
            if (ShootingTurretPoint != null)
            {
                ShootingTurretPoint.rotation = Quaternion.RotateTowards(ShootingTurretPoint.rotation, rotateShootingPoint1, turretRotationSpeed * Time.deltaTime);
            }
            if (ShootingPoint2 != null)
            {
                ShootingPoint2.rotation = Quaternion.RotateTowards(ShootingPoint2.rotation, rotateShootingPoint2, turretRotationSpeed * Time.deltaTime);
            }
            if (ShootingPoint3 != null)
            {
                ShootingPoint3.rotation = Quaternion.RotateTowards(ShootingPoint3.rotation, rotateShootingPoint3, turretRotationSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// All three shooting points get the same full 3D direction from the gun to the player, so they
    /// pitch toward the player as well.
    /// </summary>
    private void CalculateTurretRotation()
    {
        Vector3 toPlayer = RootGameManager.instance.thePlayer.GetPlayerPosition() - turretTransformGun.position;
        rotateShootingPoint1 = Quaternion.LookRotation(toPlayer);
        rotateShootingPoint2 = Quaternion.LookRotation(toPlayer);
        rotateShootingPoint3 = Quaternion.LookRotation(toPlayer);

        // Flattening y before LookRotation removes pitch, so the gun and the wreck only turn
        // around the vertical axis.
        toPlayer.y = 0f;
        rotate = Quaternion.LookRotation(toPlayer);
    }

    /// <summary>
    /// Sets hit box x from the height gap to the player scaled by a distance factor, and z from a
    /// band of viewport x. Example: enemy at x 20, y 0; player at x 10, y 5. The distance of 10
    /// gives a factor of 0.7, so x = 20 - 5 * 0.7 = 16.5. A viewport x of 0.2 then gives z = enemy
    /// z - 0.5.
    /// </summary>
    private void RecalculateColliderBounds(ref Vector3 thePos)
    {
        // Signed: positive when the enemy is further along x than the player. Any negative
        // distance falls into the first band.
        float distance = thisTR.position.x - RootGameManager.instance.thePlayer.GetPlayerPosition().x;
        float hitBoxFactor = 0f;

        if (distance <= 8.5f)
        {
            hitBoxFactor = 0.5f;
        }
        else if (distance <= 11.5f)
        {
            hitBoxFactor = 0.7f;
        }
        else if (distance <= 16.5f)
        {
            hitBoxFactor = 0.8f;
        }
        else if (distance <= 22.5f)
        {
            hitBoxFactor = 0.9f;
        }
        else if (distance <= 25.5f)
        {
            hitBoxFactor = 1f;
        }
        else
        {
            hitBoxFactor = 1.1f;
        }


        // A viewport x that lands in no band, such as one at or below 0 or exactly on a band edge,
        // leaves the hit box where the previous frame put it.
        if (thePos.x > 0f && thePos.x < 0.3f)
        {
            hitBox.position = new Vector3(thisTR.position.x - (RootGameManager.instance.thePlayer.GetPlayerPosition().y - thisTR.position.y) * hitBoxFactor, 0f, thisTR.position.z - (thePos.x + 0.3f));
        }
        else if (thePos.x > 0.3f && thePos.x < 0.5f)
        {
            hitBox.position = new Vector3(thisTR.position.x - (RootGameManager.instance.thePlayer.GetPlayerPosition().y - thisTR.position.y) * hitBoxFactor, 0f, thisTR.position.z - thePos.x);
        }
        else if (thePos.x > 0.502f && thePos.x < 0.61f)
        {
            hitBox.position = new Vector3(thisTR.position.x - (RootGameManager.instance.thePlayer.GetPlayerPosition().y - thisTR.position.y) * hitBoxFactor, 0f, thisTR.position.z);
        }
        else if (thePos.x > 0.61f && thePos.x < 0.81f)
        {
            hitBox.position = new Vector3(thisTR.position.x - (RootGameManager.instance.thePlayer.GetPlayerPosition().y - thisTR.position.y) * hitBoxFactor, 0f, thisTR.position.z + (thePos.x - 0.1f));
        }
        else if (thePos.x > 0.81f && thePos.x < 0.91f)
        {
            hitBox.position = new Vector3(thisTR.position.x - (RootGameManager.instance.thePlayer.GetPlayerPosition().y - thisTR.position.y) * hitBoxFactor, 0f, thisTR.position.z + (thePos.x - 0.25f));
        }
        else if (thePos.x > 0.91f)
        {
            hitBox.position = new Vector3(thisTR.position.x - (RootGameManager.instance.thePlayer.GetPlayerPosition().y - thisTR.position.y) * hitBoxFactor, 0f, thisTR.position.z + (thePos.x - 0.3f));
        }

    }
}
