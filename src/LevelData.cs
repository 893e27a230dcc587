/*
 * Describes one level: tile size and spawn count, boss behaviour, and the tile sections for the
 * level start and afterwards.
 */
using UnityEngine;

public class LevelData
{
	public float tileSize;
	public int levelNumber;
    public bool stopLevelOnBoss;
    public bool bossIsGroundedBased;
	public int tileNumberToBeSpawnned;
	public BetterList<TileSectionData> tileStartLevel = new BetterList<TileSectionData>();
	public BetterList<TileSectionData> tileNormalLevel = new BetterList<TileSectionData>();
}
