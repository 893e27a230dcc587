/*
 * Drives the player ship each frame. Bonus timers tick first; then a dead ship counts down to
 * respawn, and a live one outside intro mode moves through PlayerControls and auto-fires. Damage
 * goes through the Health component, which calls PlayerNoHealth at zero; that removes a life and
 * either schedules a respawn or raises game over. Pickups arrive through trigger contact and
 * change weapon power, fire rate, shield, bombs, health or lives, then raise
 * E_EvntPlayerGotPowerUp. RestartLevel restores the starting values and puts the ship back into
 * intro mode.
 */
using UnityEngine;

/// <summary>
/// The player ship: moves through PlayerControls, auto-fires through the bullet manager, takes
/// damage on a 0-100 health scale with lives and game over, and applies picked ItemBonus objects.
/// In intro mode it takes no input, fires nothing and takes no damage.
/// </summary>
public class PlayerManager : MonoBehaviour
{
	/// <summary>
	/// The float is the health change and the bool tells healing (true) from damage (false).
	/// </summary>
	public System.Action<float, bool> E_EvntPlayerDamaged;
	public System.Action E_EvntPlayerIsDead;
	public System.Action E_EvntPlayerGameOver;
	public System.Action<BonusType> E_EvntPlayerGotPowerUp;
	public System.Action E_EvntPlayerAddedBomb;
	public System.Action E_EvntPlayerUsedSpecialAttack;
	public System.Action E_EvntPlayerPowerUpDoubleScoreDisabled;
	public System.Action E_EvntPlayerHasMissiles;
	public System.Action E_EvntPlayerHasNOMissiles;

	public int lives = 3;
	public int megaBombs = 1;
	public Transform childMesh;
	public Transform shootingPoint;
	public GameObject shieldGO;
	public Vector2 leftRightRotationLimit = new Vector2(-35f, 35f);
	public float fireRate = 0.15f;
	public float missileRate = 1.0f;
	public float shootSpeed = 0f;
	public int restoreHealthValue = 50;
	public float contactHitInterval = 0.5f;
	public float respawnTime = 2.0f;
	public float invulnerableTimeAfterRespawn = 2.0f;

	// Machine gun power 1..5 (5 adds missiles), 3-way power 1..2.
	const int maxWeaponPower = 5;
	const int maxSecondaryWeaponPower = 2;

	PlayerControls controls = new PlayerControls();
	Health health;
	Rigidbody rb;
	Transform tr;
	BulletRootManager bulletManager;

	Vector3 initialPosition;
	Quaternion initialRotation, initialMeshRotation;
	int initialLives, initialMegaBombs;

	bool introMode, playerDead, shieldActive, hasMissiles, useSecondaryWeapon;
	int weaponPower = 1, secondaryWeaponPower = 1;
	/// <summary>
	/// invulnerableUntil and nextContactHit are absolute Time.time stamps; the other values here
	/// are countdowns.
	/// </summary>
	float fireTimer, missileTimer, respawnTimer, invulnerableUntil, nextContactHit;
	/// <summary>
	/// fireRateFactor scales fireRate: 0.5 gives a shot every 0.075 s, and 2 gives one every 0.3 s.
	/// </summary>
	float fireRateFactor = 1f, fireRateTimer, shieldTimer, doubleScoreTimer;

	void Awake()
	{
		tr = transform;
		rb = GetComponent<Rigidbody>();
		health = GetComponent<Health>();
		// Health calls PlayerNoHealth when it runs out, and that handler drives death, lives and
		// game over.
		health.setDelegateNoHealth(PlayerNoHealth);
		initialPosition = tr.position;
		initialRotation = tr.rotation;
		initialMeshRotation = childMesh.localRotation;
		initialLives = lives;
		initialMegaBombs = megaBombs;
		controls.InitControls(tr, rb, childMesh, leftRightRotationLimit);
		shieldGO.SetActive(false);
	}

	void Start()
	{
		bulletManager = RootGameManager.instance.bulletManagerGlobal;
		controls.SetCamera(Camera.main);
	}

	void Update()
	{
		// While the game is paused, nothing runs here, not even the bonus or respawn timers.
		if(RootGameManager.instance.gameinPause)
			return;

		// Bonus timers keep running while the ship is dead or in intro mode.
		UpdateBonusTimers();

		if(playerDead)
		{
			// With no lives left the ship stays dead until RestartLevel.
			if(lives > 0)
			{
				respawnTimer -= Time.deltaTime;
				if(respawnTimer <= 0)
					Respawn();
			}
			return;
		}

		if(introMode)
			return;

		controls.UpdateMovements(initialPosition);
		if(RootGameManager.instance._controls == ControlType.GravityBased)
			controls.UpdateMovementRigidBody();
		// The banking eases back to level when no direction is held.
		if(controls.GetShipDirection() == enumShipDirection.None)
			childMesh.localRotation = Quaternion.Lerp(childMesh.localRotation, initialMeshRotation, 5 * Time.deltaTime);

		AutoFire();
	}

	void AutoFire()
	{
		fireTimer -= Time.deltaTime;
		if(fireTimer <= 0)
		{
			// The timer is reloaded on each shot, so at most one shot is fired per frame. Because
			// fireTimer starts at 0, the first shot goes out immediately.
			fireTimer = fireRate * fireRateFactor;
			bulletManager.StartShoot(shootingPoint.position, shootingPoint, shootSpeed, weaponPower, GetCurrentWeapon());
			SoundManager.instance.PlaySound(useSecondaryWeapon ? SoundsGame.instance.soundPlayerFire3Way : SoundsGame.instance.soundPlayerFire);
		}

		if(hasMissiles)
		{
			missileTimer -= Time.deltaTime;
			// Missiles start along the rotation's right axis: the ship's own rotation points it ahead.
			if(missileTimer <= 0 && bulletManager.StartShootMissile(shootingPoint.position, tr.rotation, shootSpeed))
			{
				// The timer reloads only when the manager accepted the missile; a refused missile
				// is tried again on the next frame.
				missileTimer = missileRate;
				SoundManager.instance.PlaySound(SoundsGame.instance.soundPlayerMissile);
			}
		}
	}

	void UpdateBonusTimers()
	{
		// A timer at zero or below means that bonus is not active, so nothing counts down.
		if(fireRateTimer > 0)
		{
			fireRateTimer -= Time.deltaTime;
			if(fireRateTimer <= 0)
				fireRateFactor = 1f;
		}
		if(shieldTimer > 0)
		{
			shieldTimer -= Time.deltaTime;
			if(shieldTimer <= 0)
				SetShield(false);
		}
		if(doubleScoreTimer > 0)
		{
			doubleScoreTimer -= Time.deltaTime;
			if(doubleScoreTimer <= 0)
				DisableDoubleScore();
		}
	}

	//-----------------------------------------------------
	//INTRO AND POSITION
	public void ActivateIntro()
	{
		// Movement and touch state are cleared so that no input carries over while the intro runs.
		introMode = true;
		controls.SetInMovement(false);
		controls.SetFingerID(-1);
		controls.SetShipDirection(enumShipDirection.None);
	}

	public void DeActivateIntro()
	{
		introMode = false;
		// The touch control eases toward its last touch: start it where the ship is.
		controls.SetLastTouch(tr.position);
	}

	public void SetInitialPosition(Vector3 pos)
	{
		initialPosition = pos;
		controls.SetLastTouch(pos);
	}

	public Vector3 GetPlayerPosition()
	{
		return tr.position;
	}

	public void SetMainCameraForPlayer(GameObject cameraGO)
	{
		controls.SetCamera(cameraGO.GetComponent<Camera>());
	}

	public void ResetRotation()
	{
		tr.rotation = initialRotation;
		childMesh.localRotation = initialMeshRotation;
		controls.SetShipDirection(enumShipDirection.None);
	}

	//-----------------------------------------------------
	//DAMAGE, LIVES
	public bool GetPlayerDead()
	{
		return playerDead;
	}

	public void EnableHitEffect(BulletObject theBullet)
	{
		TakeDamage(theBullet.damagePerHit);
	}

	/// <summary>
	/// Body contact: enemies report it every overlapping frame, so it counts once per contactHitInterval.
	/// </summary>
	public void EnableHitEffect(int damage)
	{
		// With an interval of 0.5, hits at 10.0 and 10.5 count and one at 10.3 does not. The stamp
		// moves forward even when TakeDamage then ignores the hit.
		if(Time.time < nextContactHit)
			return;
		nextContactHit = Time.time + contactHitInterval;
		TakeDamage(damage);
	}

	void TakeDamage(int damage)
	{
		// Damage is ignored during the intro, while dead, with the shield up and during the
		// invulnerable time after a respawn.
		if(introMode || playerDead || shieldActive || Time.time < invulnerableUntil)
			return;

		SoundManager.instance.PlaySound(SoundsGame.instance.soundPlayerHit);
		// The bar is told first: at zero health the death handler restores it right after.
		if(E_EvntPlayerDamaged != null)
			E_EvntPlayerDamaged(damage, false);
		health.RemoveHealth(damage);
	}

	void PlayerNoHealth()
	{
		playerDead = true;
		// With 3 lives, a death leaves 2 and a respawn; with 1 life, it leaves 0 and game over,
		// with no respawn timer.
		lives--;
		SoundManager.instance.PlaySound(SoundsGame.instance.soundDeadPlayer);
		childMesh.gameObject.SetActive(false);
		// Weapon power drops back to 1 and missiles go off, but the choice between machine gun and
		// 3-way stays.
		ResetWeapons();

		if(lives > 0)
		{
			respawnTimer = respawnTime;
			if(E_EvntPlayerIsDead != null)
				E_EvntPlayerIsDead();
		}
		else if(E_EvntPlayerGameOver != null)
		{
			E_EvntPlayerGameOver();
		}
	}

	void Respawn()
	{
		playerDead = false;
		health.RestoreHealth();
		childMesh.gameObject.SetActive(true);
		// Invulnerability after respawn runs on Time.time, so it can expire while the game is
		// paused.
		invulnerableUntil = Time.time + invulnerableTimeAfterRespawn;
	}

	public void RestartHealthOnNewLevel()
	{
		health.RestoreHealth();
	}

	public void RestartLevel()
	{
		lives = initialLives;
		megaBombs = initialMegaBombs;
		playerDead = false;
		invulnerableUntil = 0;
		nextContactHit = 0;
		health.RestoreHealth();
		childMesh.gameObject.SetActive(true);
		ResetWeapons();
		useSecondaryWeapon = false;
		fireRateFactor = 1f;
		fireRateTimer = 0;
		SetShield(false);
		if(doubleScoreTimer > 0)
			DisableDoubleScore();
		ResetRotation();
		// The ship comes back by tween; GameplayManager releases it afterwards.
		ActivateIntro();
	}

	void ResetWeapons()
	{
		weaponPower = 1;
		secondaryWeaponPower = 1;
		SetMissiles(false);
	}

	//-----------------------------------------------------
	//WEAPONS
	public _BulletTypes GetCurrentWeapon()
	{
		if(!useSecondaryWeapon)
			return _BulletTypes._machineGun;
		// A 3-way power of 2 selects the stronger 3-way bullet.
		return secondaryWeaponPower >= 2 ? _BulletTypes._3wayPlayer1 : _BulletTypes._3wayPlayer;
	}

	public int GetCurrentWeaponPower()
	{
		return weaponPower;
	}

	public int GetCurrentSecondaryWeaponPower()
	{
		return secondaryWeaponPower;
	}

	void SetMissiles(bool value)
	{
		// Events fire only when the state changes. Clearing missileTimer makes the first missile
		// fire on the next frame.
		if(hasMissiles == value)
			return;
		hasMissiles = value;
		missileTimer = 0;
		if(value && E_EvntPlayerHasMissiles != null)
			E_EvntPlayerHasMissiles();
		else if(!value && E_EvntPlayerHasNOMissiles != null)
			E_EvntPlayerHasNOMissiles();
	}

	public void UseSpecialAttack()
	{
		// A bomb can't be used while dead or with none left.
		if(megaBombs <= 0 || playerDead)
			return;
		megaBombs--;
		// The added-bomb event is also raised on use, so it fires whenever the bomb count changes.
		if(E_EvntPlayerAddedBomb != null)
			E_EvntPlayerAddedBomb();
		if(E_EvntPlayerUsedSpecialAttack != null)
			E_EvntPlayerUsedSpecialAttack();
	}

	//-----------------------------------------------------
	//SHIELD AND BONUS
	void SetShield(bool value)
	{
		shieldActive = value;
		// SetShield clears the timer, so a shield from ActiveShieldAfterDialogs lasts until it is
		// turned off. The addShield pickup sets the timer after calling this.
		shieldTimer = 0;
		shieldGO.SetActive(value);
	}

	public void ActiveShieldAfterDialogs()
	{
		SetShield(true);
	}

	public void DeactiveShieldPowerOnCutScenes()
	{
		SetShield(false);
	}

	void DisableDoubleScore()
	{
		doubleScoreTimer = 0;
		if(E_EvntPlayerPowerUpDoubleScoreDisabled != null)
			E_EvntPlayerPowerUpDoubleScoreDisabled();
	}

	void OnTriggerEnter(Collider other)
	{
		ItemBonus item = other.GetComponent<ItemBonus>();
		if(item != null && item.GetIsAlive() && !playerDead)
		{
			PickUpItem(item);
		}
	}

	void PickUpItem(ItemBonus item)
	{
		BonusType theType = item.GetBonusType();
		float bonusTime = item.GetTimerBonus();
		// The item is taken off the screen before its effect applies, so its alive check fails for
		// any further trigger.
		item.RemoveItemFromScreen();
		SoundManager.instance.PlaySound(SoundsGame.instance.soundPickUpObject);

		switch(theType)
		{
			case BonusType.increaseWeapon:
				if(useSecondaryWeapon)
				{
					// A power pickup raises only the weapon currently in use.
					secondaryWeaponPower = Mathf.Min(secondaryWeaponPower + 1, maxSecondaryWeaponPower);
				}
				else
				{
					weaponPower = Mathf.Min(weaponPower + 1, maxWeaponPower);
					// Missiles turn on when machine gun power reaches 5, for example from 4 to 5.
					// Further pickups keep it at 5.
					SetMissiles(weaponPower == maxWeaponPower);
				}
			break;
			case BonusType.changeWeapon:
				// Switching weapons keeps both power levels.
				useSecondaryWeapon = !useSecondaryWeapon;
			break;
			case BonusType.addShield:
				SetShield(true);
				shieldTimer = bonusTime;
			break;
			case BonusType.rapidFire:
				// A new fire-rate pickup replaces the factor and timer; it does not stack with the
				// previous one.
				fireRateFactor = 0.5f;
				fireRateTimer = bonusTime;
			break;
			case BonusType.slowFire:
				fireRateFactor = 2f;
				fireRateTimer = bonusTime;
			break;
			case BonusType.megaBomb:
				megaBombs++;
				if(E_EvntPlayerAddedBomb != null)
					E_EvntPlayerAddedBomb();
			break;
			case BonusType.restoreHealth:
				// The reported change is read back from Health rather than taken from
				// restoreHealthValue, so an add that is capped reports only what was gained.
				int before = health.GetHealth();
				health.AddHealthLimitedTo100(restoreHealthValue);
				if(E_EvntPlayerDamaged != null)
					E_EvntPlayerDamaged(health.GetHealth() - before, true);
			break;
			case BonusType.doubleScore:
				// Double score only starts a timer here; its end raises
				// E_EvntPlayerPowerUpDoubleScoreDisabled.
				doubleScoreTimer = bonusTime;
			break;
			case BonusType.extraLife:
				lives++;
			break;
		}

		if(E_EvntPlayerGotPowerUp != null)
			E_EvntPlayerGotPowerUp(theType);
	}
}
