using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Reads a level's wave list (Resources/GameConfigFiles/WaveListLevel<n>_<difficulty>): entry 0 is the final boss wave,
/// then the waves in launch order. Explicit paths name WaypointsManager objects of the scene; other waves keep PathWaypoints null.
/// </summary>
public class LoadWavesBase
{
	public BetterList<WaveData> waveDataList = new BetterList<WaveData>();

	public void InitWaveStats(string fileName, Action<bool> callback)
	{
		ArrayList waves = LoadLevelBase.ReadFile(fileName);
		if(waves == null)
		{
			callback(false);
			return;
		}

		waveDataList.Clear();
		for(int i = 0; i < waves.Count; ++i)
		{
			Hashtable entry = (Hashtable)waves[i];
			WaveData wave = new WaveData();
			ArrayList names = (ArrayList)entry["prefabEnemiesNames"];
			ArrayList counts = (ArrayList)entry["listOfEnemiesPerPrefab"];
			for(int j = 0; names != null && j < names.Count; ++j)
			{
				wave.prefabEnemiesNames.Add((string)names[j]);
				wave.listOfEnemiesPerPrefab.Add(Convert.ToInt32(counts[j]));
				// filled with the pool IDs by WaveManager
				wave.enemyIDs.Add(0);
			}
			wave.delayBetweenEnemies = Convert.ToSingle(entry["delayBetweenEnemies"]);
			wave.waveWithBonus = true.Equals(entry["waveWithBonus"]);
			wave.EnemyIsABoss = true.Equals(entry["EnemyIsABoss"]);
			wave.IsEventWave = true.Equals(entry["IsEventWave"]);

			ArrayList paths = (ArrayList)entry["PathWaypoints"];
			wave.PathWaypoints = null;
			if(paths != null)
			{
				wave.PathWaypoints = new BetterList<WaypointsManager>();
				for(int p = 0; p < paths.Count; ++p)
					wave.PathWaypoints.Add(GameObject.Find((string)paths[p]).GetComponent<WaypointsManager>());
			}
			waveDataList.Add(wave);
		}
		callback(true);
	}
}
