/*
 * Holds the game's audio clips and exposes them through a static instance. In Awake it registers
 * each effect clip with SoundManager, giving each clip its own numeric setting. Other code then
 * plays clips through SoundManager.instance, for example MegaBomb with soundMegaBombPlayer. The
 * music clips and musicVolume are not registered here.
 */
using UnityEngine;

public class SoundsGame : MonoBehaviour {

	/// <summary>
	/// Set in Awake. Readers such as MegaBomb can use it only after this Awake has run.
	/// </summary>
	public static SoundsGame instance = null;

    public AudioClip    soundEnemyDead;

    public AudioClip    soundEnemyShoot1;
    public AudioClip    soundEnemyShoot2;
    public AudioClip    soundEnemyShoot3;
    public AudioClip    soundEnemyMachineGun;

    public AudioClip    soundEnemyHitOrganic1;
    public AudioClip    soundEnemyHitOrganic2;
    public AudioClip    soundEnemyHitMetallic;
    public AudioClip    soundEnemyHitFieldForce;

    public AudioClip    soundExplosionEnemyBoss;
    public AudioClip    soundEnemyCreated;

    public AudioClip    soundWaveCreated;

    public AudioClip    soundPlayerHit;
    public AudioClip    soundDeadPlayer;
    public AudioClip    soundPickUpObject;
    public AudioClip    soundMegaBombPlayer;
    public AudioClip    soundPlayerFire;
    public AudioClip    soundPlayerFire3Way;
    public AudioClip    soundPlayerMissile;
    public AudioClip    soundExplosionPlayerMissile;

    /// <summary>
    /// Not used in this class. The music clips below are also only held here.
    /// </summary>
    public float        musicVolume = 0.6f;

	public AudioClip 	menuMusic;
	public AudioClip 	gameMusic1;
	public AudioClip 	gameMusic2;
	public AudioClip 	gameMusic3;
	public AudioClip 	gameMusicBoss;
	
	void Awake () {
		// Assigned before any clip is loaded. Any later SoundsGame Awake replaces this reference.
		instance 		= this;
		
		// Needs SoundManager.instance to exist already, so SoundManager must wake before this
		// component.
		SoundManager.instance.LoadSound(soundEnemyDead, 0.9f, false);
		
		SoundManager.instance.LoadSound(soundEnemyShoot1, 0.5f, false);
		SoundManager.instance.LoadSound(soundEnemyShoot2, 0.6f, false);
		SoundManager.instance.LoadSound(soundEnemyShoot3, 0.5f, false);
        SoundManager.instance.LoadSound(soundEnemyMachineGun, 0.5f, false);

        SoundManager.instance.LoadSound(soundEnemyHitOrganic1, 0.35f, false);
        SoundManager.instance.LoadSound(soundEnemyHitOrganic2, 0.35f, false);
        SoundManager.instance.LoadSound(soundEnemyHitMetallic, 0.35f, false);
        SoundManager.instance.LoadSound(soundEnemyHitFieldForce, 0.7f, false);

        SoundManager.instance.LoadSound(soundExplosionEnemyBoss, 1f, false);
        SoundManager.instance.LoadSound(soundEnemyCreated, 1, false);
		SoundManager.instance.LoadSound(soundWaveCreated, 1, false);
		
        SoundManager.instance.LoadSound(soundPlayerHit, 0.5f, false);
		SoundManager.instance.LoadSound(soundPlayerFire, 0.15f, false);
        SoundManager.instance.LoadSound(soundPlayerFire3Way, 0.15f, false);

        SoundManager.instance.LoadSound(soundPlayerMissile, 0.5f, false);
        SoundManager.instance.LoadSound(soundExplosionPlayerMissile, 1f, false);

        SoundManager.instance.LoadSound(soundDeadPlayer, 1, false);
		SoundManager.instance.LoadSound(soundPickUpObject, 0.7f, false);
        // The value for this clip is above 1, unlike the values for all the other clips loaded
        // here.
        SoundManager.instance.LoadSound(soundMegaBombPlayer, 1.3f, false);
    }

    private void OnDestroy()
    {
        // Releases every clip reference when the object is destroyed, including the music clips
        // that were never loaded. The static instance is left as it is.
        soundEnemyDead = null;
        
        soundEnemyShoot1 = null;
        soundEnemyShoot2 = null;
        soundEnemyShoot3 = null;
        soundEnemyMachineGun = null;

        soundEnemyHitOrganic1 = null;
        soundEnemyHitOrganic2 = null;
        soundEnemyHitMetallic = null;
        soundEnemyHitFieldForce = null;

        soundExplosionEnemyBoss = null;

        soundEnemyCreated = null;
        soundWaveCreated = null;
        
        soundPlayerHit = null;
        soundPlayerFire = null;
        soundPlayerFire3Way = null;

        soundPlayerMissile = null;
        
        soundDeadPlayer = null;
        soundPickUpObject = null;
        
        soundMegaBombPlayer = null;

        soundExplosionPlayerMissile = null;

        menuMusic = null;
        gameMusic1 = null;
        gameMusic2 = null;
        gameMusic3 = null;
        gameMusicBoss = null;
    }
}
