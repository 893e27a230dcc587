/*
 * Runs a fish-like ground enemy that surfaces, shoots at the player while on screen, and sinks
 * when killed, built on BaseEnemy's enemy lifecycle. SetEnemyPosition resets and hides the fish,
 * then polls the camera until the fish is in view, which starts the emersion animation. After
 * twice that clip's length, ActivateEnemy makes it alive and starts a self-rescheduling
 * ShootProcess. While alive and not paused by dialogs, UpdateEnemy aims the turret and moves a
 * detached hit box that bullet checks test on the XZ plane. When Health runs out, the fish
 * explodes, loses its head and sinks before RemoveDeadEnemy runs.
 */
using Prime31;
using UnityEngine;

public class EnemyFish : BaseEnemy
{
    /// <summary>
    /// Hidden by EnableDeathEffect and shown again on restart and on surfacing.
    /// </summary>
    public GameObject headGO;

    public Transform turretGun;

    public Animation animationComponent;

    public AnimationClip emersionAnimation;

    public AnimationClip attackAnimation;

    public AnimationClip immersionAnimation;

    public Transform explosionPivotTr;

    public Renderer hitPartRenderer;

    public Renderer hitPartHeadRenderer;

    /// <summary>
    /// Detached from the fish in SetEnemyPosition and placed by RecalculateColliderBounds. It is
    /// parked at outsideScreen whenever the fish is not alive, so bullet checks miss.
    /// </summary>
    public Transform hitBox;

    public AudioClip soundSplashWater;

    /// <summary>
    /// Off while submerged and on from ActivateEnemy onwards.
    /// </summary>
    public GameObject foamEffectGO;

    /// <summary>
    /// Stopped on Start and on RestartEnemy, and played about 0.3 seconds into surfacing.
    /// </summary>
    public ParticleSystem[] waterParticles;

    private Health healthEnemy;

    public _typeExplosion explosionType = _typeExplosion.ParticlesAcid;

    public float timeToDisableExplosion = 0.8f;

    /// <summary>
    /// Seconds between ShootProcess runs; the first run also waits this long after activation.
    /// </summary>
    public float fireRate = 1f;

    public float turretRotationSpeed = 50f;

    public float attackAnimationSpeed = 1f;

    public float immersionAnimationSpeed = 1f;

    public float emersionAnimationSpeed = 1f;

    public Color colorhits = new Color(1f, 0f, 0f, 1f);

    public float hitTime = 0.1f;

    private MaterialPropertyBlock materialProperty = new MaterialPropertyBlock();

    private MaterialPropertyBlock materialPropertyWhite = new MaterialPropertyBlock();

    /// <summary>
    /// Gates UpdateEnemy. It is false before activation and while a dialog is open, so the turret
    /// and hit box freeze during dialogs.
    /// </summary>
    private bool enemyIsActive;

    private bool hasBeenHit;

    /// <summary>
    /// Yaw-only aim target; turretGun turns toward it a little each frame.
    /// </summary>
    private Quaternion turretAimRotation;

    public override void Awake()
    {
        base.Awake();
        healthEnemy = GetComponent<Health>();
    }

    public override void Start()
    {
        // Speeds are set through each clip's own name, so every clip assigned here must exist in
        // animationComponent.
        this.animationComponent[this.emersionAnimation.name].speed = this.emersionAnimationSpeed;
        this.animationComponent[this.attackAnimation.name].speed = this.attackAnimationSpeed;
        this.animationComponent[this.immersionAnimation.name].speed = this.immersionAnimationSpeed;
        this.enemyIsActive = false;
        base.Start();

        for (int i = 0; i < waterParticles.Length; i++)
        {
            waterParticles[i].Stop();
        }

        materialProperty.AddColor(tagID, colorhits);
        materialPropertyWhite.AddColor(tagID, Color.white);

        // Health calls EnemyIsDeadCallback when it runs out; OnDestroy clears this registration.
        healthEnemy.setDelegateNoHealth(EnemyIsDeadCallback);
        // Loaded here and released in OnDestroy, so the splash sound is available for
        // PlayEmersionSound.
        SoundManager.instance.LoadSound(this.soundSplashWater, 1f, false);

        // Dialogs toggle enemyIsActive through PauseEnemyOnDialogs; OnDestroy removes this
        // subscription.
        RootGameManager.instance.E_EventGameInDialogs += PauseEnemyOnDialogs;
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the manager instance still exists.
        if (RootGameManager.instance != null)
        {
            RootGameManager.instance.E_EventGameInDialogs -= PauseEnemyOnDialogs;
        }
        SoundManager.instance.RemoveSound(this.soundSplashWater);
        this.materialProperty = null;
        this.materialPropertyWhite = null;
        this.hitPartRenderer = null;
        this.hitPartHeadRenderer = null;
        this.healthEnemy.setDelegateNoHealth(null);
        this.animationComponent = null;
        this.turretGun = null;
        the3DCamera = null;
        healthEnemy = null;
    }

    /// <summary>
    /// Full reset: it also stops the water particles and clears enemyIsActive, which
    /// RestartEnemyForNextWave leaves alone.
    /// </summary>
    public override void RestartEnemy()
    {
        base.RestartEnemy();
        for (int i = 0; i < waterParticles.Length; i++)
        {
            waterParticles[i].Stop();
        }
        this.wasKilled = false;
        this.enemyIsActive = false;
        this.isAlive = false;
        this.hasBeenHit = false;
        // Parks the hit box so a fish that is not alive cannot be hit before
        // RecalculateColliderBounds moves it again.
        this.hitBox.position = outsideScreen;
        this.headGO.SetActive(true);
        if (this.healthEnemy != null)
        {
            this.healthEnemy.RestoreHealth();
        }
    }

    /// <summary>
    /// Used by SetEnemyPosition. Unlike RestartEnemy it keeps the particles and enemyIsActive as
    /// they are; ActivateEnemy sets enemyIsActive again later.
    /// </summary>
    private void RestartEnemyForNextWave()
    {
        base.RestartEnemy();
        this.wasKilled = false;
        this.isAlive = false;
        this.hasBeenHit = false;
        this.hitBox.position = outsideScreen;
        this.headGO.SetActive(true);
        if (this.healthEnemy != null)
        {
            this.healthEnemy.RestoreHealth();
        }
    }

    /// <summary>
    /// Runs after the immersion animation. It adds clearing the flash flag, isAlive and the hit box
    /// position to the base removal.
    /// </summary>
    public override void RemoveDeadEnemy()
    {
        base.RemoveDeadEnemy();
        this.hasBeenHit = false;
        this.isAlive = false;
        this.hitBox.position = outsideScreen;
    }

    /// <summary>
    /// True while a dialog is open, which stops UpdateEnemy.
    /// </summary>
    private void PauseEnemyOnDialogs(bool theValue)
    {
        this.enemyIsActive = !theValue;
    }

    /// <summary>
    /// Marks the fish dead, explodes and hides the head, starts sinking, and parks the hit box at
    /// once so no later bullet registers.
    /// </summary>
    private void EnemyIsDeadCallback()
    {
        this.SetDeadEnemy();
        this.EnableDeathEffect();
        this.ChangeAnimationToImmersion();
        this.hitBox.position = outsideScreen;
    }

    private void RemoveHealth(int _valueHit)
    {
        if (this.healthEnemy != null)
        {
            this.healthEnemy.RemoveHealth(_valueHit);
        }
    }

    /// <summary>
    /// Plain overload: removes the raw value with no weapon scaling, flash or sound.
    /// </summary>
    public override void EnableHitEffect(int _valueHit)
    {
        if (this.isAlive)
        {
            this.RemoveHealth(_valueHit);
        }
    }

    /// <summary>
    /// Damage scaling comes from the player's current weapon and its power, not from bulletType,
    /// which only decides whether a missile explosion plays. Example: machine gun at power 2 with a
    /// hit of 10 and a multiplier of 0.5 removes 5.
    /// </summary>
    public override void EnableHitEffect(int _valueHit, Vector3 hitPoint, _BulletTypes bulletType)
    {
        if (this.isAlive)
        {
            switch (this.thePlayer.GetCurrentWeapon())
            {
                case _BulletTypes._machineGun:
                    {
                        switch (this.thePlayer.GetCurrentWeaponPower())
                        {
                            case 1:
                                {
                                    this.RemoveHealth(_valueHit);
                                    break;
                                }
                            case 2:
                                {
                                    this.RemoveHealth((int)(_valueHit * RootGameManager.instance.damageValueFor2Bullets));
                                    break;
                                }
                            case 3:
                                {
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
                        switch (this.thePlayer.GetCurrentSecondaryWeaponPower())
                        {
                            case 1:
                                {
                                    this.RemoveHealth(_valueHit);
                                    break;
                                }
                            case 2:
                                {
                                    // Power 2 of the secondary weapon uses the three-bullet
                                    // multiplier; every other power removes the raw value.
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

                default:
                    break;
            }

            // On a killing hit only this sound plays; the explosion and sinking come from
            // EnemyIsDeadCallback.
            if (healthEnemy.GetHealth() <= 0)
            {
                SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
            }
            else
            {
                if (bulletType == _BulletTypes._missileBullet)
                {
                    SoundManager.instance.PlaySound(SoundsGame.instance.soundExplosionPlayerMissile);
                    ExplosionManager.instance.EnableExplosion(explosionType, this.timeToDisableExplosion, this.explosionPivotTr.position, this.explosionPivotTr.position, RootGameManager.instance.defaultSpeedForStaticObjects, false);
                }

                // The sound plays only when a new flash starts, so hits landing within hitTime of
                // the flash are silent.
                if (!this.hasBeenHit)
                {
                    this.hasBeenHit = true;
                    this.hitPartRenderer.SetPropertyBlock(this.materialProperty);
                    this.hitPartHeadRenderer.SetPropertyBlock(this.materialProperty);
                    TimerManager.StartTimer(hitTime, this.ResetHitColor);
                    SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyHitOrganic2);
                }
            }
        }
    }

    private void ResetHitColor()
    {
        this.hasBeenHit = false;
        this.hitPartRenderer.SetPropertyBlock(this.materialPropertyWhite);
        this.hitPartHeadRenderer.SetPropertyBlock(this.materialPropertyWhite);
    }

    private void EnableDeathEffect()
    {
        ExplosionManager.instance.EnableExplosion(explosionType, this.timeToDisableExplosion, this.explosionPivotTr.position, this.explosionPivotTr.position, RootGameManager.instance.defaultSpeedForStaticObjects, false);
        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyDead);

        this.headGO.SetActive(false);
    }

    /// <summary>
    /// Runs only when the game is unpaused, no dialog is open, and the fish is alive.
    /// </summary>
    public override void UpdateEnemy()
    {
        if (gameInPause == false && this.enemyIsActive)
        {
            if (this.isAlive)
            {
                // The hit box and aim target are refreshed on even frames only, but the turret
                // still steps toward the last target every frame.
                if (Time.frameCount % 2 == 0)
                {
                    Vector3 viewPos = the3DCamera.WorldToViewportPoint(tr.position);
                    RecalculateColliderBounds(ref viewPos);

                    this.CalculateTurretRotation();
                }
                this.turretGun.rotation = Quaternion.RotateTowards(this.turretGun.rotation, this.turretAimRotation, this.turretRotationSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Reschedules itself every fireRate seconds while alive, even on runs where it doesn't fire.
    /// Once the fish is dead the chain stops at the next run.
    /// </summary>
    public override void ShootProcess()
    {
        if (this.isAlive)
        {
            Vector3 viewPoint = the3DCamera.WorldToViewportPoint(tr.position);
            // Fires only while the fish is between 25% and 95% of the screen height, so it doesn't
            // shoot from the screen edges.
            if (viewPoint.y > 0.25f && viewPoint.y < 0.95f)
            {
                if (primaryShoot.CanShoot())
                {
                    primaryShoot.SetShootValues(ShootingPoint, null, RootGameManager.instance.defaultSpeedForStaticObjects);
                    primaryShoot.ShootProcess();
                    this.ChangeAnimationToAttack();
                }
            }
            TimerManager.StartTimer(this.fireRate, this.ShootProcess);
        }
    }

    public override void HandleE_EvntPrimaryShootFired()
    {
        SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyShoot1);
    }

    private void CalculateTurretRotation()
    {
        // Flattened to the horizontal plane, so the turret only yaws toward the player.
        Vector3 dir = this.thePlayer.transform.position - this.turretGun.position;
        dir.y = 0f;
        this.turretAimRotation = Quaternion.LookRotation(dir);
    }

    private void ChangeAnimationToAttack()
    {
        animationComponent.Play(this.attackAnimation.name);
    }

    private void ChangeAnimationToEmersion()
    {
        this.animationComponent.Play(this.emersionAnimation.name);
        // Activation waits twice the clip length: a 1.5 second emersion clip makes the fish alive
        // after 3 seconds. The splash comes 0.3 seconds in.
        TimerManager.StartTimer(this.animationComponent[this.emersionAnimation.name].length * 2f, this.ActivateEnemy);
        TimerManager.StartTimer(0.3f, this.PlayEmersionSound);
    }

    private void ChangeAnimationToImmersion()
    {
        this.animationComponent.CrossFade(this.immersionAnimation.name, 0.1f);
        // RemoveDeadEnemy runs after twice the immersion clip's length, which lets the sinking
        // play out first.
        TimerManager.StartTimer(this.animationComponent[this.immersionAnimation.name].length * 2f, this.RemoveDeadEnemy);
    }

    private void PlayEmersionSound()
    {
        for (int i = 0; i < waterParticles.Length; i++)
        {
            waterParticles[i].Play();
        }
        SoundManager.instance.PlaySound(this.soundSplashWater);
    }

    private void ParticlesWater()
    {
        for (int i = 0; i < waterParticles.Length; i++)
        {
            waterParticles[i].Play();
        }
    }

    /// <summary>
    /// Acts only on a fish that is not alive. It shows the model and head and starts surfacing;
    /// isAlive stays false until ActivateEnemy runs.
    /// </summary>
    private void ActivateThisGroundEnemy()
    {
        if (this.isAlive == false)
        {
            this.wasKilled = false;
            this.isAlive = false;
            this.renderMesh.gameObject.SetActive(true);
            this.headGO.SetActive(true);
            this.ChangeAnimationToEmersion();
        }
    }

    /// <summary>
    /// Places the fish hidden at its start point, facing the player on the XZ plane, then polls
    /// every 0.01 seconds until it is in view.
    /// </summary>
    public override void SetEnemyPosition()
    {
        this.RestartEnemyForNextWave();
        this.tr.position = this.initialPosition;
        this.foamEffectGO.SetActive(false);
        renderMesh.gameObject.SetActive(false);

        Vector3 dir = thePlayer.transform.position - tr.position;
        dir.y = 0;

        tr.rotation = Quaternion.LookRotation(dir);

        hitBox.parent = null;

        hitPartRenderer.SetPropertyBlock(this.materialPropertyWhite);
        hitPartHeadRenderer.SetPropertyBlock(this.materialPropertyWhite);

        // When set, the placeholder's rotation replaces the facing toward the player.
        if (rotateToPlaceHolderPoint)
        {
            tr.rotation = initialRotation;
        }

        this.InvokeRepeating("CalculatePositionToActivateEnemy", 0.01f, 0.01f);
    }
    public override void ActivateEnemy()
    {
        foamEffectGO.SetActive(true);
        TimerManager.StartTimer(this.fireRate, this.ShootProcess);
        isAlive = true;
        // A fish that activates while a dialog is open stays frozen until the dialog event clears
        // it.
        this.enemyIsActive = !RootGameManager.instance.gameinDialogs;
    }

    private void CalculatePositionToActivateEnemy()
    {
        Vector3 viewPos = the3DCamera.WorldToViewportPoint(tr.position);
        // Surfacing starts once the fish is below 94% of the viewport height, and the polling is
        // cancelled so this runs once per placement.
        if (viewPos.y < 0.94f)
        {
            this.ActivateThisGroundEnemy();
            this.CancelInvoke("CalculatePositionToActivateEnemy");
        }
    }

    /// <summary>
    /// Tests on the XZ plane against the detached hit box, and returns 1 for a hit or 0 for a miss.
    /// Example: a bullet at (3, 5, 4) and a hit box at (3, 0, 4.5) are 0.25 apart squared, so the
    /// bullet hits when sqrDetectionRadius is above 0.25.
    /// </summary>
    public override int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
    {
        if (isAlive)
        {
            bulletPos.y = 0;
            Vector3 hitBoxPosition = new Vector3(hitBox.position.x, 0f, hitBox.position.z);
            Vector3 diff = bulletPos - hitBoxPosition;
            if (diff.sqrMagnitude < this.sqrDetectionRadius)
            {
                this.EnableHitEffect(hitValue, bulletPos, bulletType);
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Tests against the fish's own position instead of the hit box, and has no isAlive gate of its
    /// own; EnableHitEffect ignores a fish that is not alive.
    /// </summary>
    public override int CheckBulletCollisionNohitBox(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
    {
            bulletPos.y = 0;
            Vector3 bodyPosition = new Vector3(tr.position.x, 0f, tr.position.z);
            Vector3 diff = bulletPos - bodyPosition;
            if (diff.sqrMagnitude < this.sqrDetectionRadius)
            {
                this.EnableHitEffect(hitValue, bulletPos, bulletType);
                return 1;
            }

        return 0;
    }

    /// <summary>
    /// Same scheme as the hit box placement elsewhere, with its own bands. Example: a distance of
    /// 10 gives a factor of 0.5, so a player 4 units above the fish moves the box 2 units back
    /// along x. A viewport x of 0.7 gives z = fish z + 0.58.
    /// </summary>
    private void RecalculateColliderBounds(ref Vector3 thePos)
    {
        float distance = tr.position.x - thePlayer.GetPlayerPosition().x;
        float hitBoxFactor = 0f;

        if (distance <= 9.5f)
        {
            hitBoxFactor = 0.4f;
        }
        else if (distance <= 10.5f)
        {
            hitBoxFactor = 0.5f;
        }
        else if (distance <= 11.5f)
        {
            hitBoxFactor = 0.65f;
        }
        else if (distance <= 14.5f)
        {
            hitBoxFactor = 0.7f;
        }
        else if (distance <= 16.5f)
        {
            hitBoxFactor = 0.75f;
        }
        else if (distance <= 18.5f)
        {
            hitBoxFactor = 0.85f;
        }
        else if (distance <= 22.5f)
        {
            hitBoxFactor = 0.85f;
        }
        else if (distance <= 25.5f)
        {
            hitBoxFactor = 0.9f;
        }
        else
        {
            hitBoxFactor = 1f;
        }


        // A viewport x that lands in no band, such as one at or below 0 or exactly on a band edge,
        // leaves the hit box where the last update put it.
        if (thePos.x > 0f && thePos.x < 0.3f)
        {
            hitBox.position = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor, 0f, tr.position.z - (thePos.x + 0.3f));
        }
        else if (thePos.x > 0.3f && thePos.x < 0.5f)
        {
            hitBox.position = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor, 0f, tr.position.z - thePos.x);
        }
        else if (thePos.x > 0.502f && thePos.x < 0.61f)
        {
            hitBox.position = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor, 0f, tr.position.z);
        }
        else if (thePos.x > 0.61f && thePos.x < 0.81f)
        {
            hitBox.position = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor, 0f, tr.position.z + (thePos.x - 0.12f));
        }
        else if (thePos.x > 0.81f && thePos.x < 0.91f)
        {
            hitBox.position = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor, 0f, tr.position.z + (thePos.x - 0.25f));
        }
        else if (thePos.x > 0.91f)
        {
            hitBox.position = new Vector3(tr.position.x - (thePlayer.GetPlayerPosition().y - tr.position.y) * hitBoxFactor, 0f, tr.position.z + (thePos.x - 0.3f));
        }

    }
}
