/*
 * Shows a brief flash on demand, then hides it after a random length picked once per instance.
 */
using UnityEngine;

public class MuzzleFlash : MonoBehaviour
{
    public float minLife = 0.01f;
    public float maxLife = 0.02f;

    float flashDuration;

    private Transform tr;
    private GameObject go;

    void Awake()
    {
        tr = transform;
        go = gameObject;
    }
    void Start()
    {
        go.SetActive(false);
        // Chosen once in Start, so every flash of this instance lasts the same time.
        flashDuration = Random.Range(minLife, maxLife);
    }

    public void ActiveMuzzleFlash()
    {
        go.SetActive(true);
        Vector3 rotationIn = tr.localRotation.eulerAngles;
        // Adding 20 degrees about local z on each flash makes successive flashes look different.
        rotationIn.z = tr.localRotation.eulerAngles.z + 20f;
        tr.localRotation = Quaternion.Euler(rotationIn);
        Invoke("DisableMuzzle", flashDuration);
    }

    void DisableMuzzle()
    {
        go.SetActive(false);
    }
}
