/*
 * Both loaders share ReadFile and work the same way: decode a JSON list, clear the target list,
 * build one record per entry, then call back true, all before returning. A missing file calls back
 * false and keeps what was loaded before. GroundEnemyManager picks groundData[currentLevelNumber],
 * so the order of entries in the file sets the level number.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Reads the level blueprints (Resources/GameConfigFiles/LevelsList) and the ground enemy sets (GroundWavesList), both
/// indexed by level number; each load replaces its list.
/// </summary>
public class LoadLevelBase
{
	public BetterList<LevelData> levelData = new BetterList<LevelData>();
	public BetterList<WaveGroundData> groundData = new BetterList<WaveGroundData>();

	public void InitStats(string fileName, Action<bool> callback)
	{
		ArrayList levels = ReadFile(fileName);
		if(levels == null)
		{
			callback(false);
			return;
		}

		levelData.Clear();
		for(int i = 0; i < levels.Count; ++i)
		{
			Hashtable entry = (Hashtable)levels[i];
			LevelData data = new LevelData();
			// The number is the entry's position, not a field in the entry: the third entry is
			// level 2.
			data.levelNumber = i;
			data.tileSize = Convert.ToSingle(entry["tileSize"]);
			// These keys are unboxed directly, so they must hold JSON booleans; the numbers go
			// through Convert, which takes whatever numeric type the decoder produced.
			data.stopLevelOnBoss = (bool)entry["stopLevelOnBoss"];
			data.bossIsGroundedBased = (bool)entry["bossIsGroundedBased"];
			data.tileNumberToBeSpawnned = Convert.ToInt32(entry["tileNumberToBeSpawnned"]);
			AddTiles(data.tileStartLevel, (ArrayList)entry["tileStartLevel"]);
			AddTiles(data.tileNormalLevel, (ArrayList)entry["tileNormalLevel"]);
			levelData.Add(data);
		}
		callback(true);
	}

	public void InitGroundStats(string fileName, Action<bool> callback)
	{
		ArrayList levels = ReadFile(fileName);
		if(levels == null)
		{
			callback(false);
			return;
		}

		groundData.Clear();
		for(int i = 0; i < levels.Count; ++i)
		{
			Hashtable entry = (Hashtable)levels[i];
			WaveGroundData data = new WaveGroundData();
			data.levelNumber = i;
			AddNames(data.prefabTurretNames, (ArrayList)entry["prefabTurretNames"]);
			AddNames(data.prefabGroundNames, (ArrayList)entry["prefabGroundNames"]);
			AddNames(data.prefabWaterNames, (ArrayList)entry["prefabWaterNames"]);
			AddNames(data.prefabAlienPodNames, (ArrayList)entry["prefabAlienPodNames"]);
			AddNames(data.prefabBrainBugNames, (ArrayList)entry["prefabBrainBugNames"]);
			groundData.Add(data);
		}
		callback(true);
	}

	/// <summary>
	/// Decodes Resources/GameConfigFiles/<fileName> (a JSON list); null when the file is missing.
	/// </summary>
	public static ArrayList ReadFile(string fileName)
	{
		TextAsset file = Resources.Load("GameConfigFiles/" + fileName, typeof(TextAsset)) as TextAsset;
		if(file == null)
		{
			Debug.LogError("Could not find file in Resources GameConfigFiles/: " + fileName);
			return null;
		}
		// The file's top level must be a JSON array for this cast.
		return (ArrayList)MiniJSON.jsonDecode(file.text);
	}

	private void AddTiles(BetterList<TileSectionData> list, ArrayList tiles)
	{
		for(int i = 0; i < tiles.Count; ++i)
		{
			Hashtable entry = (Hashtable)tiles[i];
			TileSectionData tile = new TileSectionData();
			tile.sectionNumber = Convert.ToInt32(entry["sectionNumber"]);
			tile.prefabTileSectionName = (string)entry["prefabTileSectionName"];
			tile.nextSection = Convert.ToInt32(entry["nextSection"]);
			// Every tile entry needs a notAllowedSection array, even an empty one.
			foreach(object section in (ArrayList)entry["notAllowedSection"])
				tile.notAllowedSection.Add(Convert.ToInt32(section));
			list.Add(tile);
		}
	}

	private void AddNames(BetterList<string> list, ArrayList names)
	{
		// Each list key must be present. Names are appended in file order, and that order matters
		// because markers pick a name by index, clamped to the list.
		for(int i = 0; i < names.Count; ++i)
			list.Add((string)names[i]);
	}
}
