/*
 * Fires rounds of bullets through the shared BulletRootManager. A SetShootValues overload sets the
 * shooting points, the bullet speed and the spacing. ShootProcess, or ShootProcessOnDemand after
 * EnableShoot, schedules shotsPerRound calls to Shoot through TimerManager. Shoot counts the shots
 * that land while _enabledShot is true, and it ends the round when the count reaches
 * shotsPerRound. E_EvntPrimaryShootFired is raised per volley and E_EvntPrimaryShootCompleted once
 * per round.
 */
using UnityEngine;

public class PrimaryShoot : MonoBehaviour {
	
    #region parameters
	/// <summary>
	/// Amount of shots
	/// </summary>
	public int 			totalShotsToFire 	= 3;
	/// <summary>
	/// If this is 0, ShootProcess schedules nothing, so the round never completes and _enabledShot
	/// stays true.
	/// </summary>
	public int			shotsPerRound 		= 1;
	public _BulletTypes bulletType;

    public bool         aimToTarget;

    /// <summary>
    /// Fire interval
    /// </summary>
    public float 		fireInterval 	    = 0.4f;
	
	/// <summary>
	/// Bullet manager
	/// </summary>
	[HideInInspector]
	public BulletRootManager  	bulletManager;
	
    // Delegates
	public System.Action 	    E_EvntPrimaryShootCompleted;
	/// <summary>
	/// Raised after each volley. With a single shooting point it is raised only when ShootBullet
	/// returns true, unless the bullet type is _showerBulletHell.
	/// </summary>
	public System.Action 		E_EvntPrimaryShootFired;
	
	/// <summary>
	/// Private indicator
	/// </summary>
	private bool 			_enabledShot;
	/// <summary>
	/// Shared by all scheduled Shoot calls. If ShootProcess is called again during a round, the
	/// round ends at the first shotsPerRound shots, and the shots still pending do nothing.
	/// </summary>
	private int 			_shots;
    private float           fireIntervalInitial;
    private float           shootMovementSpeed;

    private Transform       shootingPoint1;
    private Transform       shootingPoint2;
    private Transform       shootingPoint3;
    private Transform       shootingPoint4;
    /// <summary>
    /// Captured in Start along with fireIntervalInitial. Overloads that restore these values expect
    /// Start to have run.
    /// </summary>
    private int             initialShotsPerRound;

    #endregion
    // Initialization
    private void Awake () {
		// Needs RootGameManager.instance to exist before this Awake runs.
		bulletManager 		= RootGameManager.instance.bulletManagerGlobal;
	}

    private void Start()
    {
        // Keeps the values set in the inspector so that the SetShootValues overloads can restore
        // them after one overload has changed them.
        initialShotsPerRound    = shotsPerRound;
        fireIntervalInitial     = fireInterval;
    }

    private void OnDestroy()
    {
        bulletManager = null;
    }

    #region Set shoot values
    /// <summary>
    /// The only overload that sets a custom shots-per-round count. The others restore
    /// initialShotsPerRound.
    /// </summary>
    public void SetShootValues (Transform _shootingPoint, Transform _shootingPoint2, int _shotsPerRound, float bulletspeed)
    {
        shotsPerRound       = _shotsPerRound;
		shootingPoint1 		= _shootingPoint;
        shootingPoint2      = _shootingPoint2;
        shootMovementSpeed  = bulletspeed;

        fireInterval        = fireIntervalInitial;
    }
    public void SetShootValues (Transform _shootingPoint, float bulletspeed)
    {
        shotsPerRound       = initialShotsPerRound;
        shootingPoint1      = _shootingPoint;
        shootingPoint2      = null;
        shootMovementSpeed  = bulletspeed;
        fireInterval        = fireIntervalInitial;
    }
    public void SetShootValues (Transform _shootingPoint, Transform _shootingPoint2, float bulletspeed)
    {
		shotsPerRound 		= initialShotsPerRound;
        shootingPoint1 		= _shootingPoint;
        shootingPoint2 		= _shootingPoint2;
        shootMovementSpeed 	= bulletspeed;

        fireInterval        = fireIntervalInitial;
    }
    /// <summary>
    /// The only overload that keeps a custom interval. The others reset fireInterval to its initial
    /// value.
    /// </summary>
    public void SetShootValues(Transform _shootingPoint, Transform _shootingPoint2, float bulletspeed, float intervalBullets)
    {
        shotsPerRound = initialShotsPerRound;
        shootingPoint1 = _shootingPoint;
        shootingPoint2 = _shootingPoint2;
        shootMovementSpeed = bulletspeed;

        fireInterval = intervalBullets;
    }
    
    /// <summary>
    /// The only overload that sets points 3 and 4. The others leave them as they were before.
    /// </summary>
    public void SetShootValues(Transform _shootingPoint, Transform _shootingPoint2, Transform _shootingPoint3, Transform _shootingPoint4, float bulletspeed)
    {
        shotsPerRound = initialShotsPerRound;
        shootingPoint1 = _shootingPoint;
        shootingPoint2 = _shootingPoint2;
        shootingPoint3 = _shootingPoint3;
        shootingPoint4 = _shootingPoint4;
        shootMovementSpeed = bulletspeed;

        fireInterval = fireIntervalInitial;
    }
    #endregion

    /// <summary>
    /// Disable shoot
    /// </summary>
    public void DisableShoot () {
		// Shoot calls that are still pending check _enabledShot, so they become no-ops.
		_enabledShot 	= false;
		_shots 			= 0;
	}
	
	/// <summary>
	/// Execute the shooting process
	/// </summary>
	public void ShootProcessOnDemand ()
    {
		// Schedules only if EnableShoot(true) was called first. Unlike ShootProcess, it does not
		// enable shooting itself.
		if(_enabledShot) {
            for (int i = 0; i < shotsPerRound; i++)
            {
                TimerManager.StartTimer(fireInterval * i, Shoot);
            }
		}
	}

    public void ShootProcess()
    {
        _enabledShot = true;
        for (int i = 0; i < shotsPerRound; i++)
        {
            // The delays are fireInterval × i, so three shots at 0.4 fire at 0, 0.4 and 0.8
            // seconds.
            TimerManager.StartTimer(fireInterval * i, Shoot);
        }
    }
    
    /// <summary>
    /// Shoot to the specified target
    /// </summary>
    private void Shoot () {
		if(_enabledShot) {
			
			// Increase shots
			_shots++;
			
			// Make the shoot
			if(shootingPoint2 != null) {

                // These two types fire from all four points. This assumes points 3 and 4 were set
                // by the four-point overload.
                if (bulletType == _BulletTypes._showerBulletHell || bulletType == _BulletTypes._3wayManta)
                {
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint1, bulletType);
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint2, bulletType);
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint3, bulletType);
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint4, bulletType);
                }
                else if (bulletType == _BulletTypes._slideBullet)
                {
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint1, bulletType);
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint2, bulletType);
                }
                else
                {
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint1, bulletType);
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint2, bulletType);
                }
                // Notify event
                if (E_EvntPrimaryShootFired != null)
                {
                    E_EvntPrimaryShootFired();
                }
            }
			else {
                // With one point, _showerBulletHell fires twice from the same transform and raises
                // the event without checking the results.
                if (bulletType == _BulletTypes._showerBulletHell)
                {
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint1, bulletType);
                    bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint1, bulletType);
                    
                    // Notify event
                    if (E_EvntPrimaryShootFired != null)
                    {
                        E_EvntPrimaryShootFired();
                    }
                }
                else
                {
                    if (bulletManager.ShootBullet(shootMovementSpeed, aimToTarget, shootingPoint1, bulletType))
                    {
                        // Notify event
                        if (E_EvntPrimaryShootFired != null)
                        {
                            E_EvntPrimaryShootFired();
                        }
                    }
                }
			}
			
			// Check round finished
			if(_shots == shotsPerRound) {
				// Resetting here means that CanShoot returns true once the last shot of the round
				// has fired.
				_enabledShot 	= false;
				_shots 			= 0;
				
				if(E_EvntPrimaryShootCompleted != null) {
					E_EvntPrimaryShootCompleted();
				}
			}
		}
	}

    public bool CanShoot()
    {
        // True whenever no round is in progress.
        return !_enabledShot;
    }

    public void EnableShoot(bool _value)
    {
        _enabledShot = _value;
    }
}
