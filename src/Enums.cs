/*
 * Declares the game's shared enumerations for ship direction, bombs, explosions, languages,
 * bonuses, controls, worm AI, ground targets, difficulty, bullets, impacts, fades and
 * achievements. Most have None at zero, and several end in a Max entry equal to the count of
 * values before it.
 */
using UnityEngine;

/// <summary>
/// Left and Right are opposite in sign with None at zero, so the sign alone tells the side.
/// </summary>
public enum enumShipDirection
{
	Left = -1,
	None = 0,
	Right = 1
}

public enum _megaBombType{
	None = 0,
	Explosion = 1,
	ExplosionHighQuality = 2,
	Max = 3
}
public enum _typeExplosion{
	None = 0,
	ExplosionSprites = 1,
	ParticlesAcid = 2,
	ExplosionSpritesNoText = 3,
	ParticlesAcidWithText = 4, 
	Max = 5
}

public enum LanguageType{
	_ENGLISH = 0,
	_SPANISH = 1,
	_FRENCH = 2,
	_CATALAN = 3,
	_ARABIC = 4,
	_ITALIAN = 5,
	_DEUTSCH = 6,
	_NONE = 7
}

public enum BonusType{
	none = 0,
	increaseWeapon = 1,
	addShield = 2,
	rapidFire = 3,
	slowFire = 4,
	megaBomb = 5,
	changeWeapon = 6,
	restoreHealth = 7,
	doubleScore = 8,
	extraLife = 9,
	
	maxType = 10

}


public enum ControlType{
	None = 0,
	GravityBased = 1,
	Relative = 2,
	Touches = 3,
	iCade = 4,
	_MaxTypes = 5
}

public enum AIWORM{
	None = 0,
	FlyingAround = 1,
	ShootingFromHole = 2,
	CinematicIntro = 3,
	Max = 4
}

public enum _GroundObjectTargets
	{
		None = 0,
		_enemy = 1,
		_Turret = 2,  
		_Pods = 3,
		_AngryPods = 4,
		_enemyWater = 5,
		_groundBoss = 6,
		_brainBug = 7,
		_brainBugBoss = 8,
		_sandWorm = 9,
		_smallTentacle = 10,
		_bigTentacle = 11,
		_max = 12
}

/// <summary>
/// Values skip the even numbers, so Easy, Normal and Hard are 1, 3 and 5 rather than consecutive.
/// </summary>
public enum _DifficultyMode{ 
	None = 0,
	Easy = 1,
	Normal = 3,
	Hard=5
}

/// <summary>
/// Every value is explicit, so adding a bullet after _standard leaves the existing numbers
/// unchanged.
/// </summary>
public enum _BulletTypes{
		None = 0,
		_machineGun = 1,
		_missileBullet = 2,
		_enemyBullet = 3,
		_3wayBullet = 4,
		_3wayBulletTurret = 5,
		_3wayBulletTurretSpray = 6,
		_3wayBulletSpray = 7,
		_circleBullet = 8,
		_slideBullet = 9,
		_showerBulletHell = 10,
		_missileEnemy = 11,
		_enemyBossBullet = 12,
		_3wayBulletBoss = 13,
		_enemyGroundBullet = 14,
		_3wayPlayer = 15, 
		_3wayPlayer1 = 16,
		_acidEnemy = 17,
		_acidEnemy2 = 18,
		_bombWorm = 19,
		_greenShip = 20,
		_bombBrainBug = 21,
		_3wayManta = 22,	
		_enemySemiBossBullet = 23, _standard = 24}

public enum _BulletImpactType{ 
			None=0,
			_normal=1,
			_delayed = 2,
			_delayedShort = 3
}

/// <summary>
/// No explicit values, so In, Out and None are 0, 1 and 2, and the zero default is In.
/// </summary>
public enum Fade{
	In,
	Out,
	None
}

		  
/// <summary>
/// Members take implicit values 0 to 4 in declaration order, so reordering them changes their
/// numbers.
/// </summary>
public enum AchievementsEnumID{
	fullblast_completeTheGame,
  	fullblast_sharegame,
 	 fullblast_KillbossWithoutBomb,
 	 fullblast_GetAllpowerUpsInASingleLevel,
   	 fullBlast_kill10InARow
}
