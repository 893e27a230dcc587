/*
 * Gives each pooled enemy one life cycle, driven by its owner. The owner sets the ids and the
 * death callback, then calls RestartEnemy, ActivateEnemy and finally one of EnemyDead,
 * RemoveDeadEnemy or PathCompleted. The deathSent flag lets the callback fire only once per life;
 * RestartEnemy and ActivateEnemy clear it again. Awake reads the player, quality and pause state
 * from RootGameManager.instance, so that manager must exist first. Later pause changes arrive
 * through its event.
 */
using UnityEngine;

/// <summary>
/// Base of every pooled enemy: state flags, pool ids, owner notification on death and the
/// virtual surface the enemy classes override.
/// </summary>
public class BaseEnemy : MonoBehaviour
{
	public delegate void EvntEnemyDead(BaseEnemy theEnemy);

	public int scoreEnemy = 100;
	public int damageOnCollision = 20;
	public float detectionBulletRadius = 0.7f;
	public float restoreEnemyTimeForNextWave = 1.0f;
	public bool isBoss;
	public Transform renderMesh;
	public Transform ShootingPoint;
	public AdjustShadowEnemies shadowEnemiesScript;
	[HideInInspector]
	public PrimaryShoot primaryShoot;
	// Set by the ground manager from the tile marker before SetEnemyPosition.
	[HideInInspector]
	public Vector3 initialPosition;
	[HideInInspector]
	public Quaternion initialRotation = Quaternion.identity;
	[HideInInspector]
	public bool rotateToPlaceHolderPoint;

	protected Transform tr;
	protected PlayerManager thePlayer;
	protected Camera the3DCamera;
	/// <summary>
	/// isAlive is true only from ActivateEnemy until a death path; wasKilled tells a kill apart
	/// from an escape.
	/// </summary>
	protected bool isAlive, wasKilled, maxQualitySettings, gameInPause;
	protected int tagID, waveID;
	protected float sqrDetectionRadius;
	protected Vector3 outsideScreen = new Vector3(-3000f, -2000f, -2000f);

	/// <summary>
	/// Holds a single callback: setDelegateEnemyDead replaces it rather than adding another.
	/// </summary>
	EvntEnemyDead E_EvntEnemyDead;
	int uniqueID, enemyID;
	bool readyToSpawn, deathSent;

	public virtual void Awake()
	{
		tr = transform;
		thePlayer = RootGameManager.instance.thePlayer;
		primaryShoot = GetComponent<PrimaryShoot>();
		// Stored squared: the hit tests compare squared distances.
		sqrDetectionRadius = detectionBulletRadius * detectionBulletRadius;
		// Only a quality value of exactly 1.0 counts as maximum quality.
		maxQualitySettings = RootGameManager.instance.qualityValue == 1.0f;
		// Copies the current pause state so an enemy created during a pause starts paused;
		// SetGameInPause handles later changes.
		gameInPause = RootGameManager.instance.gameinPause;
		if(primaryShoot != null)
		{
			primaryShoot.E_EvntPrimaryShootFired += HandleE_EvntPrimaryShootFired;
			primaryShoot.E_EvntPrimaryShootCompleted += HandleE_EvntPrimaryShootCompleted;
		}
	}

	public virtual void Start()
	{
		// The property id is cached so the _Color value can be set by id instead of by name.
		tagID = Shader.PropertyToID("_Color");
		the3DCamera = Camera.main;
	}

	void OnEnable()
	{
		// The null check covers enabling before the manager exists; pairing with OnDisable keeps
		// at most one subscription per enable.
		if(RootGameManager.instance != null)
		{
			RootGameManager.instance.E_EventGamePaused += SetGameInPause;
		}
	}

	void OnDisable()
	{
		if(RootGameManager.instance != null)
		{
			RootGameManager.instance.E_EventGamePaused -= SetGameInPause;
		}
	}

	void SetGameInPause(bool theValue)
	{
		gameInPause = theValue;
	}

	//-----------------------------------------------------
	//POOL AND OWNER
	public void setDelegateEnemyDead(EvntEnemyDead newcallback)
	{
		E_EvntEnemyDead = newcallback;
	}

	public void SetUniqueID(int newID) { uniqueID = newID; }
	public int GetUniqueID() { return uniqueID; }
	public void SetEnemyID(int newID) { enemyID = newID; }
	public int GetEnemyID() { return enemyID; }
	public void SetWaveID(int newID) { waveID = newID; }
	public int GetWaveID() { return waveID; }
	public void SetEnemyReadyToSpawn(bool newValue) { readyToSpawn = newValue; }
	public bool GetEnemyReadyToSpawn() { return readyToSpawn; }
	public bool GetEnemyAlive() { return isAlive; }
	public bool GetWasKilled() { return wasKilled; }
	public bool GetIsBoss() { return isBoss; }
	public Vector3 GetEnemyPosition() { return tr.position; }

	// Once per life: the owner reads GetWasKilled and scoreEnemy.
	public void DelegateSendScoreEnemyDead()
	{
		if(deathSent)
			return;
		deathSent = true;
		if(E_EvntEnemyDead != null)
		{
			E_EvntEnemyDead(this);
		}
	}

	public void EnemyDead()
	{
		// The flags are set before the notification, so the owner reads GetWasKilled as true and
		// awards scoreEnemy.
		SetDeadEnemy();
		DelegateSendScoreEnemyDead();
	}

	// Without notifying: RemoveDeadEnemy does that later.
	public void SetDeadEnemy()
	{
		// The position is left unchanged: the enemy stays where it died until RemoveDeadEnemy
		// parks it.
		isAlive = false;
		wasKilled = true;
		readyToSpawn = false;
	}

	public bool CheckCollisionWithPlayer(Vector3 playerPos, Vector3 partPos, float radius)
	{
		// Same plane shift as the bullet tests: the part is moved on x by its height below the player.
		Vector3 diff = new Vector3(playerPos.x - (partPos.x - (playerPos.y - partPos.y)), 0, playerPos.z - partPos.z);
		// Worked example: player (0,5,0) and part (2,3,0) give 2 − (5 − 3) = 0 on x, so the
		// distance is zero and the test hits.
		return diff.sqrMagnitude < radius * radius;
	}

	//-----------------------------------------------------
	//VIRTUAL SURFACE
	public virtual void RestartEnemy()
	{
		// Stops any Invoke still pending from the previous life.
		CancelInvoke();
		isAlive = false;
		wasKilled = false;
		readyToSpawn = false;
		deathSent = false;
		tr.position = outsideScreen;
	}

	public virtual void RemoveDeadEnemy()
	{
		isAlive = false;
		readyToSpawn = false;
		tr.position = outsideScreen;
		// wasKilled keeps its value here, so the owner scores an enemy that went through
		// SetDeadEnemy and no other.
		DelegateSendScoreEnemyDead();
	}

	public virtual void ActivateEnemy()
	{
		isAlive = true;
		wasKilled = false;
		readyToSpawn = false;
		// Clearing deathSent lets the new life notify its owner once.
		deathSent = false;
		if(shadowEnemiesScript != null)
		{
			shadowEnemiesScript.DisableShadow(false);
		}
		// A path walker starts on waypoint 0 facing waypoint 1.
		Movements movements = GetComponent<Movements>();
		if(movements != null && movements.assignedPathWP != null)
		{
			movements.ResetValues();
			// The path needs at least two waypoints, for the start point and the facing direction.
			tr.position = movements.assignedPathWP.GetWaypointByID(0).position;
			tr.rotation = Quaternion.LookRotation(movements.assignedPathWP.GetWaypointByID(1).position - tr.position);
		}
	}

	// An enemy that escaped leaves without score.
	public virtual void PathCompleted(bool destroyAtendpath)
	{
		if(destroyAtendpath)
		{
			isAlive = false;
			// With wasKilled false the owner gives no score; with destroyAtendpath false nothing
			// changes.
			wasKilled = false;
			readyToSpawn = false;
			DelegateSendScoreEnemyDead();
		}
	}

	public virtual void SetEnemyPosition()
	{
		tr.position = initialPosition;
		tr.rotation = initialRotation;
	}

	public virtual void AssignPath(WaypointsManager newPath)
	{
		// Keeps the enemy's current waveID.
		AssignPath(newPath, waveID);
	}

	public virtual void AssignPath(WaypointsManager newPath, int waveValue)
	{
		waveID = waveValue;
		Movements movements = GetComponent<Movements>();
		if(movements != null)
		{
			// renderMesh must be assigned whenever a Movements component is present.
			movements.SetMovementValues(newPath, renderMesh.localRotation);
		}
	}

	public virtual void UpdateEnemy() { }
	public virtual void EnableHitEffect(int _valueHit) { }
	/// <summary>
	/// By default it drops the hit point and bullet type and forwards only the hit value.
	/// </summary>
	public virtual void EnableHitEffect(int _valueHit, Vector3 theHitPoint, _BulletTypes bulletType) { EnableHitEffect(_valueHit); }
	// An enemy without hit points of its own is hit within detectionBulletRadius of its position (on the flight plane).
	public virtual int CheckBulletCollision(Vector3 bulletPos, int hitValue, _BulletTypes bulletType)
	{
		Vector3 dir = bulletPos - tr.position;
		// The height is ignored. With detectionBulletRadius 0.7 (squared 0.49), a bullet 0.6 away
		// on the plane (0.36) hits and returns 1.
		dir.y = 0;
		if(!isAlive || dir.sqrMagnitude >= sqrDetectionRadius)
			return 0;
		EnableHitEffect(hitValue, bulletPos, bulletType);
		return 1;
	}
	/// <summary>
	/// A return of 0 means no hit.
	/// </summary>
	public virtual int CheckBulletCollisionNohitBox(Vector3 bulletPos, int hitValue, _BulletTypes bulletType) { return 0; }
	public virtual void ShootProcess() { }
	public virtual void HandleE_EvntPrimaryShootFired() { }
	public virtual void HandleE_EvntPrimaryShootCompleted() { }
	public virtual void ChangeAnimationToIdle() { }
	public virtual void ChangeAnimationToWalk() { }
}
