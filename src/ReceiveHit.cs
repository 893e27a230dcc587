/*
 * Passes hits to listeners through two events: numeric damage with a hit point, or a whole
 * BulletObject. When a trigger touches another ReceiveHit whose two flags are both true, it
 * applies this object's damageOnCollision to both objects.
 */
using UnityEngine;

public class ReceiveHit : MonoBehaviour {

	/// <summary>
	/// Delegates
	/// </summary>
	public  System.Action<int, Vector3>	EvntHitReceivedEnemy;
	public  System.Action<BulletObject>	EvntHitReceivedBullet;

    public int damageOnCollision = 60;

    public bool allowCollisionsWithPlayer       = true;
    public bool receiveDamageOnCollisionWithPlayer = true;

	/// <summary>
	/// Hit the object
	/// </summary>
	/// <param name="_valueHit">_value hit.</param>
	/// <param name="hitpoint">Hitpoint.</param>
	public void GotHit (int _valueHit, Vector3 hitpoint) {
		
		if(EvntHitReceivedEnemy != null) {
			EvntHitReceivedEnemy(_valueHit, hitpoint);
		}
	}

    /// <summary>
    /// Hit the object
    /// </summary>
    /// <param name="thebullet">Bullet.</param>
    public void GotHit (BulletObject thebullet)
    {
        if (EvntHitReceivedBullet != null)
        {
            EvntHitReceivedBullet(thebullet);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        ReceiveHit otherReceiveHit = other.GetComponent<ReceiveHit>();

        if (otherReceiveHit != null)
        {
            // Only the other object's flags are checked. Unity calls this method on both objects
            // of a pair, so each side can apply its own damage to both of them.
            if (otherReceiveHit.allowCollisionsWithPlayer == true && otherReceiveHit.receiveDamageOnCollisionWithPlayer == true )
            {
                // Vector3.zero is passed as the hit point because no contact point is computed.
                otherReceiveHit.GotHit (damageOnCollision, Vector3.zero);
                GotHit(damageOnCollision, Vector3.zero);
            }
        }
    }
}
