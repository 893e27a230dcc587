/*
 * Runs a reusable death effect. Start hides it and parks it unparented off-screen.
 * EnableDeathEffect places and shows it, switches on the parts its typeExplosion needs, and
 * schedules RemoveExplosion through TimerManager after explosionTime seconds; RemoveExplosion
 * hides everything and parks it again. While active, the owner's per-frame UpdateExplosion call
 * drifts it at half the given speed.
 */
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
	public _typeExplosion typeExplosion;
	public GameObject particlesExplosionEffect;
	public AnimationFrames deathParticleSystem;
	public ParticleSystem boomEffectParticleSystem;
	
	private float movementSpeed;
	/// <summary>
	/// Set by EnableDeathEffect and cleared by RemoveExplosion; GetActive and UpdateExplosion both
	/// read it.
	/// </summary>
	private bool deathActive = false;


	private bool followDirection = false;

	private Vector3 movementDirection = Vector3.zero;

	private Vector3 outsideScreenPosition = new Vector3(-3000f,-3000,-4000);
	
	private Transform thisTransform;
	private GameObject thisGO;
	
	private void Awake()
	{
		thisTransform = transform;
		thisGO = gameObject;
	}
	
	void Start ()
	{
		deathActive = false;
		
		if (particlesExplosionEffect != null)
		{
			particlesExplosionEffect.SetActive(false);
		}
		
		thisTransform.parent = null;
		thisTransform.position = outsideScreenPosition;
		
		if (boomEffectParticleSystem != null)
		{
			boomEffectParticleSystem.Stop();
		}
		
		thisGO.SetActive(false);
	}

	private void  OnDestroy()
	{
		particlesExplosionEffect = null;
		deathParticleSystem = null;
		boomEffectParticleSystem = null;
	}
	
	public bool GetActive()
	{
		return deathActive;
	}

	public void EnableDeathEffect(float explosionTime, Vector3 newPosition, Vector3 directionPosition, float newSpeed, bool followTheDirection)
	{
		movementSpeed = newSpeed;

		followDirection = followTheDirection;

		thisTransform.position = newPosition;

		// A zero newPosition keeps the previous direction. Normalising a zero vector yields zero,
		// so a first call at the origin produces no directional drift.
		if (newPosition != Vector3.zero)
		{
			movementDirection = newPosition - directionPosition;
		} 

		movementDirection.Normalize();
		
		thisGO.SetActive(true);
		
		deathActive = true;
		
		switch (typeExplosion)
		{
		case _typeExplosion.ExplosionSpritesNoText :
			
			if (deathParticleSystem != null)
			{
				deathParticleSystem.ResetAnimation();
			}
			break;
		case _typeExplosion.ExplosionSprites :
			
			if (deathParticleSystem != null)
			{
				deathParticleSystem.ResetAnimation();
			}
			
			if (boomEffectParticleSystem != null)
			{
				boomEffectParticleSystem.enableEmission = true;
			}
			
			break;
		case _typeExplosion.ParticlesAcid:
			if (particlesExplosionEffect != null)
			{
				particlesExplosionEffect.SetActive(true);
			}
			break;
		case _typeExplosion.ParticlesAcidWithText:
			if (particlesExplosionEffect != null)
			{
				particlesExplosionEffect.SetActive(true);
			}
			
			if (boomEffectParticleSystem != null)
			{
				boomEffectParticleSystem.enableEmission = true;
			}
			
			break;
		default:
			break;
		}
		
		TimerManager.StartTimer (explosionTime, RemoveExplosion);
	}
	
	void RemoveExplosion()
	{
			if (boomEffectParticleSystem != null)
			{
				boomEffectParticleSystem.enableEmission = false;
			}
			
			if (particlesExplosionEffect != null)
			{
				particlesExplosionEffect.SetActive(false);
			}
			
			if (deathParticleSystem != null)
			{
				deathParticleSystem.ResetAnimation();
			}

		thisGO.SetActive(false);

		thisTransform.position = outsideScreenPosition;

		deathActive = false;
	}
	
	public void UpdateExplosion()
	{
		if (deathActive)
		{
			if (followDirection)
			{
				// Subtracting newPosition - directionPosition moves the effect toward
				// directionPosition. For example, it moves from (0,0,5) toward (0,0,0) at half of
				// movementSpeed.
				thisTransform.position -= movementDirection*movementSpeed*0.5f*Time.deltaTime ;
			}
			else
			{
				// Otherwise it drifts along its own forward axis, scaled by half the speed and the
				// frame time.
				Vector3 dir = thisTransform.TransformDirection(Vector3.forward);
				dir *= movementSpeed*0.5f;
				dir *= Time.deltaTime;
				thisTransform.position+=dir;
			}
		}
	}
}
