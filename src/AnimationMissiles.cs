/*
 * Plays a sprite sheet one grid tile at a time. It either loops on game time or, with stopAtEnd,
 * runs once and then hides. The stepping matches AnimationFrames, but showing and hiding act on
 * this GameObject itself rather than on its parent.
 */
using UnityEngine;

public class AnimationMissiles : MonoBehaviour 
{
	public int uvAnimTileX = 4;
	public int uvAnimTileY = 1;
	public float framesPerSecond = 5.0f;
	GameObject thisGO;

	Vector2 size = Vector2.zero;

	int totalFrames;
	int currentFrame;
	float frameHoldCounter;
	
	public bool stopAtEnd;
	
	public bool animationEnded { get; private set; }
	
	void Awake() {

		thisGO = gameObject;
		
		totalFrames = uvAnimTileX*uvAnimTileY;
		frameHoldCounter = framesPerSecond;
		size = new Vector2 (1.0f / uvAnimTileX, 1.0f / uvAnimTileY);
		transform.renderer.material.SetTextureScale ("_MainTex", size);
	}

	/// <summary>
	/// Rewinds the one-shot run, turns to the main camera and reactivates this object, which is
	/// needed to replay after HideAnimation.
	/// </summary>
	public void ResetAnimation(){

		thisGO.transform.LookAt(Camera.main.transform);
		
		index = 0;
		currentFrame = 0;
		frameHoldCounter = -1;

		thisGO.renderer.material.SetTextureScale ("_MainTex", size);
		
		thisGO.SetActive(true);
		
		animationEnded = false;
	}

	public void ResetAnimationWithoutCameraLook(){

		index = 0;
		currentFrame = 0;
		frameHoldCounter = -1;
		thisGO.renderer.material.SetTextureScale ("_MainTex", size);
		thisGO.SetActive(true);
		
		animationEnded = false;
	}

	public void HideAnimation(){
		// Deactivating this object stops its Update, so currentFrame stays at totalFrames until a
		// reset.
		thisGO.SetActive(false);
		animationEnded = true;
	}

	float index = 0;
	void Update() {
		if(!stopAtEnd){
			// Time.time is shared game time, so instances with the same settings show the same
			// tile in step.
			index = Time.time * framesPerSecond;
			index = index % (uvAnimTileX * uvAnimTileY);
			
			int uIndex = (int)(index % uvAnimTileX); 
			int vIndex = (int)(index / uvAnimTileX); 
			
			Vector2 offset = new Vector2(uIndex * size.x, (1 - size.y) - vIndex * size.y);
			
			thisGO.renderer.material.SetTextureOffset ("_MainTex", offset);
		} 
		else {
			
			if(currentFrame >= totalFrames){
				thisGO.renderer.material.SetTextureScale ("_MainTex", Vector2.zero);
				HideAnimation();
				animationEnded = true;
			}
			else{
				if(frameHoldCounter < 0)
				{
					frameHoldCounter = framesPerSecond;
					
					index = currentFrame;
					index = index % (uvAnimTileX * uvAnimTileY);
					int uIndex = (int)(index % uvAnimTileX); 
					int vIndex = (int)(index / uvAnimTileX); 
					
					Vector2 offset = new Vector2(uIndex * size.x, (1 - size.y) - vIndex * size.y);
					
					thisGO.renderer.material.SetTextureOffset ("_MainTex", offset);
					
					currentFrame++;
				}
				else {
					frameHoldCounter--;
				}
			}
		}
	}
}
