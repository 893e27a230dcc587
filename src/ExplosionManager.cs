/*
 * Pools explosion effects in a fixed array; a request starts the first idle effect of the matching
 * type, and each frame advances every active one.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour {

	public ExplosionEffect[] explosionsList = new ExplosionEffect[25]; 
	public static ExplosionManager instance = null;

	void Awake(){
		// The first manager to wake keeps the static reference; later ones leave it unchanged.
		if(instance == null)
			instance = this;	
	}
	
	public void EnableExplosion(_typeExplosion explosionType, float explosionTime, Vector3 newPosition, Vector3 directionPosition, float newSpeed, bool followTheDirection){
		for(int i=0; i<explosionsList.Length; i++){
			// If every effect of this type is busy, the request is dropped.
			if(!explosionsList[i].GetActive() && explosionType == explosionsList[i].typeExplosion){	
				explosionsList[i].EnableDeathEffect(explosionTime, newPosition, directionPosition, newSpeed, followTheDirection);
				break;
			}
		}
	}
	
	void Update () {
		for(int i=0; i<explosionsList.Length; i++){	
			if(explosionsList[i].GetActive()){	
				explosionsList[i].UpdateExplosion();
			}
		}
	}

}
