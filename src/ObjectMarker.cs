using UnityEngine;

public class ObjectMarker : MonoBehaviour {

	/// <summary>
	/// Type of object marker
	/// </summary>
	public _GroundObjectTargets 	thisTargetType;

	/// <summary>
	/// The index of the assigned path to this object.
	/// </summary>
	public WaypointsManager			assignedPathWP;

	/// <summary>
	/// ID for the enemy to spawn on the exact place
	/// </summary>
	public int						objectTileID;

	/// <summary>
	/// This property return the ID of this element
	/// </summary>
	/// <value>The object I.</value>
	public int						objectID { get; set; }
	
	// Prefab to attach to the destroyed element
	public GameObject				thePrefab;

	/// <summary>
	/// Indicated if the object has to rotate to match the assigned wayponit
	/// </summary>
	public bool						rotateToMatchPoint;

	/// <summary>
	/// Markers are invisible and out of raycasts, used only for data.
	/// </summary>
	void Awake () {
		// Set the object on layer "Ignore Raycast" to no make it useful to the touch raycast
		gameObject.layer = 2;
		
		// Not every marker has a renderer.
		if(renderer) {
			renderer.enabled = false;
		}
	}
}
