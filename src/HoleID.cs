using UnityEngine;

/// <summary>
/// Carries the tile ID used to pick the enemy spawn.
/// </summary>
public class HoleID : MonoBehaviour {

	/// <summary>
	/// ID of the tile to identify the enemy spawn
	/// </summary>
	public int 			tileID;
}
