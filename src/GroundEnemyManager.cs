using UnityEngine;

using System;

/// <summary>
/// Makes one ground enemy per tile marker when the level loads, places them when their tile scrolls in,
/// updates the alive ones, reports their deaths and drives the ground bosses of level indexes 3, 7 and 11.
/// </summary>
public class GroundEnemyManager : MonoBehaviour 
{
	public LevelManager levelManager;
	public float bossIntroTime = 4f;

	//--------------------------------------------
	// DELEGATES
	//--------------------------------------------
	public Action					E_EvntGroundManagerLoaded;
	public Action<int>				E_EvntSentEnemyDead;
	public Action					E_EvntGroundLevelBossDestroyed;
	public Action					E_EvntGroundCinematicsBoss;
	public Action					E_EvntEnableBossFightLevel8;
	public Action					E_EvntActivateScroll;
	public Action					E_EvntDeactivateScroll;
	public Action					E_EvntFinalBossAppear;

	private LoadLevelBase groundObj;
	private WaveManager waveManager;

	// Parallel lists: the enemy, its marker and the section number of its tile.
	private BetterList<BaseEnemy> groundTargets 			= new BetterList<BaseEnemy>();
	private BetterList<ObjectMarker> targetMarkers 			= new BetterList<ObjectMarker>();
	private BetterList<int> targetSections 					= new BetterList<int>();
	private BetterList<BaseEnemy> bossTargets 				= new BetterList<BaseEnemy>();
	private BetterList<Vector3> holePositions 				= new BetterList<Vector3>();
	private BetterList<BaseEnemy> theEnemiesAliveSorted 	= new BetterList<BaseEnemy>();

	private bool placeFirstTile;
	private bool bossSequenceOn;
	private bool bossDestroyed;
	private bool waitingFinalBoss;

	public BetterList<BaseEnemy> ReturnGroundTargetsList()
	{
		return(groundTargets);
	}

	public int ReturnPoolSize()
	{
		return(groundTargets.size);
	}

	/// <summary>
	/// Like WaveManager's: null rather than an empty list when nothing is alive.
	/// </summary>
	public BetterList<BaseEnemy> ReturnEnemiesSortedAlive()
	{
		if(theEnemiesAliveSorted.size >=1)
		{
			return(theEnemiesAliveSorted);
		}else{
			return null;
		}
	}

	void Awake()
	{
		groundObj			= new LoadLevelBase();
		waveManager			= GetComponent<WaveManager>();
	}

	void OnEnable()
	{
		levelManager.E_EvntLevelTileSpawned		+= PlaceTileTargets;
		levelManager.E_EvntLevelTileRemoved		+= RemoveTileTargets;
		levelManager.E_EvntLevelFullyStopped	+= LevelFullyStopped;
		waveManager.E_EvntWaveLevelComplete		+= WaveLevelComplete;
	}

	void OnDisable()
	{
		levelManager.E_EvntLevelTileSpawned		-= PlaceTileTargets;
		levelManager.E_EvntLevelTileRemoved		-= RemoveTileTargets;
		levelManager.E_EvntLevelFullyStopped	-= LevelFullyStopped;
		waveManager.E_EvntWaveLevelComplete		-= WaveLevelComplete;
	}

	/// <summary>
	/// Runs once the level tiles exist; the loaded event goes out even when the level has no ground set.
	/// </summary>
	public void InstantiateAllGroundTargets()
	{
		groundObj.InitGroundStats("GroundWavesList", delegate(bool success)
		                          {
										if(success && RootGameManager.instance.currentLevelNumber < groundObj.groundData.size)
										{
											InstantiateTargets(groundObj.groundData[RootGameManager.instance.currentLevelNumber]);
										}
										if(E_EvntGroundManagerLoaded != null)
											E_EvntGroundManagerLoaded();
		                          });
	}

	private void InstantiateTargets(WaveGroundData data)
	{
		BetterList<Level> tiles = levelManager.ReturnLevelTilesList();
		for(int t=0; t<tiles.size; ++t)
		{
			ObjectMarker[] markers = tiles[t].theGo.GetComponentsInChildren<ObjectMarker>(true);
			for(int m=0; m<markers.Length; ++m)
			{
				BetterList<string> names = ReturnNamesForTarget(data, markers[m].thisTargetType);
				if(names == null || names.size == 0)
					continue;

				string prefabName = names[Mathf.Clamp(markers[m].objectTileID, 0, names.size-1)];

				// Boss points are fixed world points: where the marker is while its tile sits at the origin.
				if(IsBossTarget(markers[m].thisTargetType))
				{
					Vector3 bossPoint = markers[m].transform.localPosition;
					markers[m].transform.parent = transform;
					markers[m].transform.position = bossPoint;
				}

				GameObject newEnemy = (GameObject)Instantiate(Resources.Load("Prefabs/Enemies/" + prefabName), markers[m].transform.position, markers[m].transform.rotation);
				newEnemy.name = prefabName;
				newEnemy.transform.parent = markers[m].transform;

				BaseEnemy enemy = newEnemy.GetComponent<BaseEnemy>();
				enemy.setDelegateEnemyDead(GroundEnemyDead);
				enemy.SetUniqueID(groundTargets.size);
				markers[m].objectID = groundTargets.size;

				if(markers[m].assignedPathWP != null)
					enemy.AssignPath(markers[m].assignedPathWP);

				// Small tentacles only report through their own event.
				if(enemy is EnemyFinalTentacles)
					(enemy as EnemyFinalTentacles).setDelegateTentacleDead(GroundEnemyDead);

				if(IsBossTarget(markers[m].thisTargetType))
				{
					enemy.RestartEnemy();
					bossTargets.Add(enemy);
				}

				groundTargets.Add(enemy);
				targetMarkers.Add(markers[m]);
				targetSections.Add(tiles[t].sectionNumber);
			}

			HoleID[] holes = tiles[t].theGo.GetComponentsInChildren<HoleID>(true);
			for(int h=0; h<holes.Length; ++h)
			{
				holePositions.Add(holes[h].transform.localPosition);
			}
		}

		// The first tile is already at the origin and raises no spawn event.
		if(tiles.size > 0)
			PlaceTileTargets(tiles[0].sectionNumber);
	}

	private BetterList<string> ReturnNamesForTarget(WaveGroundData data, _GroundObjectTargets targetType)
	{
		switch(targetType)
		{
			case _GroundObjectTargets._Turret:
				return data.prefabTurretNames;
			case _GroundObjectTargets._enemy:
			case _GroundObjectTargets._groundBoss:
			case _GroundObjectTargets._sandWorm:
				return data.prefabGroundNames;
			case _GroundObjectTargets._enemyWater:
			case _GroundObjectTargets._smallTentacle:
			case _GroundObjectTargets._bigTentacle:
				return data.prefabWaterNames;
			case _GroundObjectTargets._Pods:
			case _GroundObjectTargets._AngryPods:
				return data.prefabAlienPodNames;
			case _GroundObjectTargets._brainBug:
			case _GroundObjectTargets._brainBugBoss:
				return data.prefabBrainBugNames;
		}
		return null;
	}

	private bool IsBossTarget(_GroundObjectTargets targetType)
	{
		return targetType == _GroundObjectTargets._groundBoss || targetType == _GroundObjectTargets._sandWorm ||
			targetType == _GroundObjectTargets._brainBugBoss || targetType == _GroundObjectTargets._bigTentacle;
	}

	//--------------------------------------------
	// TILES
	//--------------------------------------------
	private void PlaceTileTargets(int sectionNumber)
	{
		for(int i=0; i<groundTargets.size; ++i)
		{
			if(targetSections[i] == sectionNumber && !IsBossTarget(targetMarkers[i].thisTargetType))
			{
				PlaceTarget(i);
			}
		}
	}

	/// <summary>
	/// The enemy takes the marker's pose and waits there until it comes on screen.
	/// </summary>
	private void PlaceTarget(int index)
	{
		Transform marker 							= targetMarkers[index].transform;
		groundTargets[index].initialPosition 		= marker.position;
		groundTargets[index].initialRotation 		= marker.rotation;
		groundTargets[index].rotateToPlaceHolderPoint = targetMarkers[index].rotateToMatchPoint;
		groundTargets[index].SetEnemyPosition();
	}

	/// <summary>
	/// A tile parked off screen takes its enemies along: the ones still waiting stop polling, the alive
	/// ones leave without score.
	/// </summary>
	private void RemoveTileTargets(int sectionNumber)
	{
		for(int i=0; i<groundTargets.size; ++i)
		{
			if(targetSections[i] == sectionNumber && !IsBossTarget(targetMarkers[i].thisTargetType))
			{
				groundTargets[i].CancelInvoke();
				if(groundTargets[i].GetEnemyAlive())
					groundTargets[i].RemoveDeadEnemy();
			}
		}
	}

	//--------------------------------------------
	// DEATHS
	//--------------------------------------------
	private void GroundEnemyDead(BaseEnemy theEnemy)
	{
		theEnemiesAliveSorted.Remove(theEnemy);

		if(theEnemy.GetWasKilled() && E_EvntSentEnemyDead != null)
			E_EvntSentEnemyDead(theEnemy.scoreEnemy);

		if(bossTargets.Contains(theEnemy))
			CheckBossDestroyed();
	}

	private void CheckBossDestroyed()
	{
		for(int i=0; i<bossTargets.size; ++i)
		{
			if(!bossTargets[i].GetWasKilled())
				return;
		}

		if(!bossDestroyed)
		{
			bossDestroyed 		= true;
			bossSequenceOn 		= false;
			if(E_EvntGroundLevelBossDestroyed != null)
				E_EvntGroundLevelBossDestroyed();
		}
	}

	//--------------------------------------------
	// BOSSES
	//--------------------------------------------
	/// <summary>
	/// Level index 3: the scroll stops for the worm's entrance.
	/// </summary>
	public void ActivateInitSequence()
	{
		if(E_EvntDeactivateScroll != null)
			E_EvntDeactivateScroll();
	}

	public void SpawnGroundBoss()
	{
		for(int i=0; i<groundTargets.size; ++i)
		{
			if(IsBossTarget(targetMarkers[i].thisTargetType))
			{
				if(groundTargets[i] is EnemyWorm)
				{
					(groundTargets[i] as EnemyWorm).holePositions = holePositions;
				}
				PlaceTarget(i);
			}
		}
	}

	public void ActivateBossSequence()
	{
		bossSequenceOn = true;
		for(int i=0; i<bossTargets.size; ++i)
		{
			if(bossTargets[i] is EnemyWorm)
				(bossTargets[i] as EnemyWorm).StartCinematicIntro();
		}
		TimerManager.StartTimer(bossIntroTime, SendGroundCinematicsBoss);
	}

	public void ActivateBossGround()
	{
		for(int i=0; i<bossTargets.size; ++i)
		{
			bossTargets[i].ActivateEnemy();
		}
	}

	/// <summary>
	/// Level index 7: the brain bug waits under the ground while the prior-boss dialog runs.
	/// </summary>
	public void SpawnGroundBrainBoss()
	{
		SpawnGroundBoss();
	}

	public void ActivateBrainBoss()
	{
		bossSequenceOn = true;

		if(E_EvntDeactivateScroll != null)
			E_EvntDeactivateScroll();

		for(int i=0; i<bossTargets.size; ++i)
		{
			if(bossTargets[i] is IGroundBrainBug)
				(bossTargets[i] as IGroundBrainBug).ActiveObject();
		}

		SendGroundCinematicsBoss();
		TimerManager.StartTimer(bossIntroTime, SendEnableBossFightLevel8);
	}

	public void ActivateBossFightFromGameplay()
	{
		ActivateBossGround();

		if(E_EvntActivateScroll != null)
			E_EvntActivateScroll();
	}

	public void ActivateBossLevel12()
	{
		for(int i=0; i<bossTargets.size; ++i)
		{
			if(bossTargets[i] is IGroundFinalTentacles)
				(bossTargets[i] as IGroundFinalTentacles).ActiveObject();
		}
	}

	/// <summary>
	/// Level index 11 has no prior-boss dialog: the final boss comes once its waves are over and the
	/// scroll has stopped.
	/// </summary>
	private void WaveLevelComplete()
	{
		if(RootGameManager.instance.currentLevelNumber == 11)
		{
			waitingFinalBoss = true;
			if(E_EvntDeactivateScroll != null)
				E_EvntDeactivateScroll();
		}
	}

	private void LevelFullyStopped()
	{
		if(waitingFinalBoss)
		{
			waitingFinalBoss = false;

			// Shown at its point, still inactive until ActivateBossLevel12.
			for(int i=0; i<bossTargets.size; ++i)
			{
				bossTargets[i].transform.localPosition = Vector3.zero;
			}

			if(E_EvntFinalBossAppear != null)
				E_EvntFinalBossAppear();

			TimerManager.StartTimer(bossIntroTime, SendGroundCinematicsBoss);
		}
	}

	private void SendGroundCinematicsBoss()
	{
		if(E_EvntGroundCinematicsBoss != null)
			E_EvntGroundCinematicsBoss();
	}

	private void SendEnableBossFightLevel8()
	{
		if(E_EvntEnableBossFightLevel8 != null)
			E_EvntEnableBossFightLevel8();
	}

	//--------------------------------------------
	// RESTART AND CLEAN
	//--------------------------------------------
	/// <summary>
	/// Everything goes back to the pool; the first tile's enemies are placed on the next frame, once the
	/// level manager has put that tile back at the origin.
	/// </summary>
	public void RestartAllGroundTargets()
	{
		for(int i=0; i<groundTargets.size; ++i)
		{
			groundTargets[i].RestartEnemy();
		}
		theEnemiesAliveSorted.Clear();

		bossSequenceOn 		= false;
		bossDestroyed 		= false;
		waitingFinalBoss 	= false;
		placeFirstTile 		= groundTargets.size > 0;
	}

	public void DestroyAllGroundTargets()
	{
		for(int j = (groundTargets.size-1); j> -1 ; --j)
		{
			groundTargets[j].setDelegateEnemyDead(null);

			// Boss markers were taken out of their tiles, so they go with their boss.
			if(IsBossTarget(targetMarkers[j].thisTargetType))
				Destroy(targetMarkers[j].gameObject);
			else
				Destroy(groundTargets[j].gameObject);
		}

		groundTargets.Clear();
		targetMarkers.Clear();
		targetSections.Clear();
		bossTargets.Clear();
		holePositions.Clear();
		RestartAllGroundTargets();
	}

	/// <summary>
	/// Alive enemies, and the bosses during their scripted entrance, are updated here only.
	/// </summary>
	void Update()
	{
		if(placeFirstTile)
		{
			placeFirstTile = false;
			PlaceTileTargets(levelManager.ReturnLevelTilesList()[0].sectionNumber);
		}

		if(!RootGameManager.instance.gameinPause)
		{
			theEnemiesAliveSorted.Clear();
			for(int p=0; p<groundTargets.size; ++p)
			{
				BaseEnemy localEnemy = groundTargets[p];

				if(localEnemy.GetEnemyAlive() || (bossSequenceOn && bossTargets.Contains(localEnemy)))
				{
					localEnemy.UpdateEnemy();
				}

				if(localEnemy.GetEnemyAlive())
				{
					theEnemiesAliveSorted.Add(localEnemy);
				}
			}
		}
	}
}
