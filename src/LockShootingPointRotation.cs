using UnityEngine;

public class LockShootingPointRotation : MonoBehaviour {

	/// <summary>
	/// Private transform to cache it
	/// </summary>
	private Transform tr;
	
	/// <summary>
	/// Init
	/// </summary>
	private void Awake () {
		tr = transform;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
        // Force rotation
        // Every frame, points the shooting point along world Z whatever the parent's rotation.
        tr.forward = Vector3.forward;
    }
}
