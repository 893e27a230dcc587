/*
 * Spawn data for one wave: enemy prefab names with per-prefab counts, enemy IDs, waypoint paths,
 * spawn delay and flags.
 */
using EnumDef;

/// <summary>
/// Data class for WaveDatas.
/// </summary>
public class WaveData
{
    public float delayBetweenEnemies;
    public bool waveWithBonus;
	public bool EnemyIsABoss;
    public bool IsEventWave;
    /// <summary>
    /// Runtime state: each new wave starts ready to launch with zero dead enemies.
    /// </summary>
    public bool waveReadyForLaunch = true;
    public int enemyDead = 0;
    public BetterList<string> prefabEnemiesNames = new BetterList<string>();
    public BetterList<int> listOfEnemiesPerPrefab = new BetterList<int>();
    public BetterList<int> enemyIDs = new BetterList<int>();
    public BetterList<WaypointsManager> PathWaypoints = new BetterList<WaypointsManager>();
}
