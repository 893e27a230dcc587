/*
 * Turns this object to face the main camera each frame, but only while one of its renderers is
 * seen by some camera.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
    private Transform thisTransform;

    private Transform _target;

    private bool isVisible = false;


    void Awake()
    {
        thisTransform = transform;
        // The main camera is looked up once, so a later change of main camera is not followed.
        _target = Camera.main.transform;
    }

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
	
	void Update ()
    {
        if(isVisible)
            thisTransform.LookAt(_target);
	}
}
