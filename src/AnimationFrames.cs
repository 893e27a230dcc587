/*
 * Animates a sprite sheet by showing one tile of a uvAnimTileX by uvAnimTileY grid at a time.
 * Awake shrinks the texture scale to one tile and Update moves the offset. With stopAtEnd off it
 * loops on game time. With stopAtEnd on it steps once through every tile, then zeroes the scale
 * and hides the parent, and a reset method must run to play it again.
 */
using UnityEngine;

public class AnimationFrames : MonoBehaviour 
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
		
		// totalFrames and size are computed only once, so grid values changed later are not picked
		// up.
		totalFrames = uvAnimTileX*uvAnimTileY;
		frameHoldCounter = framesPerSecond;
		size = new Vector2 (1.0f / uvAnimTileX, 1.0f / uvAnimTileY);
		transform.renderer.material.SetTextureScale ("_MainTex", size);
	}

	public void ResetAnimation(){

		thisGO.transform.LookAt(Camera.main.transform);
		
		index = 0;
		currentFrame = 0;
		// -1 makes the next Update show tile 0 at once instead of waiting out a hold.
		frameHoldCounter = -1;

		thisGO.renderer.material.SetTextureScale ("_MainTex", size);
		
		// Reactivates the parent that HideAnimation turned off, so this object must have a parent.
		thisGO.transform.parent.gameObject.SetActive(true);
		
		animationEnded = false;
	}

	public void ResetAnimationMissiles(){

		thisGO.transform.LookAt(Camera.main.transform);
		
		index = 0;
		currentFrame = 0;
		frameHoldCounter = -1;

		thisGO.renderer.material.SetTextureScale ("_MainTex", size);
		
		// Unlike the other resets, this one activates this object itself rather than its parent.
		thisGO.SetActive(true);
		
		animationEnded = false;
	}

	public void ResetAnimationWithoutCameraLook(){

		index = 0;
		currentFrame = 0;
		frameHoldCounter = -1;

		thisGO.renderer.material.SetTextureScale ("_MainTex", size);
		
		thisGO.transform.parent.gameObject.SetActive(true);
		
		animationEnded = false;
	}

	public void HideAnimation(){
		thisGO.transform.parent.gameObject.SetActive(false);
		animationEnded = true;
	}

	float index = 0;
	void Update() {
		if(!stopAtEnd){
			index = Time.time * framesPerSecond;
			index = index % (uvAnimTileX * uvAnimTileY);
			
			int uIndex = (int)(index % uvAnimTileX); 
			// Each row holds uvAnimTileX frames.
			int vIndex = (int)(index / uvAnimTileX); 
			
			// Tile 0 is at the top left: in a 4x2 sheet, index 5 gives u 1, v 1 and offset (0.25,
			// 0), the second tile of the bottom row.
			Vector2 offset = new Vector2(uIndex * size.x, (1 - size.y) - vIndex * size.y);
			
			thisGO.renderer.material.SetTextureOffset ("_MainTex", offset);
		} 
		else {
			
			if(currentFrame >= totalFrames){
				// Zeroing the scale also means a later reset must restore size, which each reset
				// does.
				thisGO.renderer.material.SetTextureScale ("_MainTex", Vector2.zero);
				HideAnimation();
				animationEnded = true;
			}
			else{
				// frameHoldCounter counts Update calls, not time: each sheet frame is held for
				// framesPerSecond + 1 Update calls, so 5 gives 6 frames.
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
