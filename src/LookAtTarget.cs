/*
 * Faces _target in LateUpdate, after that frame's Update movement.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour 
{
    private Transform thisTransform;

    public Transform _target = null;

    void Awake()
    {
        thisTransform = transform;
    }

    void LateUpdate()
    {
        thisTransform.LookAt(_target);
    }
}
