/*
 * Runs a timed screen-clearing sequence in one of two visual styles chosen by megaBombTye. Start
 * gathers the explosion objects under RootExplosions and caches the starting tween and root
 * positions. LaunchBomb replays the ships' tween and starts UpdateBomb, which reschedules itself
 * through TimerManager every Time.fixedDeltaTime while isAlive is true. The Explosion style
 * advances explosionStep as the ships cross fixed X windows, and it clears bullets and damages
 * enemies at set steps. StopUpdate hides every explosion, restores the root's X and raises
 * E_EvntMegaBombFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class MegaBomb : MonoBehaviour {

    /// <summary>
    /// Picks which children Start looks up (24 "Explosion" objects or 36 "CFXM_Thunderbolt"
    /// objects) and which branch UpdateBomb and StopUpdate take.
    /// </summary>
    public _megaBombType megaBombTye        = _megaBombType.Explosion;

    /// <summary>
    /// Tween position
    /// </summary>
    public TweenPosition            shipsTween;

    /// <summary>
    /// Raised at the end of StopUpdate, after the explosions are hidden and the root is reset.
    /// </summary>
    public System.Action            E_EvntMegaBombFinished;

    /// <summary>
    /// Explosion damage
    /// </summary>
    public int                      explosionDamage = 250;

	/// <summary>
	/// Moved left by UpdateBomb on each poll and put back at its cached X by StopUpdate.
	/// </summary>
	public GameObject               rootExplosions;
    // Explosions
    private List<GameObject>        explosionList = new List<GameObject>();
	
	/// <summary>
	/// Stage counter for UpdateBomb. In the Explosion style it goes from 0 to 8, one stage per X
	/// window. In the high-quality style it goes from 0 to 1 so that the particles start only once.
	/// </summary>
	private int                     explosionStep;
	
	private Transform               tr;
	
	/// <summary>
	/// Both tween ends are recorded here so that each launch replays the path that was set up in
	/// the scene.
	/// </summary>
	private Vector3                 initShipFromTweenPosition;
	private Vector3                 initShipToTweenPosition;

	/// <summary>
	/// Only X is stored, because StopUpdate resets X and keeps the root's current Y and Z.
	/// </summary>
	private float                   initXPositionRootExplosion;
	
	/// <summary>
	/// Bullet manager
	/// </summary>
	private BulletRootManager   bulletManager;
	
	/// <summary>
	/// Indicates if the mega bomb mechanic is working
	/// </summary>
	private bool                isAlive;

    private Camera              the3DCamera;
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="MegaBomb"/> is alive.
	/// </summary>
	/// <value><c>true</c> if is alive; otherwise, <c>false</c>.</value>
	public bool GetIsAlive() {
		return isAlive;
	}
	
	// Init
	void Awake () {
		tr = transform;
	}
	
	/// <summary>
	/// Start
	/// </summary>
	void Start () {
        // Both branches fill explosionList in index order, so UpdateBomb's groups of three (0–2,
        // 3–5 and so on) map to the numbered children.
        switch (megaBombTye)
        {
            case _megaBombType.Explosion:
                for (int i = 0; i < 24; i++)
                {
                    // Each child must exist under this path with a "planeExplosion" child;
                    // otherwise the next line fails.
                    Transform child = transform.FindChild("RootExplosions/Explosion" + i);

                    Transform plane = child.FindChild("planeExplosion");

                    explosionList.Add(plane.gameObject);

                    // The plane is stored, but its parent is the object that gets hidden and
                    // shown, so all the later code goes through transform.parent.
                    plane.transform.parent.gameObject.SetActive(false);
                }
                break;
            case _megaBombType.ExplosionHighQuality:
                for (int i = 0; i < 36; i++)
                {
                    Transform child = transform.FindChild("RootExplosions/CFXM_Thunderbolt" + i);
                    
                    explosionList.Add(child.gameObject);

                    // Stopped here so that no thunderbolt plays until UpdateBomb starts them all.
                    child.particleSystem.Stop(true);
                }

                break;
        }
		
		initShipFromTweenPosition 	= shipsTween.from;
		initShipToTweenPosition 	= shipsTween.to;

		initXPositionRootExplosion	= rootExplosions.transform.position.x;

        // Cached for LaunchBomb, which reads the depth from this camera.
        the3DCamera                 = Camera.main;
    }
	
	/// <summary>
	/// Drops the camera, tween, bullet manager and list references. The list is cleared before it
	/// is set to null.
	/// </summary>
	private void OnDisable () {
		the3DCamera 	= null;
		shipsTween 		= null;

		explosionList.Clear();
		explosionList 	= null;

		bulletManager 	= null;
	}

	/// <summary>
	/// Method called directly by bullet controller
	/// </summary>
	public void LaunchBomb (BulletRootManager thebulletManager) {
		// Resetting to 0 lets every stage check match again on a new launch.
		explosionStep 	= 0;
		
		// Get the bomb manager to check collisions with bullets
		bulletManager 		= thebulletManager;
		
		// Place bomb ship to 3D camara Z position
		Vector3 pos 		= the3DCamera.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
		// Only Z changes. X and Y stay where the bomb was placed.
		tr.position 		= new Vector3(tr.position.x, tr.position.y, pos.z);

		// Set tween position
		shipsTween.to 		= initShipToTweenPosition;
		shipsTween.from 	= initShipFromTweenPosition;
		// Rewinding before PlayForward makes the ships start from the restored from position, so
		// the X windows in UpdateBomb are crossed in order.
		shipsTween.ResetToBeginning();
		shipsTween.PlayForward();
		// Must be set before the first UpdateBomb call, which does nothing while isAlive is false.
		isAlive = true;
		
		// Control bomb
		UpdateBomb();
	}
	
	/// <summary>
	/// Updates the bomb
	/// </summary>
	private void UpdateBomb () {
		// Once StopUpdate clears this flag, the next scheduled call does nothing and schedules no
		// more calls, which ends the loop.
		if(isAlive) {
            // Update scene
            rootExplosions.transform.Translate(-1.2f * Time.fixedDeltaTime, 0, 0);

            // Only the Explosion type has stages; ExplosionHighQuality plays all its thunderbolts at
            // launch and stops when the ships' flight ends.
            switch (megaBombTye)
            {
                case _megaBombType.ExplosionHighQuality:
                    // The guard makes the 36 particle systems start once, on the first poll after
                    // launch.
                    if (explosionStep == 0)
                    {
                        explosionStep = 1;
                        for (int i = 0; i < 36; i++)
                        {
                            explosionList[i].particleSystem.Play(true);
                        }
                        // Ends the effect when the ships' tween should finish, rather than by
                        // position.
                        TimerManager.StartTimer(shipsTween.duration, StopUpdate);
                    }
                    break;
                case _megaBombType.Explosion:
                    // Stages fire only in order, because each window also needs the previous step
                    // value. For example, a poll at x = 3 with step 0 shows group 0–2 and sets
                    // step 1. A poll at x = 3.1 then matches nothing, because step 1 needs 5.8 < x
                    // < 8.6.
                    if (shipsTween.cachedTransform.localPosition.x > 2 && shipsTween.cachedTransform.localPosition.x < 5.5f && explosionStep == 0)
                    {
                        explosionStep = 1;
                        for (int i = 0; i < 3; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent <AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 5.8f && shipsTween.cachedTransform.localPosition.x < 8.6f && explosionStep == 1)
                    {
                        // Stages 2 and 6 remove all bullets through the manager passed to
                        // LaunchBomb.
                        bulletManager.RemoveBulletsFromScreen();
                        explosionStep = 2;
                        for (int i = 3; i < 6; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 8.8f && shipsTween.cachedTransform.localPosition.x < 11.6f && explosionStep == 2)
                    {
                        // At this stage the enemy check uses the position of explosionList[4],
                        // which stage 2 activated, with 30 as the second argument. Stage 7 uses
                        // explosionList[16] with 45.
                        explosionStep = 3;
                        for (int i = 6; i < 9; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }

                        // Check collisions with enemy bullets
                        bulletManager.CheckCollisionsWithEnemies(explosionList[4].transform.position, 30, explosionDamage);
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 11.8f && shipsTween.cachedTransform.localPosition.x < 14.6f && explosionStep == 3)
                    {
                        explosionStep = 4;

                        for (int i = 9; i < 12; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 14.8f && shipsTween.cachedTransform.localPosition.x < 17.6f && explosionStep == 4)
                    {
                        explosionStep = 5;

                        for (int i = 12; i < 15; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 17.8f && shipsTween.cachedTransform.localPosition.x < 20.6f && explosionStep == 5)
                    {
                        explosionStep = 6;

                        for (int i = 15; i < 18; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }

                        bulletManager.RemoveBulletsFromScreen();
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 20.8f && shipsTween.cachedTransform.localPosition.x < 23.6f && explosionStep == 6)
                    {
                        // Stage 7 runs the second enemy check, using the position of
                        // explosionList[16] from stage 6's group.
                        explosionStep = 7;

                        for (int i = 18; i < 21; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }

                        // Check collisions with enemy bullets
                        bulletManager.CheckCollisionsWithEnemies(explosionList[16].transform.position, 45, explosionDamage);
                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);
                    }
                    else if (shipsTween.cachedTransform.localPosition.x > 23.8f && shipsTween.cachedTransform.localPosition.x < 26.6f && explosionStep == 7)
                    {
                        explosionStep = 8;

                        for (int i = 21; i < 24; i++)
                        {
                            GameObject explosion = explosionList[i];
                            explosion.GetComponent<AnimationFrames>().ResetAnimation();
                            explosion.transform.parent.gameObject.SetActive(true);
                        }

                        SoundManager.instance.PlaySound(SoundsGame.instance.soundMegaBombPlayer);

                        // The last group is left visible for 1.5 seconds before StopUpdate hides
                        // all of them.
                        TimerManager.StartTimer(1.5f, StopUpdate);
                    }

                    break;
            }

            // Call destruction
			if(explosionStep != 9) {
				// Polling uses fixedDeltaTime both as the delay and in the Translate step above,
				// so the root moves about 1.2 units per second of polling.
				TimerManager.StartTimer(Time.fixedDeltaTime, UpdateBomb);
			}
		}
	}
	
	/// <summary>
	/// Stops the update
	/// </summary>
	private void StopUpdate () {
		// Clearing the flag first makes any UpdateBomb call that is already scheduled return
		// without rescheduling.
		isAlive = false;

        switch (megaBombTye)
        {
            case _megaBombType.Explosion:
                for (int i = 0; i < 24; i++)
                {
                    explosionList[i].transform.parent.gameObject.SetActive(false);
                }
                break;
            case _megaBombType.ExplosionHighQuality:
                for (int i = 0; i < 36; i++)
                {
                    explosionList[i].particleSystem.Stop(true);
                }

                break;
        }

		// Puts the root back at its cached X so that the next launch starts from the same place.
		rootExplosions.transform.position	= new Vector3(initXPositionRootExplosion, rootExplosions.transform.position.y, rootExplosions.transform.position.z);
		
        // Listeners are called after the bomb is fully reset, so they can launch it again.
        if (E_EvntMegaBombFinished != null) {
			E_EvntMegaBombFinished ();
		}
	}
}
