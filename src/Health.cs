using UnityEngine;

/// <summary>
/// Health.
/// Use in all objects with life
/// </summary>
public class Health : MonoBehaviour {

	/// <summary>
	/// Delegates
	/// </summary>
	public delegate void EvntNoHealth();
	public delegate void EvntNoHealthWithObject(Health obj);

	public EvntNoHealthWithObject   E_EvntNoHealthWithObject;
	public EvntNoHealth 			E_EvntNoHealth;

	public int 	health = 100;
	private int currentHealth;
	private bool isDead;
	
	/// <summary>
	/// Copies the inspector value so GetMaxHealth keeps the configured total while the current
	/// value drops; RestoreHealth resets from it.
	/// </summary>
	private void Awake () {
		currentHealth = health;
    }

    /// <summary>
    /// Drops both callbacks so a destroyed object holds no references to listeners.
    /// </summary>
    private void OnDestroy()
    {
        E_EvntNoHealth              = null;
        E_EvntNoHealthWithObject    = null;
    }
	
	/// <summary>
	/// Sets the delegate called when health reaches 0
	/// </summary>
	/// <param name="newcallback">Newcallback.</param>
	public void setDelegateNoHealth(EvntNoHealth newcallback) {
		// Replaces any earlier callback rather than adding to it; only one listener is kept.
		E_EvntNoHealth = newcallback;
	}
	
	/// <summary>
	/// Sets the delegate called with this object when health reaches 0
	/// </summary>
	/// <param name="newcallback">Newcallback.</param>
	public void setDelegateNoHealthWithObject(EvntNoHealthWithObject newcallback) {
		E_EvntNoHealthWithObject = newcallback;
	}
	
	/// <summary>
	/// Returns the actual health
	/// </summary>
	/// <returns>The current health.</returns>
	public int GetHealth() {
		return currentHealth;
	}
	
	/// <summary>
	/// Returns the total health of object
	/// </summary>
	/// <returns>The health.</returns>
	public int GetMaxHealth() {
		return health;
	}
	
	/// <summary>
	/// It restores life to the corresponding object
	/// </summary>
	public void RestoreHealth() {
		isDead = false;
		currentHealth = health;
	}
	
	/// <summary>
	/// Removes a quantity of health
	/// </summary>
	/// <param name="_value">Value.</param>
	public void RemoveHealth(int _value) {
		// Negative values raise health here without any cap.
		currentHealth -= _value;
		// isDead makes the death callbacks fire only once until RestoreHealth clears it, even if
		// more damage arrives at zero.
		if(currentHealth <= 0 && !isDead) {
			isDead = true;
			// Clamped so overkill damage never leaves negative health.
			currentHealth = 0;
            if (E_EvntNoHealth != null)
            {
				E_EvntNoHealth();
			}
			
			if (E_EvntNoHealthWithObject != null)
            {
				E_EvntNoHealthWithObject(this);
			}
		}
	}

    /// <summary>
    /// Adds a quantity of health limited to 100%
    /// </summary>
    /// <param name="_value">Value.</param>
    public void AddHealthLimitedTo100(int _value)
    {
        currentHealth += _value;
        // The cap is the fixed number 100, not the configured maximum, so an object whose maximum
        // is above 100 is cut down to 100 here.
        if (currentHealth > 100)
        {
            currentHealth = 100;
        }
    }

    /// <summary>
	/// Sets a new current health value
	/// </summary>
	/// <param name="_value">Value.</param>
	public void SetNewHealthValues (int _value) {
		// Neither clamped nor checked against death, so setting 0 or less never fires the
		// callbacks.
		currentHealth = _value;
	}
}
