using UnityEngine;

/// <summary>
/// Calls SetQuality on Awake; the method has no body.
/// </summary>
public class ChangeAntiAlias : MonoBehaviour
{
    void Awake()
    {
        SetQuality();
    }

    void SetQuality()
    {
    }
}
