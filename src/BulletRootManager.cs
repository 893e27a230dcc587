/*
 * Pools, fires, moves and collision-tests the shooter's bullets: the player's machine gun,
 * three-way shots and missiles, plus enemy, boss, bomb and ship bullets. Awake loads the bullet
 * definitions and builds the player pools once they load. InitBulletManager then sizes the enemy
 * pools from the wave and ground-enemy setups. Callers fire through StartShoot, StartShootMissile
 * and ShootBullet, which take ready objects from a pool and, for some kinds, add them to an alive
 * list that the EvntBulletDead handlers remove them from. Update, skipped while paused, advances
 * live bullets and tests them against enemies, bombs and the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Needs a WaveManager and a GroundEnemyManager on the same GameObject, which Awake fetches with
/// GetComponent. Needs bulletRootContainer set, because every pooled object is instantiated at its
/// position.
/// </summary>
public class BulletRootManager : MonoBehaviour
{
	private Vector3 turret1Pos = Vector3.zero;

	private Vector3 turret2Pos = Vector3.zero;

	/// <summary>
	/// Instantiated 30 times in InitPlayerBullets, and only when maxQualitySettings is true.
	/// </summary>
	public GameObject bulletCasePrefab;

	/// <summary>
	/// Every pooled bullet, sprite and case spawns at this object's position. Only the bullet cases
	/// are parented to it.
	/// </summary>
	public GameObject bulletRootContainer;

	/// <summary>
	/// Yaw step in degrees added before each of the 36 circle shots. At 10 the 36 steps add up to
	/// 360, so the turret ends at its starting yaw.
	/// </summary>
	public float angleCircleBullet = 10f;

	/// <summary>
	/// Half-width of the enemy three-way fan. The turret turns +a, then -2a, then +a, so with 7 the
	/// shots leave at +7, -7 and 0 degrees and the turret ends where it began.
	/// </summary>
	public float angle3WayBullet = 7f;

	/// <summary>
	/// Same +a, -2a, +a fan as angle3WayBullet, used for _3wayBulletTurret shots.
	/// </summary>
	public float angle3WayTurrets = 7f;

	/// <summary>
	/// Yaw step for each slide shot. The middle section turns the other way by this value plus 3
	/// degrees.
	/// </summary>
	public float angleForSlideBullet = 2.5f;

	public float angleForDoubleSlideBullet = 2.5f;

	/// <summary>
	/// Fan half-width for _3wayBulletBoss and _3wayManta. With 5.5 the shots leave at +5.5, -5.5
	/// and 0 degrees.
	/// </summary>
	public float angle3WayBossBullet = 5.5f;

	/// <summary>
	/// Fan half-width for player three-way shots. It is applied to the Transform the caller passes
	/// in, not to a turret of this class.
	/// </summary>
	public float angle3WayPlayer = 7.5f;

	/// <summary>
	/// Radius for player bullets hitting bombs and ships. Start squares it into sqrDetectionRadius,
	/// so the default 0.7 becomes 0.49, and a change made after Start is not picked up.
	/// </summary>
	public float detectionBulletRadius = 0.7f;

	/// <summary>
	/// Holds bulletDefinitionsList. The id fields below store indices into that list, and the pools
	/// copy damage, lifetime, speed, spread and health from its entries.
	/// </summary>
	private LoadBulletsBase bulletsDefinitions = new LoadBulletsBase();

	/// <summary>
	/// True only when the quality value is exactly 1. It decides whether the bullet-case pool is
	/// built, launched and updated.
	/// </summary>
	private bool maxQualitySettings;

	/// <summary>
	/// Scratch vector reused for muzzle offsets in MachineGun and as the yaw delta in CircleBullet,
	/// so neither allocates per shot.
	/// </summary>
	private Vector3 finalBulletPosition;

	private bool gameInPause;

	/// <summary>
	/// Squared form of detectionBulletRadius, compared with squared distances in CheckCollisionBomb
	/// so no square root is taken.
	/// </summary>
	private float sqrDetectionRadius;

	/// <summary>
	/// Index of the _machineGun definition. Every machine-gun shot applies it through
	/// SetBulletProperties.
	/// </summary>
	private int idMachineGunDefinition;

	private int id3WayDefinition;

	private int id3Way1Definition;

	/// <summary>
	/// One sprite Transform per machine-gun slot, indexed by counterBullets in step with
	/// bulletObjList.
	/// </summary>
	private BetterList<Transform> bulletSpritesPlayerList;

	/// <summary>
	/// Sprites for _3wayPlayer shots. They have no BulletObjects of their own: three-way shots
	/// reuse bulletObjList slots and take the sprite at the same index.
	/// </summary>
	private BetterList<Transform> bulletSpritesPlayer3WayList;

	private BetterList<Transform> bulletSpritesPlayer3Way1List;

	/// <summary>
	/// Player machine-gun pool, shared by three-way shots. counterBullets cycles through it as a
	/// ring.
	/// </summary>
	private BetterList<BulletObject> bulletObjList;

	private BetterList<BulletObject> missileObjList;

	/// <summary>
	/// Enemy bullets from both air and ground shooters. No alive list tracks them; Update scans the
	/// whole pool for live entries.
	/// </summary>
	private BetterList<BulletObject> bulletObjEnemyList;

	/// <summary>
	/// Boss bullets. Each entry carries a uniqueID counting up from 0 and is wired to
	/// BulletBossDead.
	/// </summary>
	private BetterList<BulletObject> bossesBulletsList;

	/// <summary>
	/// Bomb and ship bullets for worms and brain-bug bosses, wired to BulletBombDead with their own
	/// uniqueID sequence.
	/// </summary>
	private BetterList<BulletObject> bombsBulletList;

	private BetterList<BulletCase> bulletCaseList;

	/// <summary>
	/// Fired player bullets. Update moves only these and collision-tests only these; BulletDead
	/// removes entries by uniqueID.
	/// </summary>
	private BetterList<BulletObject> bulletsAliveList;

	private BetterList<BulletObject> bossesBulletsAliveList;

	private BetterList<BulletObject> bombsAndShipsAliveList;

	/// <summary>
	/// Shot counts where the slide pattern changes direction. InitBulletManager sets them from the
	/// slide pool size of 40 to 13 and 26.
	/// </summary>
	private int section1;

	private int section2;

	private int section1DoubleSlice;

	private int section2DoubleSlice;

	/// <summary>
	/// Speed passed to ShootBullet on enemy shots. The single-bullet paths reset it to
	/// initialExtraSpeed after firing; the pattern paths leave it as set.
	/// </summary>
	private float bulletExtraSpeed;

	private float initialExtraSpeed;

	/// <summary>
	/// Running count of slide shots across calls. It resets to 0 when the pattern ends after 54
	/// shots, and in InitBulletManager.
	/// </summary>
	private int totalBulletsFiredSlide;

	private int totalBulletsFiredSlide2;

	/// <summary>
	/// Muzzle of the current enemy shot. ShootBullet sets it before any pattern runs, and the
	/// pattern methods rotate it in place.
	/// </summary>
	private Transform turretTransform;

	private Transform turretTransform2;

	[HideInInspector]
	public PlayerManager thePlayer;

	private WaveManager waveManager;

	private GroundEnemyManager groundEnemyManager;

	/// <summary>
	/// Set by ActiveMissile and cleared by DeactiveMissile. Missiles move and collide only while it
	/// is true.
	/// </summary>
	private bool missileActive;

	/// <summary>
	/// Shots already fired in the current machine-gun volley. It persists between calls, so a
	/// volley interrupted by a busy slot resumes on the next call.
	/// </summary>
	private int cnt;

	/// <summary>
	/// Ring index into bulletObjList and the sprite lists, wrapped to 0 when it reaches the pool
	/// size.
	/// </summary>
	private int counterBullets;

	/// <summary>
	/// Shots already fired in the current player three-way volley, kept like cnt.
	/// </summary>
	private int cnt3Way;

	/// <summary>
	/// Read only when InitPlayerBullets runs, so later changes do not resize the missile pool.
	/// </summary>
	public int Maxmissile = 1;

	/// <summary>
	/// Set true by ShootBullet. Each firing path clears it once its pattern completes or its single
	/// shot goes out.
	/// </summary>
	public bool isFiring
	{
		get;
		set;
	}

	/// <summary>
	/// Quality is read first, because bulletCaseList exists only at maximum quality and every later
	/// use checks the same flag.
	/// </summary>
	void Awake()
	{
		if (RootGameManager.instance.qualityValue == 1f)
		{
			maxQualitySettings = true;
		}
		bulletObjList = new BetterList<BulletObject>();
		bulletObjEnemyList = new BetterList<BulletObject>();
		missileObjList = new BetterList<BulletObject>();
		bombsBulletList = new BetterList<BulletObject>();
		bossesBulletsList = new BetterList<BulletObject>();
		bulletsAliveList = new BetterList<BulletObject>();
		bossesBulletsAliveList = new BetterList<BulletObject>();
		bombsAndShipsAliveList = new BetterList<BulletObject>();
		bulletSpritesPlayerList = new BetterList<Transform>();
		bulletSpritesPlayer3WayList = new BetterList<Transform>();
		bulletSpritesPlayer3Way1List = new BetterList<Transform>();
		waveManager = GetComponent<WaveManager>();
		groundEnemyManager = GetComponent<GroundEnemyManager>();
		if (maxQualitySettings)
		{
			bulletCaseList = new BetterList<BulletCase>();
		}
		// The player pools are built in the callback, and only when it reports success. If loading
		// fails, bulletObjList stays empty.
		bulletsDefinitions.InitBulletsDefinition("BulletsList", delegate(bool success)
		{
			if (success)
			{
				InitPlayerBullets();
			}
		});
	}

	void Start()
	{
		sqrDetectionRadius = detectionBulletRadius * detectionBulletRadius;
	}

	/// <summary>
	/// Unity calls this after Awake, so the lists already exist. The pause subscription is skipped
	/// if RootGameManager has no instance yet.
	/// </summary>
	private void OnEnable()
	{
		if (RootGameManager.instance != null)
		{
			RootGameManager.instance.E_EventGamePaused += SetGameInPause;
		}
	}

	/// <summary>
	/// Tears everything down: unsubscribes the pause event, drops the death handlers from bullets
	/// still alive, destroys each pooled object and clears the lists. Several references are
	/// nulled, so the component cannot be re-enabled and reused without running Awake again.
	/// </summary>
	private void OnDisable()
	{
		if (RootGameManager.instance != null)
		{
			RootGameManager.instance.E_EventGamePaused -= SetGameInPause;
		}
		if (bulletsAliveList != null)
		{
			for (int i = bulletsAliveList.size - 1; i >= 0; i--)
			{
				bulletsAliveList[i].EvntBulletDead -= BulletDead;
			}
			bulletsAliveList.Clear();
		}
		if (bossesBulletsAliveList != null)
		{
			for (int i = bossesBulletsAliveList.size - 1; i >= 0; i--)
			{
				bossesBulletsAliveList[i].EvntBulletDead -= BulletBossDead;
			}
			bossesBulletsAliveList.Clear();
		}
		if (bombsAndShipsAliveList != null)
		{
			for (int i = bombsAndShipsAliveList.size - 1; i >= 0; i--)
			{
				bombsAndShipsAliveList[i].EvntBulletDead -= BulletBombDead;
			}
			bombsAndShipsAliveList.Clear();
		}
		if (bulletObjList != null)
		{
			for (int i = bulletObjList.size - 1; i >= 0; i--)
			{
				if (bulletObjList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bulletObjList[i].ReturnBulletTransform());
				}
			}
			bulletObjList.Clear();
		}
		if (missileObjList != null)
		{
			for (int i = missileObjList.size - 1; i >= 0; i--)
			{
				if (missileObjList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(missileObjList[i].ReturnBulletTransform());
				}
			}
			missileObjList.Clear();
		}
		if (bossesBulletsList != null)
		{
			for (int i = bossesBulletsList.size - 1; i >= 0; i--)
			{
				if (bossesBulletsList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bossesBulletsList[i].ReturnBulletTransform());
				}
			}
			bossesBulletsList.Clear();
		}
		if (bulletObjEnemyList != null)
		{
			for (int i = bulletObjEnemyList.size - 1; i >= 0; i--)
			{
				if (bulletObjEnemyList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bulletObjEnemyList[i].ReturnBulletTransform());
				}
			}
			bulletObjEnemyList.Clear();
		}
		if (bombsBulletList != null)
		{
			for (int i = bombsBulletList.size - 1; i >= 0; i--)
			{
				if (bombsBulletList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bombsBulletList[i].ReturnBulletTransform());
				}
			}
			bombsBulletList.Clear();
		}
		// bulletCaseList exists only at maximum quality, so the flag guards this loop as it does
		// elsewhere.
		if (maxQualitySettings)
		{
			for (int i = bulletCaseList.size - 1; i >= 0; i--)
			{
				if (bulletCaseList[i].thisTransform != null)
				{
					UnityEngine.Object.Destroy(bulletCaseList[i].thisTransform.gameObject);
				}
			}
			bulletCaseList.Clear();
		}
		// The sprite entries are Transforms, so their GameObjects are destroyed.
		for (int i = bulletSpritesPlayerList.size - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(bulletSpritesPlayerList[i].gameObject);
		}
		for (int i = bulletSpritesPlayer3WayList.size - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(bulletSpritesPlayer3WayList[i].gameObject);
		}
		for (int i = bulletSpritesPlayer3Way1List.size - 1; i >= 0; i--)
		{
			UnityEngine.Object.Destroy(bulletSpritesPlayer3Way1List[i].gameObject);
		}
		// Only some lists are nulled. The alive lists and bulletObjEnemyList stay allocated but
		// empty.
		missileObjList = null;
		bulletRootContainer = null;
		bulletObjList = null;
		bossesBulletsList = null;
		bombsBulletList = null;
		turretTransform = null;
		thePlayer = null;
		waveManager = null;
		groundEnemyManager = null;
		bulletsDefinitions = null;
	}

	/// <summary>
	/// Removes only the enemy-side state: alive-list handlers, and the boss, enemy and bomb pools
	/// with their objects. The player pools, missiles and sprites remain, so InitBulletManager can
	/// rebuild the enemy pools for a new setup.
	/// </summary>
	public void ClearBullets()
	{
		if (bulletsAliveList != null)
		{
			for (int i = bulletsAliveList.size - 1; i >= 0; i--)
			{
				bulletsAliveList[i].EvntBulletDead -= BulletDead;
			}
			bulletsAliveList.Clear();
		}
		if (bossesBulletsAliveList != null)
		{
			for (int i = bossesBulletsAliveList.size - 1; i >= 0; i--)
			{
				bossesBulletsAliveList[i].EvntBulletDead -= BulletBossDead;
			}
			bossesBulletsAliveList.Clear();
		}
		if (bombsAndShipsAliveList != null)
		{
			for (int i = bombsAndShipsAliveList.size - 1; i >= 0; i--)
			{
				bombsAndShipsAliveList[i].EvntBulletDead -= BulletBombDead;
			}
			bombsAndShipsAliveList.Clear();
		}
		if (bossesBulletsList != null)
		{
			for (int i = bossesBulletsList.size - 1; i >= 0; i--)
			{
				if (bossesBulletsList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bossesBulletsList[i].ReturnBulletTransform());
				}
			}
			bossesBulletsList.Clear();
		}
		if (bulletObjEnemyList != null)
		{
			for (int i = bulletObjEnemyList.size - 1; i >= 0; i--)
			{
				if (bulletObjEnemyList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bulletObjEnemyList[i].ReturnBulletTransform());
				}
			}
			bulletObjEnemyList.Clear();
		}
		if (bombsBulletList != null)
		{
			for (int i = bombsBulletList.size - 1; i >= 0; i--)
			{
				if (bombsBulletList[i].ReturnBulletTransform() != null)
				{
					UnityEngine.Object.Destroy(bombsBulletList[i].ReturnBulletTransform());
				}
			}
			bombsBulletList.Clear();
		}
	}

	/// <summary>
	/// Handlers are dropped before BulletDead is called on each bullet, so no EvntBulletDead raised
	/// by it reaches the removal handlers while the list is being walked. Each list is cleared
	/// afterwards.
	/// </summary>
	public void RestartBullets()
	{
		if (bulletsAliveList != null)
		{
			for (int i = bulletsAliveList.size - 1; i >= 0; i--)
			{
				bulletsAliveList[i].EvntBulletDead -= BulletDead;
				bulletsAliveList[i].BulletDead();
			}
			bulletsAliveList.Clear();
		}
		if (bossesBulletsAliveList != null)
		{
			for (int i = bossesBulletsAliveList.size - 1; i >= 0; i--)
			{
				bossesBulletsAliveList[i].EvntBulletDead -= BulletBossDead;
				bossesBulletsAliveList[i].BulletDead();
			}
			bossesBulletsAliveList.Clear();
		}
		if (bombsAndShipsAliveList != null)
		{
			for (int i = bombsAndShipsAliveList.size - 1; i >= 0; i--)
			{
				bombsAndShipsAliveList[i].EvntBulletDead -= BulletBombDead;
				bombsAndShipsAliveList[i].BulletDead();
			}
			bombsAndShipsAliveList.Clear();
		}
		// Only missiles that are alive are killed. The whole player pool is then killed without an
		// alive check.
		for (int i = 0; i < missileObjList.size; i++)
		{
			if (missileObjList[i].GetBulletAlive())
			{
				missileObjList[i].BulletDead();
			}
		}
		for (int i = bulletObjList.size - 1; i >= 0; i--)
		{
			bulletObjList[i].BulletDead();
		}
	}

	/// <summary>
	/// The value is stored twice because single-shot enemy firing restores bulletExtraSpeed from
	/// initialExtraSpeed after each shot.
	/// </summary>
	public void SetExtraBulletSpeed(float extraSpeed)
	{
		bulletExtraSpeed = extraSpeed;
		initialExtraSpeed = bulletExtraSpeed;
	}

	private void SetGameInPause(bool theValue)
	{
		gameInPause = theValue;
	}

	/// <summary>
	/// Builds the enemy pools in four passes: shared air-enemy pools sized per prefab, boss pools,
	/// ground bomb and ship pools, and shared ground-enemy pools. Call it after the definitions
	/// have loaded and after WaveManager and GroundEnemyManager hold their enemies. The bullet
	/// lists are only appended to, so ClearBullets must run before a rebuild.
	/// </summary>
	public void InitBulletManager()
	{
		totalBulletsFiredSlide = 0;
		totalBulletsFiredSlide2 = 0;
		Dictionary<string, int> poolSizeByPrefab = new Dictionary<string, int>();
		// Starts at index 1, so the first wave enemy takes no part in the shared air pools. Only
		// enemies whose primaryShoot type matches a definition count.
		for (int i = 1; i < waveManager.ReturnEnemiesPool().size; i++)
		{
			int poolSize = 0;
			for (int j = 0; j < bulletsDefinitions.bulletDefinitionsList.size; j++)
			{
				if (waveManager.ReturnEnemiesPool()[i].primaryShoot != null && bulletsDefinitions.bulletDefinitionsList[j].bulletType == waveManager.ReturnEnemiesPool()[i].primaryShoot.bulletType)
				{
					switch (bulletsDefinitions.bulletDefinitionsList[j].bulletType)
					{
					case _BulletTypes._3wayBullet:
					case _BulletTypes._3wayBulletSpray:
						// Three-way sprays need three bullets per shot, plus margin. For example,
						// 3 shots to fire with 2 per round gives 3*2*4 = 24.
						poolSize = waveManager.ReturnEnemiesPool()[i].primaryShoot.totalShotsToFire * waveManager.ReturnEnemiesPool()[i].primaryShoot.shotsPerRound * 4;
						break;
					case _BulletTypes._slideBullet:
						// Slide uses a fixed 40. The sections split it into thirds: 40/3 = 13, so
						// section1 is 13 and section2 is 26.
						poolSize = 40;
						section1 = poolSize / 3;
						section2 = section1 + poolSize / 3;
						break;
					case _BulletTypes._circleBullet:
						poolSize = 36;
						break;
					case _BulletTypes._enemyBullet:
						// One bullet per shot plus 8 spare. For example, 3 shots with 2 per round
						// gives 14.
						poolSize = waveManager.ReturnEnemiesPool()[i].primaryShoot.totalShotsToFire * waveManager.ReturnEnemiesPool()[i].primaryShoot.shotsPerRound + 8;
						break;
					case _BulletTypes._enemySemiBossBullet:
						poolSize = waveManager.ReturnEnemiesPool()[i].primaryShoot.totalShotsToFire * waveManager.ReturnEnemiesPool()[i].primaryShoot.shotsPerRound + 4;
						break;
					default:
						poolSize = 0;
						break;
					}
					if (poolSize == 0)
					{
						continue;
					}
					// Enemies sharing a prefab share one pool, sized to the largest request rather
					// than the sum. Requests of 14 and 24 give 24.
					if (!poolSizeByPrefab.ContainsKey(bulletsDefinitions.bulletDefinitionsList[j].prefabName))
					{
						poolSizeByPrefab.Add(bulletsDefinitions.bulletDefinitionsList[j].prefabName, poolSize);
					}
					else if (poolSize > poolSizeByPrefab[bulletsDefinitions.bulletDefinitionsList[j].prefabName])
					{
						poolSizeByPrefab[bulletsDefinitions.bulletDefinitionsList[j].prefabName] = poolSize;
					}
				}
			}
		}
		// For each prefab, every definition using that prefab name gets the full count. Two
		// definitions sharing a prefab therefore give twice as many objects.
		foreach (KeyValuePair<string, int> prefabPool in poolSizeByPrefab)
		{
			for (int k = 0; k < prefabPool.Value; k++)
			{
				for (int l = 0; l < bulletsDefinitions.bulletDefinitionsList.size; l++)
				{
					if (bulletsDefinitions.bulletDefinitionsList[l].prefabName.Equals(prefabPool.Key))
					{
						BulletObject bulletObject = new BulletObject();
						bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[l].damage;
						bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[l].lifetime;
						bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[l].speed;
						bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[l].spreadFactor;
						bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[l].bulletType;
						bulletObject.healthBullet = bulletsDefinitions.bulletDefinitionsList[l].healthBullet;
						GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + prefabPool.Key), bulletRootContainer.transform.position, Quaternion.identity);
						bulletObject.InitBullet(bulletGO);
						bulletObjEnemyList.Add(bulletObject);
					}
				}
			}
		}
		// Cleared so the ground pass computes its own maximums, separate from the air pass.
		poolSizeByPrefab.Clear();
		int bulletCount = 0;
		int bossBulletId = 0;
		// Only the first 10 wave-enemy entries are checked for boss bullets. Each matching enemy
		// gets its own bullets, added to the pool rather than merged by maximum.
		for (int m = 0; m < 10; m++)
		{
			for (int n = 0; n < bulletsDefinitions.bulletDefinitionsList.size; n++)
			{
				if (waveManager.ReturnEnemiesPool()[m].primaryShoot != null && bulletsDefinitions.bulletDefinitionsList[n].bulletType == waveManager.ReturnEnemiesPool()[m].primaryShoot.bulletType)
				{
					switch (bulletsDefinitions.bulletDefinitionsList[n].bulletType)
					{
					case _BulletTypes._3wayBulletBoss:
						// Same three-per-shot sizing as the air three-way bullets. _3wayManta and
						// _showerBulletHell get a fixed 650 each.
						bulletCount = waveManager.ReturnEnemiesPool()[m].primaryShoot.totalShotsToFire * waveManager.ReturnEnemiesPool()[m].primaryShoot.shotsPerRound * 4;
						break;
					case _BulletTypes._3wayManta:
						bulletCount = 650;
						break;
					case _BulletTypes._enemyBossBullet:
						bulletCount = waveManager.ReturnEnemiesPool()[m].primaryShoot.totalShotsToFire * waveManager.ReturnEnemiesPool()[m].primaryShoot.shotsPerRound + 4;
						break;
					case _BulletTypes._showerBulletHell:
						bulletCount = 650;
						break;
					default:
						bulletCount = 0;
						break;
					}
					for (int k = 0; k < bulletCount; k++)
					{
						BulletObject bulletObject = new BulletObject();
						bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[n].damage;
						bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[n].lifetime;
						bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[n].speed;
						bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[n].spreadFactor;
						bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[n].bulletType;
						bulletObject.healthBullet = bulletsDefinitions.bulletDefinitionsList[n].healthBullet;
						// Boss ids run from 0 across all boss bullets, so BulletBossDead can find
						// an entry in bossesBulletsAliveList by uniqueID.
						bulletObject.uniqueID = bossBulletId;
						bulletObject.EvntBulletDead += BulletBossDead;
						GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + bulletsDefinitions.bulletDefinitionsList[n].prefabName), bulletRootContainer.transform.position, Quaternion.identity);
						bulletObject.InitBullet(bulletGO);
						bossesBulletsList.Add(bulletObject);
						bossBulletId++;
					}
				}
			}
		}
		bulletCount = 0;
		int bombBulletId = 0;
		// Null ground-target slots are skipped here. The per-definition bulletCount reset inside
		// the loop keeps one definition's count from carrying over to the next.
		for (int i = 0; i < groundEnemyManager.ReturnGroundTargetsList().size; i++)
		{
			if (groundEnemyManager.ReturnGroundTargetsList()[i] == null)
			{
				continue;
			}
			for (int j = 0; j < bulletsDefinitions.bulletDefinitionsList.size; j++)
			{
				// Each definition counts its own bullets.
				bulletCount = 0;
				// GetComponent confirms the type before the cast. The as-cast and null check then
				// guard the worm-specific fields.
				if (groundEnemyManager.ReturnGroundTargetsList()[i].GetComponent<EnemyWorm>() != null)
				{
					EnemyWorm enemyWorm = groundEnemyManager.ReturnGroundTargetsList()[i] as EnemyWorm;
					if (enemyWorm != null)
					{
						for (int k = 0; k < enemyWorm.childEnemies.Count; k++)
						{
							if (enemyWorm.childEnemies[k].secondaryShoot != null && bulletsDefinitions.bulletDefinitionsList[j].bulletType == enemyWorm.childEnemies[k].secondaryShoot.bulletType)
							{
								// Each worm segment contributes 6 bullets per shot of its round to
								// bulletCount, which is added up over the segments.
								bulletCount += 6 * enemyWorm.childEnemies[k].secondaryShoot.shotsPerRound;
							}
						}
						for (int k = 0; k < bulletCount; k++)
						{
							BulletObject bulletObject = new BulletObject();
							bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[j].damage;
							bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[j].lifetime;
							bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[j].speed;
							bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[j].spreadFactor;
							bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[j].bulletType;
							bulletObject.healthBullet = bulletsDefinitions.bulletDefinitionsList[j].healthBullet;
							bulletObject.uniqueID = bombBulletId;
							bulletObject.EvntBulletDead += BulletBombDead;
							GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + bulletsDefinitions.bulletDefinitionsList[j].prefabName), bulletRootContainer.transform.position, Quaternion.identity);
							bulletObject.InitBullet(bulletGO);
							bombsBulletList.Add(bulletObject);
							bombBulletId++;
						}
					}
				}
				if (groundEnemyManager.ReturnGroundTargetsList()[i].GetComponent<EnemyBrainBugBoss>() != null)
				{
					EnemyBrainBugBoss enemyBrainBugBoss = groundEnemyManager.ReturnGroundTargetsList()[i] as EnemyBrainBugBoss;
					if (enemyBrainBugBoss != null)
					{
						// The primary-shot count applies only when this definition matches the
						// boss's primary type. Otherwise bulletCount keeps its reset value of 0
						// and the loop below creates nothing.
						if (bulletsDefinitions.bulletDefinitionsList[j].bulletType == groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.bulletType)
						{
							bulletCount = groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.totalShotsToFire * groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.shotsPerRound;
						}
						for (int k = 0; k < bulletCount; k++)
						{
							BulletObject bulletObject = new BulletObject();
							bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[j].damage;
							bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[j].lifetime;
							bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[j].speed;
							bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[j].spreadFactor;
							bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[j].bulletType;
							bulletObject.healthBullet = bulletsDefinitions.bulletDefinitionsList[j].healthBullet;
							bulletObject.uniqueID = bombBulletId;
							bulletObject.EvntBulletDead += BulletBombDead;
							GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + bulletsDefinitions.bulletDefinitionsList[j].prefabName), bulletRootContainer.transform.position, Quaternion.identity);
							bulletObject.InitBullet(bulletGO);
							bombsBulletList.Add(bulletObject);
							bombBulletId++;
						}
						bulletCount = 0;
						if (bulletsDefinitions.bulletDefinitionsList[j].bulletType == enemyBrainBugBoss.secondaryShoot.bulletType)
						{
							// The secondary shot gets 4 spare. For example, 5 shots with 2 per
							// round gives 14 bullets.
							bulletCount = enemyBrainBugBoss.secondaryShoot.totalShotsToFire * enemyBrainBugBoss.secondaryShoot.shotsPerRound + 4;
						}
						for (int k = 0; k < bulletCount; k++)
						{
							BulletObject bulletObject = new BulletObject();
							bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[j].damage;
							bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[j].lifetime;
							bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[j].speed;
							bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[j].spreadFactor;
							bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[j].bulletType;
							bulletObject.healthBullet = bulletsDefinitions.bulletDefinitionsList[j].healthBullet;
							bulletObject.uniqueID = bombBulletId;
							bulletObject.EvntBulletDead += BulletBombDead;
							GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + bulletsDefinitions.bulletDefinitionsList[j].prefabName), bulletRootContainer.transform.position, Quaternion.identity);
							bulletObject.InitBullet(bulletGO);
							bombsBulletList.Add(bulletObject);
							bombBulletId++;
						}
					}
				}
				int groundPoolSize = 0;
				// Ground shooters feed the same per-prefab maximums, poolSizeByPrefab, cleared
				// after the air pass. Their pools are added to bulletObjEnemyList alongside the
				// air pools.
				if (groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot != null && bulletsDefinitions.bulletDefinitionsList[j].bulletType == groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.bulletType)
				{
					switch (bulletsDefinitions.bulletDefinitionsList[j].bulletType)
					{
					case _BulletTypes._3wayBullet:
					case _BulletTypes._3wayBulletTurret:
					case _BulletTypes._3wayBulletTurretSpray:
					case _BulletTypes._3wayBulletSpray:
						// Ground three-way types reserve four bullets per shot, as in the air
						// pass. For example, 2 per round times 3 shots times 4 gives 24.
						groundPoolSize = groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.shotsPerRound * groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.totalShotsToFire * 4;
						break;
					case _BulletTypes._enemyBullet:
					case _BulletTypes._enemyGroundBullet:
					case _BulletTypes._acidEnemy:
					case _BulletTypes._acidEnemy2:
					case _BulletTypes._enemySemiBossBullet:
						// Single-bullet ground types reserve 6 spare instead of the 8 used for air
						// enemies.
						groundPoolSize = groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.shotsPerRound * groundEnemyManager.ReturnGroundTargetsList()[i].primaryShoot.totalShotsToFire + 6;
						break;
					default:
						groundPoolSize = 0;
						break;
					}
					if (groundPoolSize != 0)
					{
						if (!poolSizeByPrefab.ContainsKey(bulletsDefinitions.bulletDefinitionsList[j].prefabName))
						{
							poolSizeByPrefab.Add(bulletsDefinitions.bulletDefinitionsList[j].prefabName, groundPoolSize);
						}
						else if (groundPoolSize > poolSizeByPrefab[bulletsDefinitions.bulletDefinitionsList[j].prefabName])
						{
							poolSizeByPrefab[bulletsDefinitions.bulletDefinitionsList[j].prefabName] = groundPoolSize;
						}
					}
				}
			}
		}
		foreach (KeyValuePair<string, int> prefabPool in poolSizeByPrefab)
		{
			for (int k = 0; k < prefabPool.Value; k++)
			{
				for (int l = 0; l < bulletsDefinitions.bulletDefinitionsList.size; l++)
				{
					if (bulletsDefinitions.bulletDefinitionsList[l].prefabName.Equals(prefabPool.Key))
					{
						BulletObject bulletObject = new BulletObject();
						bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[l].damage;
						bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[l].lifetime;
						bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[l].speed;
						bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[l].spreadFactor;
						bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[l].bulletType;
						bulletObject.healthBullet = bulletsDefinitions.bulletDefinitionsList[l].healthBullet;
						GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + prefabPool.Key), bulletRootContainer.transform.position, Quaternion.identity);
						bulletObject.InitBullet(bulletGO);
						bulletObjEnemyList.Add(bulletObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the player pools once the definitions have loaded: 75 machine-gun bullets with a
	/// sprite each, 75 extra sprites per three-way type, Maxmissile missiles and, at maximum
	/// quality, 30 bullet cases. Machine-gun bullets get their stats when fired, not here.
	/// </summary>
	private void InitPlayerBullets()
	{
		int bulletId = 0;
		// The three-way sprite lists use the same size, because they are indexed by
		// counterBullets, which wraps at bulletObjList.size.
		int poolSize = 75;
		for (int i = 0; i < bulletsDefinitions.bulletDefinitionsList.size; i++)
		{
			if (bulletsDefinitions.bulletDefinitionsList[i].bulletType == _BulletTypes._machineGun)
			{
				idMachineGunDefinition = i;
				for (int j = 0; j < poolSize; j++)
				{
					BulletObject bulletObject = new BulletObject();
					bulletObject.uniqueID = bulletId;
					bulletObject.EvntBulletDead += BulletDead;
					GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + bulletsDefinitions.bulletDefinitionsList[i].prefabName), bulletRootContainer.transform.position, Quaternion.identity);
					bulletObject.InitBullet(bulletGO);
					bulletObjList.Add(bulletObject);
					GameObject spriteGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/BulletSpritePlayer"), bulletRootContainer.transform.position, Quaternion.identity);
					bulletSpritesPlayerList.Add(spriteGO.transform);
					bulletId++;
				}
			}
			// Three-way types only record their definition index and sprites. Their shots borrow
			// bulletObjList slots.
			if (bulletsDefinitions.bulletDefinitionsList[i].bulletType == _BulletTypes._3wayPlayer)
			{
				id3WayDefinition = i;
				for (int j = 0; j < poolSize; j++)
				{
					GameObject spriteGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/BulletSpritePlayer3Way"), bulletRootContainer.transform.position, Quaternion.identity);
					bulletSpritesPlayer3WayList.Add(spriteGO.transform);
				}
			}
			if (bulletsDefinitions.bulletDefinitionsList[i].bulletType == _BulletTypes._3wayPlayer1)
			{
				id3Way1Definition = i;
				for (int j = 0; j < poolSize; j++)
				{
					GameObject spriteGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/BulletSpritePlayer3Way1"), bulletRootContainer.transform.position, Quaternion.identity);
					bulletSpritesPlayer3Way1List.Add(spriteGO.transform);
				}
			}
			if (bulletsDefinitions.bulletDefinitionsList[i].bulletType != _BulletTypes._missileBullet)
			{
				continue;
			}
			// Missile ids continue after the machine-gun ids, so ids on the BulletDead side do not
			// overlap.
			for (int j = 0; j < Maxmissile; j++)
			{
				BulletObject bulletObject = new BulletObject();
				bulletObject.damagePerHit = bulletsDefinitions.bulletDefinitionsList[i].damage;
				bulletObject.lifeTime = bulletsDefinitions.bulletDefinitionsList[i].lifetime;
				bulletObject.speed = bulletsDefinitions.bulletDefinitionsList[i].speed;
				bulletObject.spreadFactor = bulletsDefinitions.bulletDefinitionsList[i].spreadFactor;
				bulletObject.BulletType = bulletsDefinitions.bulletDefinitionsList[i].bulletType;
				bulletObject.uniqueID = bulletId;
				bulletObject.EvntBulletDead += BulletDead;
				GameObject bulletGO = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Bullets/" + bulletsDefinitions.bulletDefinitionsList[i].prefabName), bulletRootContainer.transform.position, Quaternion.identity);
				bulletObject.InitBullet(bulletGO);
				missileObjList.Add(bulletObject);
				bulletId++;
			}
		}
		// Below maximum quality the case pool is never filled, and every case use elsewhere is
		// skipped under the same flag.
		if (!maxQualitySettings)
		{
			return;
		}
		for (int i = 0; i < 30; i++)
		{
			BulletCase bulletCase = new BulletCase();
			GameObject caseGO = (GameObject)UnityEngine.Object.Instantiate(bulletCasePrefab, bulletRootContainer.transform.position, Quaternion.identity);
			caseGO.transform.parent = bulletRootContainer.transform;
			bulletCase.Start(caseGO.transform);
			bulletCaseList.Add(bulletCase);
		}
	}

	/// <summary>
	/// Linear search by uniqueID, stopping at the first match. An id that is not in the list leaves
	/// it unchanged.
	/// </summary>
	private void BulletDead(int idbullet)
	{
		for (int i = 0; i < bulletsAliveList.size; i++)
		{
			if (idbullet == bulletsAliveList[i].uniqueID)
			{
				bulletsAliveList.RemoveAt(i);
				break;
			}
		}
	}

	private void BulletBossDead(int idbullet)
	{
		for (int i = 0; i < bossesBulletsAliveList.size; i++)
		{
			if (idbullet == bossesBulletsAliveList[i].uniqueID)
			{
				bossesBulletsAliveList.RemoveAt(i);
				break;
			}
		}
	}

	private void BulletBombDead(int idbullet)
	{
		for (int i = 0; i < bombsAndShipsAliveList.size; i++)
		{
			if (idbullet == bombsAndShipsAliveList[i].uniqueID)
			{
				bombsAndShipsAliveList.RemoveAt(i);
				break;
			}
		}
	}

	public void ActiveMissile()
	{
		missileActive = true;
	}

	/// <summary>
	/// Kills live missiles as well as stopping their updates in Update.
	/// </summary>
	public void DeactiveMissile()
	{
		missileActive = false;
		for (int i = 0; i < missileObjList.size; i++)
		{
			if (missileObjList[i].GetBulletAlive())
			{
				missileObjList[i].BulletDead();
			}
		}
	}

	/// <summary>
	/// Returns true for the three player types even when a busy slot means nothing was fired. Any
	/// other type returns false.
	/// </summary>
	public bool StartShoot(Vector3 pos, Transform _rotation, float speed, int actualPower, _BulletTypes _typeOfBullet)
	{
		switch (_typeOfBullet)
		{
		case _BulletTypes._machineGun:
			MachineGun(actualPower, pos, _rotation, speed);
			return true;
		case _BulletTypes._3wayPlayer:
			Bullet3WayPlayer(pos, _rotation, speed, id3WayDefinition, ref bulletSpritesPlayer3WayList);
			return true;
		case _BulletTypes._3wayPlayer1:
			Bullet3WayPlayer(pos, _rotation, speed, id3Way1Definition, ref bulletSpritesPlayer3Way1List);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Fires the first missile in the pool that is ready. It returns false when all Maxmissile
	/// missiles are already out.
	/// </summary>
	public bool StartShootMissile(Vector3 pos, Quaternion _rotation, float speed)
	{
		for (int i = 0; i < missileObjList.size; i++)
		{
			BulletObject bulletObject = missileObjList[i];
			if (bulletObject.isBulletReadyToShoot())
			{
				bulletObject.ShootBullet(pos, _rotation, speed);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fires one volley per call when power is 2 to 5, recursing once per shot. Each shot takes the
	/// slot at counterBullets and advances it. When cnt reaches the volley size, cnt resets and one
	/// more slot is skipped. A busy slot stops the recursion with cnt unchanged, so the next call
	/// resumes the volley. Power 1 fires one bullet; any other power fires nothing and leaves
	/// counterBullets unchanged.
	/// </summary>
	private void MachineGun(int _actualPower, Vector3 pos, Transform _rotation, float speed)
	{
		int shotsInVolley = 0;
		if (bulletObjList[counterBullets].isBulletReadyToShoot())
		{
			switch (_actualPower)
			{
			case 1:
				bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets]);
				bulletObjList[counterBullets].ShootBullet(pos, _rotation.rotation, speed);
				bulletsAliveList.Add(bulletObjList[counterBullets]);
				if (maxQualitySettings)
				{
					// The case pool holds 30 while counterBullets runs up to 74, so slots 30 and
					// above all reuse case 0.
					if (counterBullets < bulletCaseList.size)
					{
						bulletCaseList[counterBullets].LaunchBulletCase(pos, _rotation.rotation);
					}
					else
					{
						bulletCaseList[0].LaunchBulletCase(pos, _rotation.rotation);
					}
				}
				counterBullets++;
				if (counterBullets >= bulletObjList.size)
				{
					counterBullets = 0;
				}
				break;
			case 2:
				shotsInVolley = 2;
				if (cnt < shotsInVolley)
				{
					switch (cnt)
					{
					case 0:
						// Power 2 fires a pair set 0.28 back on x and 0.18 either side on z.
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z + 0.18f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					case 1:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z - 0.18f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					}
					if (maxQualitySettings)
					{
						if (counterBullets < bulletCaseList.size)
						{
							bulletCaseList[counterBullets].LaunchBulletCase(pos, _rotation.rotation);
						}
						else
						{
							bulletCaseList[0].LaunchBulletCase(pos, _rotation.rotation);
						}
					}
					cnt++;
					counterBullets++;
					if (counterBullets >= bulletObjList.size)
					{
						counterBullets = 0;
					}
					// Recursing with the same arguments fires the next shot of the volley from the
					// next slot. It stops when cnt reaches 2 or a slot is not ready.
					MachineGun(_actualPower, pos, _rotation, speed);
				}
				else
				{
					// Ending a volley also advances past one slot, so consecutive volleys leave a
					// gap of one slot in the ring.
					cnt = 0;
					counterBullets++;
					if (counterBullets >= bulletObjList.size)
					{
						counterBullets = 0;
					}
				}
				break;
			case 3:
				shotsInVolley = 3;
				if (cnt < shotsInVolley)
				{
					switch (cnt)
					{
					case 0:
						// Power 3 adds a centre shot at pos to the power-2 pair.
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(pos, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					case 1:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z + 0.18f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					case 2:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z - 0.18f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					}
					if (maxQualitySettings)
					{
						if (counterBullets < bulletCaseList.size)
						{
							bulletCaseList[counterBullets].LaunchBulletCase(pos, _rotation.rotation);
						}
						else
						{
							bulletCaseList[0].LaunchBulletCase(pos, _rotation.rotation);
						}
					}
					cnt++;
					counterBullets++;
					if (counterBullets >= bulletObjList.size)
					{
						counterBullets = 0;
					}
					MachineGun(_actualPower, pos, _rotation, speed);
				}
				else
				{
					cnt = 0;
					counterBullets++;
					if (counterBullets >= bulletObjList.size)
					{
						counterBullets = 0;
					}
				}
				break;
			// Powers 4 and 5 share one four-shot spread at z offsets +0.45, +0.18, -0.18 and
			// -0.45, all 0.28 back on x.
			case 4:
			case 5:
				shotsInVolley = 4;
				if (cnt < shotsInVolley)
				{
					switch (cnt)
					{
					case 0:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z + 0.45f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					case 1:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z + 0.18f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					case 2:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z - 0.18f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					case 3:
						finalBulletPosition.x = pos.x - 0.28f;
						finalBulletPosition.y = pos.y;
						finalBulletPosition.z = pos.z - 0.45f;
						bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idMachineGunDefinition], bulletSpritesPlayerList[counterBullets].transform);
						bulletObjList[counterBullets].ShootBullet(finalBulletPosition, _rotation.rotation, speed);
						bulletsAliveList.Add(bulletObjList[counterBullets]);
						break;
					}
					if (maxQualitySettings)
					{
						if (counterBullets < bulletCaseList.size)
						{
							bulletCaseList[counterBullets].LaunchBulletCase(pos, _rotation.rotation);
						}
						else
						{
							bulletCaseList[0].LaunchBulletCase(pos, _rotation.rotation);
						}
					}
					cnt++;
					counterBullets++;
					if (counterBullets >= bulletObjList.size)
					{
						counterBullets = 0;
					}
					MachineGun(_actualPower, pos, _rotation, speed);
				}
				else
				{
					cnt = 0;
					counterBullets++;
					if (counterBullets >= bulletObjList.size)
					{
						counterBullets = 0;
					}
				}
				break;
			}
		}
		else
		{
			// A busy slot fires nothing this call and only moves the ring on, so a later call
			// tries the next slot.
			counterBullets++;
			if (counterBullets >= bulletObjList.size)
			{
				counterBullets = 0;
			}
		}
	}

	/// <summary>
	/// Fires a three-bullet fan from the player's machine-gun slots, using the sprite list passed
	/// in. The caller's Transform turns +a, -2a, then +a, so with 7.5 the shots leave at +7.5, -7.5
	/// and 0. The Transform ends back at its start. It returns early without touching cnt3Way when
	/// the current slot is busy.
	/// </summary>
	private void Bullet3WayPlayer(Vector3 pos, Transform _rotation, float speed, int idDefinition, ref BetterList<Transform> _bulletSpritesList)
	{
		if (!bulletObjList[counterBullets].isBulletReadyToShoot())
		{
			return;
		}
		if (cnt3Way < 3)
		{
			switch (cnt3Way)
			{
			case 0:
				_rotation.localEulerAngles = _rotation.localEulerAngles + new Vector3(0f, angle3WayPlayer, 0f);
				break;
			case 1:
				_rotation.localEulerAngles = _rotation.localEulerAngles - new Vector3(0f, angle3WayPlayer * 2f, 0f);
				break;
			case 2:
				_rotation.localEulerAngles = _rotation.localEulerAngles + new Vector3(0f, angle3WayPlayer, 0f);
				break;
			}
			// The machine-gun BulletObject is given the three-way definition and sprite for this
			// shot, so properties are set on each shot.
			bulletObjList[counterBullets].SetBulletProperties(bulletsDefinitions.bulletDefinitionsList[idDefinition], _bulletSpritesList[counterBullets]);
			bulletObjList[counterBullets].ShootBullet(pos, _rotation.rotation, speed);
			bulletsAliveList.Add(bulletObjList[counterBullets]);
			if (maxQualitySettings)
			{
				if (counterBullets < bulletCaseList.size)
				{
					bulletCaseList[counterBullets].LaunchBulletCase(pos, _rotation.rotation);
				}
				else
				{
					bulletCaseList[0].LaunchBulletCase(pos, _rotation.rotation);
				}
			}
			cnt3Way++;
			counterBullets++;
			if (counterBullets >= bulletObjList.size)
			{
				counterBullets = 0;
			}
			// The recursion fires the next fan shot. The third shot brings cnt3Way to 3, and the
			// following call resets it and skips one slot.
			Bullet3WayPlayer(pos, _rotation, speed, idDefinition, ref _bulletSpritesList);
		}
		else
		{
			cnt3Way = 0;
			counterBullets++;
			if (counterBullets >= bulletObjList.size)
			{
				counterBullets = 0;
			}
		}
	}

	/// <summary>
	/// Scans the shared enemy pool for ready bullets of the given type, fanning the first three.
	/// isFiring is cleared only when a fourth ready bullet of that type is found. The bullets are
	/// not added to an alive list, because Update scans this pool directly.
	/// </summary>
	private void Bullet3WayEnemy(_BulletTypes bulletType)
	{
		int shotsFired = 0;
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].BulletType == bulletType && bulletObjEnemyList[i].isBulletReadyToShoot())
			{
				if (shotsFired < 3)
				{
					switch (shotsFired)
					{
					case 0:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angle3WayBullet, 0f);
						break;
					case 1:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles - new Vector3(0f, angle3WayBullet * 2f, 0f);
						break;
					case 2:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angle3WayBullet, 0f);
						break;
					}
					bulletObjEnemyList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
					shotsFired++;
					continue;
				}
				// Reached on the fourth ready bullet, which is left unfired.
				isFiring = false;
				break;
			}
		}
	}

	private void Bullet3WayTurrets(_BulletTypes bulletType)
	{
		int shotsFired = 0;
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].BulletType == bulletType && bulletObjEnemyList[i].isBulletReadyToShoot())
			{
				if (shotsFired < 3)
				{
					switch (shotsFired)
					{
					case 0:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angle3WayTurrets, 0f);
						break;
					case 1:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles - new Vector3(0f, angle3WayTurrets * 2f, 0f);
						break;
					case 2:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angle3WayTurrets, 0f);
						break;
					}
					bulletObjEnemyList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
					shotsFired++;
					continue;
				}
				isFiring = false;
				break;
			}
		}
	}

	/// <summary>
	/// Same fan as the enemy three-way, but from the boss pool. Each shot is registered in
	/// bossesBulletsAliveList so that Update moves it.
	/// </summary>
	private void Bullet3WayBoss(_BulletTypes bulletType)
	{
		int shotsFired = 0;
		for (int i = 0; i < bossesBulletsList.size; i++)
		{
			if (bossesBulletsList[i].BulletType == bulletType && bossesBulletsList[i].isBulletReadyToShoot())
			{
				if (shotsFired < 3)
				{
					switch (shotsFired)
					{
					case 0:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angle3WayBossBullet, 0f);
						break;
					case 1:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles - new Vector3(0f, angle3WayBossBullet * 2f, 0f);
						break;
					case 2:
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angle3WayBossBullet, 0f);
						break;
					}
					bossesBulletsList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
					bossesBulletsAliveList.Add(bossesBulletsList[i]);
					shotsFired++;
					continue;
				}
				isFiring = false;
				break;
			}
		}
	}

	/// <summary>
	/// Fires up to 36 ready bullets of the type in one call, turning the turret by
	/// angleCircleBullet before each. At 10 degrees the ring covers 360. finalBulletPosition is
	/// reused here as the yaw delta.
	/// </summary>
	private void CircleBullet(_BulletTypes bulletType)
	{
		int shotsFired = 0;
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].BulletType == bulletType && bulletObjEnemyList[i].isBulletReadyToShoot())
			{
				if (shotsFired < 36)
				{
					finalBulletPosition.x = 0f;
					finalBulletPosition.y = angleCircleBullet;
					finalBulletPosition.z = 0f;
					turretTransform.localEulerAngles += finalBulletPosition;
					bulletObjEnemyList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
					shotsFired++;
					continue;
				}
				isFiring = false;
				break;
			}
		}
	}

	/// <summary>
	/// Fires one bullet per call and keeps its progress in totalBulletsFiredSlide. Below section1
	/// the turret turns +angleForSlideBullet per shot, between the sections it turns back by that
	/// angle plus 3, and above section2 it turns forward again. At counts equal to section1 or
	/// section2 no branch applies, and the aim holds.
	/// </summary>
	private void SlideBullet(_BulletTypes bulletType)
	{
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].BulletType == bulletType && bulletObjEnemyList[i].isBulletReadyToShoot())
			{
				// After 54 shots the next call fires nothing, clears isFiring and restarts the
				// count at 0.
				if (totalBulletsFiredSlide < 54)
				{
					if (totalBulletsFiredSlide < section1)
					{
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angleForSlideBullet, 0f);
					}
					else if (totalBulletsFiredSlide > section1 && totalBulletsFiredSlide < section2)
					{
						turretTransform.localEulerAngles = turretTransform.localEulerAngles - new Vector3(0f, angleForSlideBullet + 3f, 0f);
					}
					else if (totalBulletsFiredSlide > section2)
					{
						turretTransform.localEulerAngles = turretTransform.localEulerAngles + new Vector3(0f, angleForSlideBullet, 0f);
					}
					bulletObjEnemyList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
					totalBulletsFiredSlide++;
				}
				else
				{
					isFiring = false;
					totalBulletsFiredSlide = 0;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Fires the first ready bomb of the type and registers it in bombsAndShipsAliveList. Update
	/// then moves it and tests it against the player and the player's bullets.
	/// </summary>
	private bool BombEnemyBullets(_BulletTypes bulletType)
	{
		for (int i = 0; i < bombsBulletList.size; i++)
		{
			if (bombsBulletList[i].BulletType == bulletType && bombsBulletList[i].isBulletReadyToShoot())
			{
				bombsBulletList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
				// Single-bullet paths reset the extra speed after firing, so a one-off speed
				// passed to ShootBullet does not carry into later shots.
				bulletExtraSpeed = initialExtraSpeed;
				isFiring = false;
				bombsAndShipsAliveList.Add(bombsBulletList[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same steps as BombEnemyBullets, for _greenShip bullets.
	/// </summary>
	private bool GreenshipEnemyBullets(_BulletTypes bulletType)
	{
		for (int i = 0; i < bombsBulletList.size; i++)
		{
			if (bombsBulletList[i].BulletType == bulletType && bombsBulletList[i].isBulletReadyToShoot())
			{
				bombsBulletList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
				bulletExtraSpeed = initialExtraSpeed;
				isFiring = false;
				bombsAndShipsAliveList.Add(bombsBulletList[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fires one ready bullet from the shared enemy pool. It is not put in an alive list, because
	/// Update scans bulletObjEnemyList for live bullets.
	/// </summary>
	private bool NormalEnemyBullets(_BulletTypes bulletType)
	{
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].BulletType == bulletType && bulletObjEnemyList[i].isBulletReadyToShoot())
			{
				bulletObjEnemyList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
				bulletExtraSpeed = initialExtraSpeed;
				isFiring = false;
				return true;
			}
		}
		return false;
	}

	private bool NormalBossEnemyBullets(_BulletTypes bulletType)
	{
		for (int i = 0; i < bossesBulletsList.size; i++)
		{
			if (bossesBulletsList[i].BulletType == bulletType && bossesBulletsList[i].isBulletReadyToShoot())
			{
				bossesBulletsList[i].ShootBullet(turretTransform.position, turretTransform.rotation, bulletExtraSpeed);
				bulletExtraSpeed = initialExtraSpeed;
				isFiring = false;
				bossesBulletsAliveList.Add(bossesBulletsList[i]);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Single-turret form that forwards null as the second turret.
	/// </summary>
	public bool ShootBullet(float extraSpeed, bool aimtarget, Transform turretPosBullet, _BulletTypes thisBulletType)
	{
		return ShootBullet(extraSpeed, aimtarget, turretPosBullet, null, thisBulletType);
	}

	/// <summary>
	/// Entry point for enemy fire. It stores the muzzle, optionally aims it at the player, then
	/// sends the type to its pattern. Pattern types return true even if no bullet was free.
	/// Single-bullet types return true only when a ready bullet was found. _missileEnemy always
	/// returns false.
	/// </summary>
	public bool ShootBullet(float extraSpeed, bool aimtarget, Transform turretPosBullet, Transform turretPosBullet2, _BulletTypes thisBulletType)
	{
		isFiring = true;
		// Both branches store extraSpeed as given; zero stays zero.
		if (extraSpeed != 0f)
		{
			bulletExtraSpeed = extraSpeed;
		}
		else
		{
			bulletExtraSpeed = 0f;
		}
		turretTransform = turretPosBullet;
		// A null second turret keeps the previously stored turretTransform2 rather than clearing
		// it.
		if (turretPosBullet2 != null)
		{
			turretTransform2 = turretPosBullet2;
		}
		if (aimtarget)
		{
			// Aiming happens before the pattern runs, so fans, circles and slides are laid out
			// around the line to the player.
			turretTransform.LookAt(thePlayer.transform);
		}
		switch (thisBulletType)
		{
		case _BulletTypes._3wayBulletBoss:
			Bullet3WayBoss(thisBulletType);
			return true;
		case _BulletTypes._3wayManta:
			Bullet3WayBoss(thisBulletType);
			return true;
		case _BulletTypes._3wayBulletTurret:
			Bullet3WayTurrets(thisBulletType);
			return true;
		case _BulletTypes._3wayBullet:
			Bullet3WayEnemy(thisBulletType);
			return true;
		case _BulletTypes._slideBullet:
			SlideBullet(thisBulletType);
			return true;
		case _BulletTypes._enemyBossBullet:
        case _BulletTypes._showerBulletHell:
			if (NormalBossEnemyBullets(thisBulletType))
			{
				return true;
			}
			break;
		case _BulletTypes._bombWorm:
		case _BulletTypes._bombBrainBug:
			if (BombEnemyBullets(thisBulletType))
			{
				return true;
			}
			break;
		case _BulletTypes._greenShip:
			if (GreenshipEnemyBullets(thisBulletType))
			{
				return true;
			}
			break;
		case _BulletTypes._missileEnemy:
			break;
		default:
			if (NormalEnemyBullets(thisBulletType))
			{
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Kills every live enemy, boss and bomb bullet. It then empties the boss and bomb alive lists
	/// directly, so they are empty whether or not the death handlers ran.
	/// </summary>
	public void RemoveBulletsFromScreen()
	{
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].GetBulletAlive())
			{
				bulletObjEnemyList[i].BulletDead();
			}
		}
		for (int i = 0; i < bossesBulletsList.size; i++)
		{
			if (bossesBulletsList[i].GetBulletAlive())
			{
				bossesBulletsList[i].BulletDead();
			}
		}
		for (int i = 0; i < bombsBulletList.size; i++)
		{
			if (bombsBulletList[i].GetBulletAlive())
			{
				bombsBulletList[i].BulletDead();
			}
		}
		bombsAndShipsAliveList.Clear();
		bossesBulletsAliveList.Clear();
	}

	/// <summary>
	/// Order each frame: missiles, player bullets against enemies, bombs and ships against the
	/// player and player bullets, boss bullets against the player, then pooled enemy bullets
	/// against the player, and last the bullet cases. Nothing moves while the game is paused.
	/// </summary>
	private void Update()
	{
		if (gameInPause)
		{
			return;
		}
		// Missiles steer using the sorted alive lists, then collide with air enemies by hitbox and
		// with ground enemies through the no-hitbox check.
		if (missileActive)
		{
			BetterList<BaseEnemy> sortedEnemiesAlive = waveManager.ReturnEnemiesSortedAlive();
			BetterList<BaseEnemy> sortedGroundEnemiesAlive = groundEnemyManager.ReturnEnemiesSortedAlive();
			for (int i = 0; i < missileObjList.size; i++)
			{
				if (missileObjList[i].GetBulletAlive())
				{
					missileObjList[i].UpdateBulletMissile(ref sortedEnemiesAlive, ref sortedGroundEnemiesAlive);
				}
			}
			CheckForCollisionEnemies(missileObjList, ref sortedEnemiesAlive);
			CheckForCollisionEnemyGround(missileObjList, ref sortedGroundEnemiesAlive);
		}
		// The sorted enemy lists are fetched only when a player bullet is alive.
		if (bulletsAliveList.size >= 1)
		{
			for (int i = 0; i < bulletsAliveList.size; i++)
			{
				bulletsAliveList[i].UpdateBullet();
			}
			BetterList<BaseEnemy> sortedEnemiesAlive = waveManager.ReturnEnemiesSortedAlive();
			BetterList<BaseEnemy> sortedGroundEnemiesAlive = groundEnemyManager.ReturnEnemiesSortedAlive();
			CheckForCollisionEnemies(bulletsAliveList, ref sortedEnemiesAlive);
			CheckForCollisionEnemies(bulletsAliveList, ref sortedGroundEnemiesAlive);
		}
		// Each bomb is checked against the player first, then against every player bullet, so
		// player fire can hit it.
		if (bombsAndShipsAliveList.size >= 1)
		{
			for (int i = 0; i < bombsAndShipsAliveList.size; i++)
			{
				BulletObject bulletObject = bombsAndShipsAliveList[i];
				bulletObject.UpdateBullet();
				CheckBombsCollisionAgainstPlayer(bulletObject);
				CheckBulletCollisionWithBombsAndShips(bulletsAliveList, bulletObject);
			}
		}
		if (bossesBulletsAliveList.size >= 1)
		{
			for (int i = 0; i < bossesBulletsAliveList.size; i++)
			{
				BulletObject bulletObject = bossesBulletsAliveList[i];
				bulletObject.UpdateBullet();
				CheckEnemiesBulletCollisionAgainstPlayer(bulletObject);
			}
		}
		// Enemy bullets have no alive list, so the whole pool is scanned and only live bullets are
		// moved and tested.
		for (int i = 0; i < bulletObjEnemyList.size; i++)
		{
			if (bulletObjEnemyList[i].GetBulletAlive())
			{
				BulletObject bulletObject = bulletObjEnemyList[i];
				bulletObject.UpdateBullet();
				CheckEnemiesBulletCollisionAgainstPlayer(bulletObject);
			}
		}
		if (!maxQualitySettings)
		{
			return;
		}
		for (int i = 0; i < bulletCaseList.size; i++)
		{
			BulletCase bulletCase = bulletCaseList[i];
			if (bulletCase.GetAlive())
			{
				bulletCase.UpdateBulletCase();
			}
		}
	}

	/// <summary>
	/// Walks bullets and enemies with two cursors. A dead or delayed bullet is skipped. A hit
	/// advances to the next bullet and the next enemy, without going back to the first enemy. A
	/// miss tries the next enemy, and when the enemy cursor wraps to 0 it moves on to the next
	/// bullet. A null bullet or enemy entry ends the whole pass.
	/// </summary>
	private void CheckForCollisionEnemies(BetterList<BulletObject> theListOfBullets, ref BetterList<BaseEnemy> aEnemiesList)
	{
		int bulletIndex = 0;
		int enemyIndex = 0;
		if (aEnemiesList == null)
		{
			return;
		}
		do
		{
			BulletObject bulletObject = theListOfBullets[bulletIndex];
			if (bulletObject != null)
			{
				if (!bulletObject.BulletIsDeadWithDelay())
				{
					BaseEnemy baseEnemy = aEnemiesList[enemyIndex];
					if (baseEnemy == null)
					{
						break;
					}
					// A hit counts for the bullet even when it dies only after a delay.
					// BulletIsDeadWithDelay then skips it on later frames.
					if (CheckEnemy(baseEnemy, bulletObject))
					{
						bulletIndex++;
						enemyIndex++;
						if (enemyIndex >= aEnemiesList.size)
						{
							enemyIndex = 0;
						}
					}
					else
					{
						enemyIndex++;
						if (enemyIndex >= aEnemiesList.size)
						{
							enemyIndex = 0;
							bulletIndex++;
						}
					}
				}
				else
				{
					bulletIndex++;
				}
				continue;
			}
			break;
		}
		while (bulletIndex < theListOfBullets.size && theListOfBullets != null);
	}

	/// <summary>
	/// Same cursor walk as CheckForCollisionEnemies, but it hit-tests through CheckEnemyGround.
	/// </summary>
	private void CheckForCollisionEnemyGround(BetterList<BulletObject> theListOfBullets, ref BetterList<BaseEnemy> aEnemiesList)
	{
		int bulletIndex = 0;
		int enemyIndex = 0;
		if (aEnemiesList == null)
		{
			return;
		}
		do
		{
			BulletObject bulletObject = theListOfBullets[bulletIndex];
			if (bulletObject != null)
			{
				if (!bulletObject.BulletIsDeadWithDelay())
				{
					BaseEnemy baseEnemy = aEnemiesList[enemyIndex];
					if (baseEnemy == null)
					{
						break;
					}
					if (CheckEnemyGround(baseEnemy, bulletObject))
					{
						bulletIndex++;
						enemyIndex++;
						if (enemyIndex >= aEnemiesList.size)
						{
							enemyIndex = 0;
						}
					}
					else
					{
						enemyIndex++;
						if (enemyIndex >= aEnemiesList.size)
						{
							enemyIndex = 0;
							bulletIndex++;
						}
					}
				}
				else
				{
					bulletIndex++;
				}
				continue;
			}
			break;
		}
		while (bulletIndex < theListOfBullets.size && theListOfBullets != null);
	}

	/// <summary>
	/// The enemy resolves the hit and returns an impact kind, which sets how the bullet dies: at
	/// once, delayed or briefly delayed. Any result other than None counts as a hit.
	/// </summary>
	private bool CheckEnemy(BaseEnemy aEnemy, BulletObject aBullet)
	{
		_BulletImpactType bulletImpactType = (_BulletImpactType)aEnemy.CheckBulletCollision(aBullet.ReturnBulletPosition(), aBullet.damagePerHit, aBullet.BulletType);
		switch (bulletImpactType)
		{
		case _BulletImpactType._normal:
			aBullet.BulletDead(aBullet.ReturnBulletPosition());
			break;
		case _BulletImpactType._delayed:
			aBullet.BulletDeadDelayed(aBullet.ReturnBulletPosition());
			break;
		case _BulletImpactType._delayedShort:
			aBullet.BulletDeadDelayedShort(aBullet.ReturnBulletPosition());
			break;
		}
		if (bulletImpactType != _BulletImpactType.None)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same as CheckEnemy, except the enemy is asked through CheckBulletCollisionNohitBox.
	/// </summary>
	private bool CheckEnemyGround(BaseEnemy aEnemy, BulletObject aBullet)
	{
		_BulletImpactType bulletImpactType = (_BulletImpactType)aEnemy.CheckBulletCollisionNohitBox(aBullet.ReturnBulletPosition(), aBullet.damagePerHit, aBullet.BulletType);
		switch (bulletImpactType)
		{
		case _BulletImpactType._normal:
			aBullet.BulletDead(aBullet.ReturnBulletPosition());
			break;
		case _BulletImpactType._delayed:
			aBullet.BulletDeadDelayed(aBullet.ReturnBulletPosition());
			break;
		case _BulletImpactType._delayedShort:
			aBullet.BulletDeadDelayedShort(aBullet.ReturnBulletPosition());
			break;
		}
		if (bulletImpactType != _BulletImpactType.None)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Tests each player bullet against one bomb and stops once the bomb is no longer alive. A bomb
	/// destroyed by an earlier bullet therefore absorbs no further shots this frame.
	/// </summary>
	private void CheckBulletCollisionWithBombsAndShips(BetterList<BulletObject> theListOfPlayerBullets, BulletObject aBombBullet)
	{
		if (theListOfPlayerBullets == null || theListOfPlayerBullets.size < 1 || !aBombBullet.GetBulletAlive())
		{
			return;
		}
		int i = 0;
		do
		{
			BulletObject bulletObject = theListOfPlayerBullets[i];
			if (bulletObject != null)
			{
				if (!aBombBullet.GetBulletAlive())
				{
					i++;
					break;
				}
				CheckBulletPlayerAndBulletEnemy(aBombBullet, bulletObject);
				i++;
			}
			else
			{
				i++;
			}
		}
		while (i < theListOfPlayerBullets.size && theListOfPlayerBullets != null);
	}

	/// <summary>
	/// The player bullet's position goes in as bulletPos and the bomb's as objPosition, so the
	/// height shift in CheckCollisionBomb is applied to the bomb. On overlap the bomb takes the
	/// bullet's damage and the bullet dies at the bomb's position.
	/// </summary>
	private bool CheckBulletPlayerAndBulletEnemy(BulletObject aBulletEnemy, BulletObject aBullet)
	{
		if (CheckCollisionBomb(aBullet.ReturnBulletPosition(), aBulletEnemy.ReturnBulletPosition()))
		{
			aBulletEnemy.EnableHitEffect(aBullet.damagePerHit, aBullet.ReturnBulletPosition(), aBullet.BulletType);
			aBullet.BulletDead(aBulletEnemy.ReturnBulletPosition());
			return true;
		}
		return false;
	}

	/// <summary>
	/// The player's hit centre is moved 0.35 toward -x before the 0.85 radius test. A bullet 0.8
	/// along x from that shifted point, at the same z, counts as a hit.
	/// </summary>
	private void CheckEnemiesBulletCollisionAgainstPlayer(BulletObject theBullet)
	{
		if (!thePlayer.GetPlayerDead() && theBullet != null && CheckCollisionDistanceXZ(theBullet.ReturnBulletPosition(), new Vector3(thePlayer.GetPlayerPosition().x - 0.35f, thePlayer.GetPlayerPosition().y, thePlayer.GetPlayerPosition().z), 0.85f))
		{
			thePlayer.EnableHitEffect(theBullet);
			theBullet.BulletDead(thePlayer.GetPlayerPosition());
		}
	}

	/// <summary>
	/// The comparison point uses the bullet's own x minus the height gap, with the player's z. The
	/// squared distance is therefore height gap squared plus z gap squared. A gap of 0.5 in both
	/// gives 0.5, under 0.7225, so it hits.
	/// </summary>
	private void CheckEnemiesGroundBulletCollisionAgainstPlayer(BulletObject theBullet)
	{
		if (!thePlayer.GetPlayerDead() && theBullet != null && CheckCollisionDistanceXZ(theBullet.ReturnBulletPosition(), new Vector3(theBullet.ReturnBulletPosition().x - (thePlayer.GetPlayerPosition().y - theBullet.ReturnBulletPosition().y), thePlayer.GetPlayerPosition().y, thePlayer.GetPlayerPosition().z), 0.85f))
		{
			thePlayer.EnableHitEffect(theBullet);
			theBullet.BulletDead(thePlayer.GetPlayerPosition());
		}
	}

	/// <summary>
	/// Uses a wider 1.2 radius, 1.44 squared, with the bomb's x shifted by its height relative to
	/// the player.
	/// </summary>
	private void CheckBombsCollisionAgainstPlayer(BulletObject theBullet)
	{
		if (!thePlayer.GetPlayerDead() && theBullet != null && CheckCollisionBombsWithRadius(theBullet.ReturnBulletPosition(), thePlayer.GetPlayerPosition(), 1.2f))
		{
			thePlayer.EnableHitEffect(theBullet);
			theBullet.BulletDead(thePlayer.GetPlayerPosition());
		}
	}

	/// <summary>
	/// Area damage: every alive wave enemy, from index 0, and every alive ground target within
	/// radiusToCheck on the XZ plane takes damageDone. There is no falloff and no limit on the
	/// number of targets hit.
	/// </summary>
	public void CheckCollisionsWithEnemies(Vector3 objPositionToCheck, float radiusToCheck, int damageDone)
	{
		for (int i = 0; i < waveManager.ReturnEnemiesPool().size; i++)
		{
			if (waveManager.ReturnEnemiesPool()[i].GetEnemyAlive() && CheckCollisionDistanceXZ(objPositionToCheck, waveManager.ReturnEnemiesPool()[i].GetEnemyPosition(), radiusToCheck))
			{
				waveManager.ReturnEnemiesPool()[i].EnableHitEffect(damageDone);
			}
		}
		for (int i = 0; i < groundEnemyManager.ReturnGroundTargetsList().size; i++)
		{
			if (groundEnemyManager.ReturnGroundTargetsList()[i].GetEnemyAlive() && CheckCollisionDistanceXZ(objPositionToCheck, groundEnemyManager.ReturnGroundTargetsList()[i].GetEnemyPosition(), radiusToCheck))
			{
				groundEnemyManager.ReturnGroundTargetsList()[i].EnableHitEffect(damageDone);
			}
		}
	}

	/// <summary>
	/// Moves the bullet along x by the height gap before flattening. A bullet at y 2 over a player
	/// at y 0 is tested as if it were 2 further along +x.
	/// </summary>
	private bool CheckCollisionBombsWithRadius(Vector3 bulletPos, Vector3 objPosition, float radius)
	{
		float sqrRadius = radius * radius;
		bulletPos.x -= thePlayer.GetPlayerPosition().y - bulletPos.y;
		objPosition.y = 0f;
		bulletPos.y = 0f;
		if ((bulletPos - objPosition).sqrMagnitude < sqrRadius)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The bomb, not the player bullet, gets the height shift toward the player's height. The
	/// result is compared against sqrDetectionRadius, 0.49 by default.
	/// </summary>
	private bool CheckCollisionBomb(Vector3 bulletPos, Vector3 objPosition)
	{
		bulletPos.y = 0f;
		objPosition.x -= thePlayer.GetPlayerPosition().y - objPosition.y;
		objPosition.y = 0f;
		if ((bulletPos - objPosition).sqrMagnitude < sqrDetectionRadius)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Plain distance test on the XZ plane, because y is zeroed on both sides. It serves the enemy
	/// and boss bullets against the player and area damage. Example: radius 0.85 becomes a
	/// squared limit of 0.7225.
	/// </summary>
	private bool CheckCollisionDistanceXZ(Vector3 bulletPos, Vector3 objPosition, float radius)
	{
		float sqrRadius = radius * radius;
		bulletPos.y = 0f;
		objPosition.y = 0f;
		if ((bulletPos - objPosition).sqrMagnitude < sqrRadius)
		{
			return true;
		}
		return false;
	}
}
