/*
 * Shows one fixed cell of a grid texture sheet by setting the material's main texture scale to one
 * cell and its offset to the chosen cell, once at Start.
 */
using UnityEngine;

public class SetTextureSheetFrame : MonoBehaviour
{
	private GameObject thisGO;
	
	public int frameIndex;
	public int uvAnimTileX = 4;
	public int uvAnimTileY = 1;
	
	void Start () {
		
		
		thisGO = gameObject;
		
		frameIndex = frameIndex % (uvAnimTileX * uvAnimTileY);
	     Vector2 size = new Vector2 (1.0f / uvAnimTileX, 1.0f / uvAnimTileY);
	
	     int uIndex = frameIndex % uvAnimTileX;
	     int vIndex = frameIndex / uvAnimTileX;
		
	     // Rows count down from the top: with 4x1 tiles and frameIndex 6, the index wraps to 2,
	     // size is (0.25, 1) and offset (0.5, 0).
	     Vector2 offset = new Vector2 (uIndex * size.x,  (1.0f - size.y) - vIndex * size.y);
		
		thisGO.renderer.material.SetTextureOffset("_MainTex", offset);
		thisGO.renderer.material.SetTextureScale("_MainTex", size);
	}
	
	
	
	
	
}
