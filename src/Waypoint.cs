using UnityEngine;

public class Waypoint : MonoBehaviour  {

	/// <summary>
	/// Allow shoot.
	/// </summary>
	public 	bool 		canFire;
	public	bool 		secondaryFire;

	/// <summary>
	/// Change speed with marker.
	/// </summary>
	public 	bool 		changeSpeedToFast;
	public 	bool 		changeSpeedToSlow;
	public 	float 		newSpeedIncrease;
	
	/// <summary>
	/// The object to follow the orientation (ignored to path 4d follow).
	/// </summary>
	public 	bool 		orientToPath;

	/// <summary>
	/// Check if the object has to run an animation (ignored to point 4d follow).
	/// </summary>
	public 	bool 		pause;
	public  float		pausedTime 			= 1.0f;

	/// <summary>
	/// Enable the loop in the animation (ignored to point 4d follow).
	/// </summary>
	public 	bool 		useloopAnimation;
	
	/// <summary>
	/// Same setup as ObjectMarker: the marker stays invisible and out of touch raycasts.
	/// </summary>
	void Start () {
		// Set the object on layer "Ignore Raycast" to no make it useful to the touch raycast
		gameObject.layer = 2;
		
		// The marker may have no renderer.
		if(renderer) {
			renderer.enabled = false;
		}
	}
}
