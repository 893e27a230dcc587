using UnityEngine;

public class ItemBonus : MonoBehaviour {

	/// <summary>
	/// Effect attached to the bonus
	/// </summary>
	public ParticleSystem	effectAttached;

	/// <summary>
	/// Transform of the object to attach the effect.
	/// </summary>
	public Transform		childAttached;

	/// <summary>
	/// Transform of the object to rotate the item.
	/// </summary>
	public Transform		childToRotate;

	/// <summary>
	/// Rotation speed of the object
	/// </summary>
	public float 			rotationSpeed = 75;
	
	/// <summary>
	/// Variable to cache the transform
	/// </summary>
	private Transform 		tr;

	/// <summary>
	/// Tyoe of the bonus
	/// </summary>
	private BonusType 		itemBonusType;

	/// <summary>
	/// Time of the bonus
	/// </summary>
	private float 			bonusTime;

	/// <summary>
	/// Inidcates if the item is active
	/// </summary>
	private bool 	isAlive;

	/// <summary>
	/// Indicates if the game is paused
	/// </summary>
	private bool gamePaused;

	/// <summary>
	/// Init 
	/// </summary>
	private void Awake () {
		tr = transform;
	}

	private void Start()
	{
		// Subscribed in Start so the game manager instance exists first; OnDestroy removes both
		// handlers.
		RootGameManager.instance.E_EventGamePaused += SetGameInPause;
		RootGameManager.instance.E_EvntRestartGame += RemoveItemFromScreen;

		// The pickup effect is kept stopped until the item is collected or cleared.
		effectAttached.Stop(true);
	}
	
	/// <summary>
	/// When die delegates
	/// </summary>
	private void OnDestroy()
    {
        // The manager may already be destroyed during scene teardown, so it is checked before
        // unsubscribing.
        if (RootGameManager.instance != null)
        {
			RootGameManager.instance.E_EvntRestartGame -= RemoveItemFromScreen;
			RootGameManager.instance.E_EventGamePaused -= SetGameInPause;
		}
	}
	
	/// <summary>
	/// Sets the game in pause.
	/// </summary>
	/// <param name="theValue">If set to <c>true</c> the value.</param>
	private void SetGameInPause (bool theValue) {
		gamePaused = theValue;
	}
	
	/// <summary>
	/// Returns the bonus type.
	/// </summary>
	/// <returns>The bonus type.</returns>
	public BonusType GetBonusType () {
		return itemBonusType;
	}
	
	/// <summary>
	/// Returns the time of the timer
	/// </summary>
	/// <returns>The timer bonus.</returns>
	public float GetTimerBonus () {
		return bonusTime;
	}
	
	/// <summary>
	/// Returns if the item is visible
	/// </summary>
	/// <returns><c>true</c>, if is alive was gotten, <c>false</c> otherwise.</returns>
	public bool GetIsAlive () {
		return isAlive;
	}

	/// <summary>
	/// Spawns the item on position.
	/// </summary>
	/// <param name="pos">Position</param>
	/// <param name="theType">The type.</param>
	/// <param name="timer">Timer.</param>
	public void SpawnItemOnPositionWithType (Vector3 pos, BonusType theType, float timer) {
		// Spawn the item
		isAlive 					= true;
		// Brings back the visual child that RemoveItemFromScreen moved far off screen.
		childAttached.localPosition = Vector3.zero;

		itemBonusType 				= theType;
		tr.position 				= pos;
		bonusTime 					= timer;
	}
	
	/// <summary>
	/// Removes the item from screen
	/// </summary>
	public void RemoveItemFromScreen () {
		isAlive = false;
        // The visual is moved off screen at once while the effect plays at the item's place; the
        // root follows after the timer.
        childAttached.localPosition = new Vector3(-3000, -3000, -4000);

        effectAttached.Play(true);

        // 1.2 seconds lets the effect play before the root is parked off screen.
        TimerManager.StartTimer(1.2f, DisableObject);
	}

    /// <summary>
    /// Disables the object.
    /// </summary>
    private void DisableObject()
    {
        isAlive = false;
        // Items are parked far away rather than deactivated, so they can be spawned again.
        tr.position = new Vector3(-3000, -3500, -3000);
    }
    
    /// <summary>
    /// Upadte the item
    /// </summary>
    private void Update () {
		// Movement is frame-rate independent: at 60 fps the item moves 0.03 units left per frame.
		if((isAlive)&&(!gamePaused)) {
			// Rotate child
			childToRotate.Rotate(Vector3.right * (Time.deltaTime * rotationSpeed));

            // and move to the left
            tr.Translate(-1.8f * Time.deltaTime, 0, 0);
        }
	}
}
