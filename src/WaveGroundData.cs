/// <summary>
/// Data class for WaveGroundData.
/// </summary>
public class WaveGroundData
{
    public int levelNumber;
    /// <summary>
    /// Each of these five lists holds prefab name strings for one kind of object in a level and
    /// starts empty per instance.
    /// </summary>
    public BetterList<string> prefabTurretNames = new BetterList<string>();
    public BetterList<string> prefabGroundNames = new BetterList<string>();
    public BetterList<string> prefabWaterNames = new BetterList<string>();
    public BetterList<string> prefabAlienPodNames = new BetterList<string>();
    public BetterList<string> prefabBrainBugNames = new BetterList<string>();
}
