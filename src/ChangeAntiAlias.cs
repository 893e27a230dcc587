using UnityEngine;

/// <summary>
/// Applies the saved anti-aliasing level on Awake.
/// </summary>
public class ChangeAntiAlias : MonoBehaviour
{
    void Awake()
    {
        SetQuality();
    }

    void SetQuality()
    {
        QualitySettings.antiAliasing = RootGameManager.instance.dataSaved.antiAliasValue;
    }
}
