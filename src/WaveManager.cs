using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// Pools every enemy of the level up front, then launches waves one interval at a time from timers;
/// a boss or semi boss wave holds further launches until it is cleared.
/// </summary>
public class WaveManager : MonoBehaviour 
{
	public GameObject 		enemyGroupObj;
	public List<PathWaveData> pathList = new List<PathWaveData>();
	public List<PathWaveData> semiBossespathList = new List<PathWaveData>();
	
	public float timeToSpawnNewWave = 5f;
	public float timeToSpawnNewWaveBoss = 30f;

	private LoadWavesBase wavesObj;
	
	/// <summary>
	/// Filled once per level in InstantiateAllEnemies; pool indexes are used as timer payloads and
	/// wave IDs, so the order must stay fixed while waves run.
	/// </summary>
	private BetterList<BaseEnemy> theEnemiesPool = new BetterList<BaseEnemy>();
	private int remainingEnemiesAlive;
	private bool waveBossLaunched 							= false;
	private BetterList<TimerClass> aTimerWaves 				= new BetterList<TimerClass>();
	private int nextWaveTimer 								= 0;
	private int selectedPathIndex 							= -1;
	private int totalEnemiesInPool;
	/// <summary>
	/// Starts at 1 because entry 0 of the wave list is kept for the final boss wave that
	/// SpawnFinalLevelBoss launches.
	/// </summary>
	private int currentActiveWaveID							= 1;
	private int totalWavesWithBonus;
	// true when the timer to check the wave status is running
	private bool timerInitiated 							= false;

	// bosses still alive in the battle and total bosses of the final wave
	private int _totalBosses;
	private int _allBosses;

	// to know if the waves are paused or not. True --> Paused / False --> No Paused
	private bool _stopWaves							= false;
	/// <summary>
	/// The setter also pushes the value to RootGameManager.NoMoreWaves, so the private field should
	/// not be written directly.
	/// </summary>
	public bool stopWaves{
		get{
			return _stopWaves;
		}
		set{
			_stopWaves	= value;
			RootGameManager.instance.NoMoreWaves			= _stopWaves;
		}
	}

		
	
	//--------------------------------------------
	// DELEGATES
	//--------------------------------------------
	public Action<Vector3, int>		E_EvntSpawnItem;
	public Action					E_EvntAllEnemiesSpawnned;
	public Action<int>				E_EvntSentEnemyDead;
	public Action					E_EvntWaveLevelComplete;
	public Action					E_EvntWaveLevelBossDestroyed;
	public Action					E_EvntWaveIsAnEvent;
	
	// to know if the waves are paused or not from outside some FX or Visual tweaks. True --> Paused / False --> No Paused
	private bool _stopWavesForPause					= false;
	public bool stopWavesForPause{
		get{
			return _stopWavesForPause;
		}
		set{
			_stopWavesForPause	= value;
		}
	}
	
	//--------------------------------------------
	// utilities
	// this methods are not from waveManager but we
	// use them here cause they are all very related
	// to the manipulation of enemies
	//--------------------------------------------
	public BetterList<BaseEnemy> ReturnEnemiesPool()
	{
		return(theEnemiesPool);
	}
	
	public int ReturnPoolSize()
	{
		return(totalEnemiesInPool);
	}

	private BetterList<BaseEnemy> theEnemiesAliveSorted						= null;
	/// <summary>
	/// Returns null rather than an empty list when nothing is alive, so callers must check for
	/// null.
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
	
	public int GetTotalWavesWithBonus()
	{
		return(totalWavesWithBonus);
	}

	void Awake()
	{
		wavesObj 			= new LoadWavesBase();
		theEnemiesAliveSorted 		= new BetterList<BaseEnemy>();
	}

	// Use this for initialization
	void Start () 
	{
		// initital stop wave values, true cause when we start the game we are in the menu no waves to stop
		stopWaves				= true;

		//load the initial data
		LoadWaveList();
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if(RootGameManager.instance != null)
		{
			RootGameManager.instance.E_EventGamePaused += PauseSpawnTimers;
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		if(RootGameManager.instance != null)
		{
			RootGameManager.instance.E_EventGamePaused -= PauseSpawnTimers;
		}	
	}

	/// <summary>
	/// Deinits
	/// </summary>
	void OnDestroy()
	{
		// Runs before ClearAllWaves, which checks theEnemiesAliveSorted for null and so stays
		// valid after it is set to null here.
		theEnemiesAliveSorted.Clear();
		theEnemiesAliveSorted					= null;

		ClearAllWaves();
		RemoveAndClearAllTimers();


		enemyGroupObj							= null;

		pathList.Clear();
		pathList								= null;
		
		wavesObj								= null;

		theEnemiesPool.Clear();
		theEnemiesPool							= null;

		aTimerWaves.Clear();
		aTimerWaves								= null;
	}

	/// <summary>
	/// Instantiates all enemies based on the number of enemies per prefab
	/// </summary>
	private void InstantiateAllEnemies()
	{	
		// arrays for the following calculations
		Dictionary<string, int> poolSizes		= new Dictionary<string, int>();
		// Maps each prefab name to a compact enemy ID (0, 1, 2...) in the order names are first
		// met; pooled enemies and waves are matched by this ID.
		Dictionary<string, int> enemyIDsByName= new Dictionary<string, int>();
		
		int nextEnemyID								= 0;
		// we loop the scriptable object to calculate the total of enemies
		for(int j=0; j<wavesObj.waveDataList.size; ++j)
		{
			int numOfPrefabs					= 0;

			//calculate the waves with bonus
			if(wavesObj.waveDataList[j].waveWithBonus)
				totalWavesWithBonus++;
			
			for(int i=0; i<(wavesObj.waveDataList[j].listOfEnemiesPerPrefab.size); ++i)
			{
				// The value written here is overwritten in each pass, and LaunchWavesInterval and
				// SpawnFinalLevelBoss recompute enemyDead before any wave starts.
				wavesObj.waveDataList[j].enemyDead	= wavesObj.waveDataList[j].listOfEnemiesPerPrefab[i];
				
				// number of prefabs we are going to need of a prefab ex: 10 ugls  
				numOfPrefabs						= wavesObj.waveDataList[j].listOfEnemiesPerPrefab[i];
				
				// if the array is empty/prefab doesn't exist and we need to display prefabs
				if(!poolSizes.ContainsKey(wavesObj.waveDataList[j].prefabEnemiesNames[i]))
				{
					// Wave 0 gets exactly its count; a prefab first met in a later wave gets two
					// extra, e.g. 10 needed gives 11 or 12 pooled.
					if(j!=0)
					{
						// base on the enemies we are going to need from the prefab with the higher number, we add
						// two more for the level one, this numbers must match a multiplier of the path length
						poolSizes.Add(wavesObj.waveDataList[j].prefabEnemiesNames[i], (numOfPrefabs+2));	
					}else{
						// base on the enemies we are going to need from the prefab with the higher number, we add
						// two more for the level one, this numbers must match a multiplier of the path length
						poolSizes.Add(wavesObj.waveDataList[j].prefabEnemiesNames[i], numOfPrefabs);	
					}
					
					enemyIDsByName.Add(wavesObj.waveDataList[j].prefabEnemiesNames[i], nextEnemyID);
					wavesObj.waveDataList[j].enemyIDs[i]	= nextEnemyID;
					nextEnemyID++;
				}else{// if we already have enemies from this type, we check either we need to create more main prefabs
					
					if(enemyIDsByName.ContainsKey(wavesObj.waveDataList[j].prefabEnemiesNames[i]))
					{
						wavesObj.waveDataList[j].enemyIDs[i]	= enemyIDsByName[wavesObj.waveDataList[j].prefabEnemiesNames[i]];
					}
					
					// Keeps the largest single-wave need per prefab rather than the sum, so waves
					// that reuse a prefab share those pooled instances.
					if(numOfPrefabs > poolSizes[wavesObj.waveDataList[j].prefabEnemiesNames[i]])
					{
						poolSizes[wavesObj.waveDataList[j].prefabEnemiesNames[i]] = numOfPrefabs;
					}
				}
			}
		}
		
		// instantiate all the enemies
		Vector3 offScreenPosition 	= new Vector3(-3000, -30000, -4500);
		// The unique ID equals the index in theEnemiesPool, which lets DecreaseEnemiesAlive match
		// entries in the sorted alive list.
		int uniqueID						= 0;
		foreach (KeyValuePair<string, int> entry in poolSizes)
		{
			// The name "None" gets an ID above but no pooled instances, so waves listing it never
			// find enemies to spawn.
			if(entry.Key != "None")
			{
				for(int i=0; i<entry.Value; ++i)
				{
					// New enemies are placed far from the play area until a timer activates them.
					GameObject newEnemy		= (GameObject)Instantiate(Resources.Load("Prefabs/Enemies/" + entry.Key), offScreenPosition, Quaternion.identity);
					newEnemy.transform.parent	= enemyGroupObj.transform;
					newEnemy.GetComponent<BaseEnemy>().AssignPath(pathList[0].PathWaypoints, -1);
					newEnemy.GetComponent<BaseEnemy>().setDelegateEnemyDead(DecreaseEnemiesAlive);
					newEnemy.GetComponent<BaseEnemy>().SetUniqueID(uniqueID);
					newEnemy.name				= entry.Key;
					
					if(enemyIDsByName.ContainsKey(entry.Key))
					{
						newEnemy.GetComponent<BaseEnemy>().SetEnemyID(enemyIDsByName[entry.Key]);
					}
					
					theEnemiesPool.Add(newEnemy.GetComponent<BaseEnemy>());
					
					uniqueID++;
				}
			}
		}
		
		totalEnemiesInPool				= theEnemiesPool.size;
		
		// create the timers we are going to use
		for(int i=0; i<10; ++i)
		{
			TimerClass newTimer			= new TimerClass();
			newTimer.E_EvntTimerCompleted 	+= TimerEndCheckStatusInterval;
			aTimerWaves.Add(newTimer);
		}		
		
		//clean garbage
		poolSizes						= null;
		enemyIDsByName				= null;

		if(E_EvntAllEnemiesSpawnned != null)
			E_EvntAllEnemiesSpawnned();
	}
	

	/// <summary>
	/// Loads the wave list/blueprint for the current level
	/// </summary>
	private void LoadWaveList()
	{
		//load all the initial data

		string waveListName = string.Empty;

		switch (RootGameManager.instance.difficultyMode)
		{
			case _DifficultyMode.Easy:
				// Builds a name such as "WaveListLevel3_easy" for currentLevelNumber 2; level
				// numbers are zero based, names start at 1.
				waveListName = "WaveListLevel" + (RootGameManager.instance.currentLevelNumber + 1)+"_easy";
			break;
			case _DifficultyMode.Normal:
				waveListName = "WaveListLevel" + (RootGameManager.instance.currentLevelNumber + 1)+"_normal";
			break;
			case _DifficultyMode.Hard:
				waveListName = "WaveListLevel" + (RootGameManager.instance.currentLevelNumber + 1)+"_hard";
			break;
		}


		// Enemies are pooled only when loading reports success; on failure the pool stays empty
		// and the spawn event is never raised.
		wavesObj.InitWaveStats(waveListName, delegate(bool success)
		                               {
											if(success)
											{
												InstantiateAllEnemies();
											}
		                                });
	}

	/// <summary>
	/// Loads the next level waves.
	/// </summary>
	public void LoadNextLevelWaves()
	{
		// Timers are removed here but only recreated by InstantiateAllEnemies, so there are none
		// until the next wave list loads successfully.
		RemoveAndClearAllTimers();
		timerInitiated								= false;
		totalWavesWithBonus							= 0;
		currentActiveWaveID							= 1;
		selectedPathIndex							= -1;
		
		stopWaves									= true;
		waveBossLaunched 							= false;
		remainingEnemiesAlive						= 0;
		
		nextWaveTimer									= 0;
		LoadWaveList();
	}

	/// <summary>
	/// Starts the waves
	/// </summary>
	public void StartWaves()
	{
		// false cause the waves are no paused
		stopWaves				= false;
		LaunchWavesInterval();
	}

	/// <summary>
	/// Clears all waves
	/// </summary>
	public void ClearAllWaves()
	{
		// Walks down from totalEnemiesInPool, so it must run while that count still matches the
		// pool size.
		for(int i = (totalEnemiesInPool-1); i> -1 ; --i)
		{
			theEnemiesPool[i].setDelegateEnemyDead(null);
			
			if(theEnemiesPool[i] != null)
				Destroy(theEnemiesPool[i].gameObject);
		}
		
		theEnemiesPool.Clear();
		
		//clear waveList
		wavesObj.waveDataList.Clear();
		
		if(theEnemiesAliveSorted != null)
		{
			theEnemiesAliveSorted.Clear();
		}
		
		for(int i=0; i<semiBossespathList.Count; ++i)
		{
			semiBossespathList[i].waveIsNotUsed	= true;
		}
	}
	
	/// <summary>
	/// Stops the waves
	/// </summary>
	private void StopWaves()
	{
		stopWaves			= true;
		if(IsInvoking("CheckStatusInterval"))
		{
			CancelInvoke("CheckStatusInterval");
		}
		
		//delay because sometimes random order in enemies destruction call back
		TimerManager.StartTimer(0.1f, CheckTotalEnemiesAlive);
	}

	/// <summary>
	/// Pauses the waves
	/// </summary>
	public void PauseWaves(bool pauseValue)
	{
		// if we are facing a mega boss we cannot
		// stop the battle for anything
		if(_totalBosses > 0)
			return;

		if(pauseValue)
		{
			stopWaves		= true;
			StopAllTimers();
		}else{
			stopWaves		= false;
			StartWaves();
		}
	}
	

	/// <summary>
	/// Pauses the waves in-game, imagine popups in the middle, this is the only time 
	/// where waves do not care about what is happening outside.
	/// </summary>
	public void PauseWavesWithNoNotification(bool pauseValue)
	{
		if(pauseValue)
		{
			stopWavesForPause		= true;
			StopAllTimers();
		}else{
			stopWavesForPause		= false;
			LaunchWavesInterval();
		}
	}

	/// <summary>
	/// Removes and clears all timers
	/// </summary>
	void RemoveAndClearAllTimers()
	{
		for(int i=0; i<aTimerWaves.size; ++i)
		{
			aTimerWaves[i].StopTimer();
			aTimerWaves[i].E_EvntTimerCompleted		-= TimerEndCheckStatusInterval;
		}
		
		aTimerWaves.Clear();
	}

	/// <summary>
	/// Pauses the spawn timers
	/// </summary>
	private void PauseSpawnTimers(bool paused)
	{
		for(int i=0; i<aTimerWaves.size; ++i)
		{
			aTimerWaves[i].PauseTimer(paused);
		}
	}

	/// <summary>
	/// Stops all timers
	/// </summary>
	private void StopAllTimers()
	{
		for(int i=0; i<aTimerWaves.size; ++i)
		{
			aTimerWaves[i].StopTimer();
		}
	}

	/// <summary>
	/// Restarts the waves
	/// </summary>
	void RestartWaves()
	{
		// set all waves to ready for launch
		for(int i=0; i<wavesObj.waveDataList.size; ++i)
		{
			wavesObj.waveDataList[i].waveReadyForLaunch	= true;
		}
		
		// for the bosses
		for(int i=0; i<semiBossespathList.Count; ++i)
		{
			semiBossespathList[i].waveIsNotUsed	= true;
		}
	}

	/// <summary>
	/// restarts all waves, management of data blueprint and prefab destruction
	/// </summary>
	public void RestartAllWaves()
	{
		nextWaveTimer					= 0;
		selectedPathIndex 			= -1;
		
		stopWaves					= true;

		currentActiveWaveID 			= 1;
		waveBossLaunched 				= false;
		remainingEnemiesAlive			= 0;
		timerInitiated					= false;
		
		RestartWaves();
		
		StopAllTimers();
		
		for(int i=0; i<totalEnemiesInPool; ++i)
		{
			theEnemiesPool[i].RestartEnemy();
		}
	}

	/// <summary>
	/// Spawns the final level boss.
	/// </summary>
	public void SpawnFinalLevelBoss()
	{
		_totalBosses					= 0;
		// Wave 0 holds the final boss setup: one boss per entry of listOfEnemiesPerPrefab, each on
		// its own waypoint set.
		_allBosses						= wavesObj.waveDataList[0].listOfEnemiesPerPrefab.size;
		int spawnOrder					= 0;

		// max waypoints limit
		int wayPointMax					= wavesObj.waveDataList[0].PathWaypoints.size;
		
		// the waypoint set the next boss takes
		int wayPointSet			= 0;
		
		
		for(int i=0; i<wavesObj.waveDataList[0].listOfEnemiesPerPrefab.size; ++i)
		{
			wavesObj.waveDataList[0].enemyDead = wavesObj.waveDataList[0].listOfEnemiesPerPrefab[i] + wavesObj.waveDataList[0].enemyDead;
			
			int numberOfEnemiesPerPrefabNow		= wavesObj.waveDataList[0].listOfEnemiesPerPrefab[i];
			
			// for all the enemies in the list 
			for(int j=0; j<totalEnemiesInPool; ++j)
			{
				if(theEnemiesPool[j].GetEnemyID() == wavesObj.waveDataList[0].enemyIDs[i] && 
				   theEnemiesPool[j].GetEnemyAlive()==false && 
				   numberOfEnemiesPerPrefabNow > 0 &&
				   theEnemiesPool[j].GetEnemyReadyToSpawn()==false)
				{
					
					// Replaces the normal death callback with BossKilled, so bosses never
					// decrement a wave's enemyDead counter.
					theEnemiesPool[j].setDelegateEnemyDead(null);
					theEnemiesPool[j].setDelegateEnemyDead(BossKilled);
					theEnemiesPool[j].AssignPath(wavesObj.waveDataList[0].PathWaypoints[wayPointSet], 99999);
					
					// bosses past the last waypoint set share it
					if(wayPointSet < wayPointMax - 1)
					{
						wayPointSet++;
					}
					
					theEnemiesPool[j].SetEnemyReadyToSpawn(true);	
					// The pool index is stored as the wave ID here; it is not an index into the
					// wave list.
					theEnemiesPool[j].SetWaveID(j);
					
					numberOfEnemiesPerPrefabNow--;
					
					//count all the bosses in the battle
					_totalBosses++;
					
					// boss in the battle, we do not launch more timers
					waveBossLaunched			= true;
					
					
					// Bosses come out one after another: with delayBetweenEnemies 2, the first at
					// 0 s, then 2 s, 4 s.
					TimerManager.StartTimer(wavesObj.waveDataList[0].delayBetweenEnemies * spawnOrder, TimerEnded, j);
					spawnOrder++;
					
				}
			}
		}
	}
	
	// calls back every time a boss is destroyed.
	private void BossKilled(BaseEnemy theEnemy)
	{
		// When this reaches zero, waveBossLaunched is cleared and PauseWaves works again.
		_totalBosses--;
		
		//send score
		if(E_EvntSentEnemyDead != null)
		{
			E_EvntSentEnemyDead(theEnemy.scoreEnemy);
		}
		
		// good we destroyed all the bosses in the level!
		if(_totalBosses <= 0)
		{
			// destroyed all the bosses we start the next wave interval normally
			waveBossLaunched			= false;			
			
			// destroyed all the bosses we advise we killed all the bosses then
			if(E_EvntWaveLevelBossDestroyed != null)
				E_EvntWaveLevelBossDestroyed();
		}
	}
	
	// checks how many enemies are still in the scene as a failsafe for some enemies
	// that glith in spawning/destruction
	
	/// <summary>
	/// Checks the total enemies alive
	/// </summary>
	private void CheckTotalEnemiesAlive()
	{
		remainingEnemiesAlive 				= ReturnTotalEnemiesAlive();
		if(remainingEnemiesAlive <= 0)
		{
			// this if is for a safeguard
			StopAllTimers();

			// avoid race process
			remainingEnemiesAlive			= 99999;

			if(E_EvntWaveLevelComplete != null)
				E_EvntWaveLevelComplete();

		}else{
			TimerManager.StartTimer(0.5f, CheckTotalEnemiesAlive);
		}
	}
	

	/// <summary>
	/// Callbacks when all the enemies are destroyed
	/// by failsafe safeguard
	/// </summary>
	private void AllEnemiesDestroyedSafeCallback()
	{
		StopAllTimers();
		
		// avoid race process
		remainingEnemiesAlive			= 99999;
		
		if(E_EvntWaveLevelComplete != null)
			E_EvntWaveLevelComplete();
	}

	/// <summary>
	/// Returns the total enemies alive
	/// </summary>
	/// <returns>the total enemies alive</returns>
	private int ReturnTotalEnemiesAlive()
	{
		remainingEnemiesAlive = 0;
		for(int i=0; i<totalEnemiesInPool; ++i)
		{
			if(theEnemiesPool[i].GetEnemyAlive())
				remainingEnemiesAlive++;
		}
		return remainingEnemiesAlive;
	}
	
	// calls back every time an enemy is destroyed, here is when the logic to launch
	// the next wave/interval must be called. Decrease from the total of enemies by wave.
	/// <summary>
	/// Decreases the enemies alive
	/// </summary>
	private void DecreaseEnemiesAlive(BaseEnemy theEnemy)
	{	
		// we need to take out of the sorting list the enemy that is not alive anymore
		for(int i=0; i<theEnemiesAliveSorted.size; ++i)
		{
			// The enemy is only removed if it reports it is no longer alive, which makes a
			// repeated callback harmless.
			if(theEnemy.GetUniqueID() == theEnemiesAliveSorted[i].GetUniqueID())
			{
				if(theEnemy.GetEnemyAlive()==false)
				{
					theEnemiesAliveSorted.RemoveAt(i);
					break;
				}
			}
		}

		// send DF score
		if(theEnemy.GetWasKilled())
		{
			if(E_EvntSentEnemyDead != null)
			{
				E_EvntSentEnemyDead(theEnemy.scoreEnemy);
			}
		}
		
		// and we take one more enemy out of the list of enemies in the wave
		// we need to do that BEFORE checking anything when an enemy dies
		wavesObj.waveDataList[theEnemy.GetWaveID()].enemyDead--;

		
		// check if all the enemies from the wave logic have been destroyed
		if(wavesObj.waveDataList[theEnemy.GetWaveID()].enemyDead == 0)
		{
			// all enemies destroyed, if this wave has a bonus, spawn it in the middle of the wave
			if(wavesObj.waveDataList[theEnemy.GetWaveID()].waveWithBonus && theEnemy.GetWasKilled())
			{
				if(E_EvntSpawnItem != null)
					E_EvntSpawnItem(new Vector3(theEnemy.GetEnemyPosition().x, RootGameManager.instance.thePlayer.GetPlayerPosition().y, theEnemy.GetEnemyPosition().z), totalWavesWithBonus);
			}
			
			// if the wave was a boss semi boss allow next wave in this path.
			if(wavesObj.waveDataList[theEnemy.GetWaveID()].EnemyIsABoss == true)
			{															
				// set any other wave prepared to be used by the semibosses
				waveBossLaunched = false;
				
				// A semi boss wave launches no timer of its own, so the next interval is started
				// right away from here.
				if(IsInvoking("CheckStatusInterval"))
				{
					CancelInvoke("CheckStatusInterval");
				}
				
				CheckStatusInterval();
			}
		}	
	}
	
	/// <summary>
	/// Checks the free wave.
	/// </summary>
	/// <returns>the free wave.</returns>
	private int CheckForAFreeWave()
	{
		int randomPath					= 0;
		// Loops until it finds an unused semi boss path; if every path is in use it never returns.
		do
		{
			randomPath						= UnityEngine.Random.Range(0, semiBossespathList.Count);
			
			if(semiBossespathList[randomPath].waveIsNotUsed == true)
			{
				semiBossespathList[randomPath].waveIsNotUsed 	= false;
				return(randomPath);
			}
		}while(semiBossespathList[randomPath].waveIsNotUsed==false);
		
		// no used for the compiler
		return(randomPath);	
	}
	

	/// <summary>
	/// first calls the check interval for a semi boss because the cause are
	/// different in launching, so this way we make things better
	/// </summary>
	private void CheckStatusInterval()
	{
		if(stopWaves || stopWavesForPause)
			return;
		
		waveBossLaunched		= false;
		if(CheckIntervalFinishedWaves())
		{		
			// note : when we finish a CheckIntervalFinishedWaves the StopWaves is called only because if
			// this is found to be true is because all enemies were destroyed nobody will call the stopwaves
			// method so we call it here.
			StopWaves();
		}else{
			LaunchWavesInterval();
		}
	}
	
	/// <summary>
	/// Checks which wave from the interval is still not finished
	/// </summary>
	/// <returns><c>true</c>, if total waves finished, <c>false</c> otherwise.</returns>
	private bool CheckIntervalFinishedWaves()
	{
		// Starts at 1 to count entry 0 (the final boss wave) as done; all waves count as finished
		// when every entry from 1 on has launched.
		int launchedWaves		= 1;
		for(int i=1; i<wavesObj.waveDataList.size; ++i)
		{
			if(wavesObj.waveDataList[i].waveReadyForLaunch==false)
			{
				launchedWaves++;
			}
		}
		
		if(launchedWaves > (wavesObj.waveDataList.size-1) )
			
		{
			return true;
		}else{
			return false;
		}
	}
	
	// gets the next random path
	private int GetRandomPath()
	{
		int randomPath					= 0;


		// Path IDs are one based and a value of 0 means none; list indexes are the ID minus 1.
		if(pathList[selectedPathIndex].notAllowedPathID != 0)
		{
			// Retries random picks until one differs from the current path and is not the path it
			// bars; may loop long with few paths.
			do
			{
				for(int i=0; i<pathList.Count-1; ++i)
				{
					randomPath						= UnityEngine.Random.Range(0, pathList.Count);
					
					if(selectedPathIndex != pathList[randomPath].pathID-1 &&
					   randomPath != (pathList[selectedPathIndex].notAllowedPathID-1))
					{
						return(randomPath);
					}

				}
			}while(	selectedPathIndex != pathList[randomPath].pathID-1 &&
			       randomPath != (pathList[selectedPathIndex].notAllowedPathID-1));
		}else{
			do
			{
				for(int i=0; i<pathList.Count-1; ++i)
				{
					randomPath						= UnityEngine.Random.Range(0, pathList.Count);
					
					if(selectedPathIndex != pathList[randomPath].pathID-1)
					{
							return(randomPath);
					}
				}
			}while(selectedPathIndex != pathList[randomPath].pathID-1 && 
			       randomPath != selectedPathIndex);
		}
		
	
		
		// not used for compiler success
		return 0;
	}
	
	/// <summary>
	/// Returns the index in pathList of the next path.
	/// </summary>
	/// <returns>the next path index.</returns>
	private int ReturnNextPathIndex()
	{
		int theNextPath					= 0;
		// With one path or fewer the loop never runs and -1 is returned, which makes
		// LaunchWavesInterval retry every second.
		while(theNextPath < (pathList.Count - 1))
		{
			// if we havent for example -1, 2... we have been in the path founds
			// from now imagine 2
			if(selectedPathIndex != -1)
			{
				// this is the current path ID 2, next is 3
				if(pathList[selectedPathIndex].nextPathID != 0)
				{
					return(pathList[selectedPathIndex].nextPathID - 1);
				}else{
					int randomPath				= GetRandomPath();
					return(pathList[randomPath].pathID-1);
				}
			}else{
				if(pathList[theNextPath].nextPathID != 0)
				{
					return(pathList[theNextPath].nextPathID - 1);
				}else{
					// With no current path yet, 0 is used so GetRandomPath can index pathList.
					selectedPathIndex 		= 0;
					int randomPath			= GetRandomPath();
					return(pathList[randomPath].pathID-1);
				}
			}
		}
		
		return -1;
	}


	/// <summary>
	/// launches all the waves contained a Wave interval
	/// </summary>
	private void LaunchWavesInterval()
	{
		if(stopWaves || stopWavesForPause)
			return;
		
		// if there is a boss on combat we lock down the waves until the boss 
		// is destroyed.
		if(waveBossLaunched)
			return;
		
		// Every wave has launched (waves resumed after a pause): only the end check is left,
		// unless it already runs.
		if(currentActiveWaveID >= wavesObj.waveDataList.size)
		{
			if(remainingEnemiesAlive == 0)
				StopWaves();
			return;
		}
		
		if(wavesObj.waveDataList[currentActiveWaveID].waveReadyForLaunch)
		{
			// if the wave came from an event, check and return
			if(wavesObj.waveDataList[currentActiveWaveID].IsEventWave == true)
			{
				// An event wave spawns nothing; it is only marked used and counted, and the next
				// wave follows after 0.1 s.
				wavesObj.waveDataList[currentActiveWaveID].waveReadyForLaunch = false;
				
				// advise the event is starting, just for sound/visual FX and restting of shit
				if(E_EvntWaveIsAnEvent != null)
					E_EvntWaveIsAnEvent();

				waveBossLaunched = false;
				selectedPathIndex = -1;
				currentActiveWaveID++;
				
				//launch next wave wait 0.1 because the path is not done yet on some
				// events
				if(!CheckIntervalFinishedWaves())
				{
					TimerManager.StartTimer(0.1f, LaunchWavesInterval);
				}
				else
				{
					// the event was the last wave: only the end check is left
					StopWaves();
				}
				
				return;
			}

			int freePath = -1;
			// Rebuilt below as the sum of all per-prefab counts of this wave, e.g. 3 + 5 gives 8
			// deaths needed.
			wavesObj.waveDataList[currentActiveWaveID].enemyDead = 0;
			
			// get a random path
			if(wavesObj.waveDataList[currentActiveWaveID].EnemyIsABoss == true)
			{																					
				// set a free wave from the bosses
				freePath						= CheckForAFreeWave();
				
				// boss in the battle, we do not launch more timers
				waveBossLaunched				= true;
				
				// Pending interval timers are stopped; the semi boss's death triggers the next
				// interval through DecreaseEnemiesAlive.
				for(int i=0; i<aTimerWaves.size; ++i)
				{
					aTimerWaves[i].StopTimer();
				}
				
			}else{
				freePath						= ReturnNextPathIndex();
			}
			
			if(freePath != -1)
			{
				int spawnOrder				= 0;
				// Each prefab of a wave with its own waypoint sets takes the next set.
				int wayPointSet				= 0;
				// set all enemies in the current wave ready for spawn
				for(int i=0; i<wavesObj.waveDataList[currentActiveWaveID].listOfEnemiesPerPrefab.size; ++i)
				{
					wavesObj.waveDataList[currentActiveWaveID].enemyDead = wavesObj.waveDataList[currentActiveWaveID].listOfEnemiesPerPrefab[i] + wavesObj.waveDataList[currentActiveWaveID].enemyDead;
					
					int numberOfEnemiesPerPrefabNow		= wavesObj.waveDataList[currentActiveWaveID].listOfEnemiesPerPrefab[i];
					

					int wayPointMax						= 0;
					if(wavesObj.waveDataList[currentActiveWaveID].PathWaypoints != null)
					{
						// max waypoints limit
						wayPointMax					= wavesObj.waveDataList[currentActiveWaveID].PathWaypoints.size;
					}
					
					// for all the enemies in the list 
					for(int j=0; j<totalEnemiesInPool; ++j)
					{
						if(theEnemiesPool[j].GetEnemyID() == wavesObj.waveDataList[currentActiveWaveID].enemyIDs[i] && 
						   theEnemiesPool[j].GetEnemyAlive()==false && 
						   numberOfEnemiesPerPrefabNow > 0 &&
						   theEnemiesPool[j].GetEnemyReadyToSpawn()==false)
						{
							if(wavesObj.waveDataList[currentActiveWaveID].PathWaypoints!=null)
							{
								// special waves for semia mega bosses and future things
								theEnemiesPool[j].AssignPath(wavesObj.waveDataList[currentActiveWaveID].PathWaypoints[wayPointSet], currentActiveWaveID);
							}else if(wavesObj.waveDataList[currentActiveWaveID].EnemyIsABoss)
							{
								theEnemiesPool[j].AssignPath(semiBossespathList[freePath].PathWaypoints, currentActiveWaveID);
							}else{
								// normal waves
								theEnemiesPool[j].AssignPath(pathList[freePath].PathWaypoints, currentActiveWaveID);
							}
							
							theEnemiesPool[j].SetEnemyReadyToSpawn(true);	
							
							
							numberOfEnemiesPerPrefabNow--;
							
							// we set the timer, we use the data wave spawn delay in enemies for the timer
							// and whenever the timer inside each instance calls back, it spawns the enemy
							TimerManager.StartTimer(wavesObj.waveDataList[currentActiveWaveID].delayBetweenEnemies * spawnOrder, TimerEnded, j);
							spawnOrder++;
							
						}
					}
					
					// move on to the next waypoint set
					if(wayPointSet < wayPointMax - 1)
					{
						wayPointSet++;
					}
					
					
				}
				
				selectedPathIndex						= freePath;
				
				// The final wave launches its enemies but starts no timer and is not marked
				// launched; only enemy deaths end the level from then on.
				if(!CheckIntervalFinishedWaves())
				{
					// calculate the last spawn time, then we launch the next timer for the 
					// next wave.
					float lastSpawnTime 			= GetLastSpawnTime(currentActiveWaveID);
					float delayAfterLastSpawn	= 0f;
					
					// calculate new timer
					if(wavesObj.waveDataList[currentActiveWaveID].EnemyIsABoss == true)
					{
						switch(RootGameManager.instance.difficultyMode)
						{
							case _DifficultyMode.Easy:
								// Higher difficulty shortens the gap: with timeToSpawnNewWaveBoss
								// 30 this adds 27, 19.5 or 7.5 s.
								delayAfterLastSpawn	= timeToSpawnNewWaveBoss * 0.9f;
							break;
							case _DifficultyMode.Normal:
								delayAfterLastSpawn	= timeToSpawnNewWaveBoss * 0.65f;
							break;
							case _DifficultyMode.Hard:
								delayAfterLastSpawn	= timeToSpawnNewWaveBoss * 0.25f;
							break;
						}

						TimerManager.StartTimer(0.6f, PlaySoundSemibossWave);
					}else{
						
						switch(RootGameManager.instance.difficultyMode)
						{
							case _DifficultyMode.Easy:
								// With timeToSpawnNewWave 5 this adds 4.5, 2.5 or 0.5 s after the
								// wave's last spawn.
								delayAfterLastSpawn	= timeToSpawnNewWave * 0.9f;
							break;
							case _DifficultyMode.Normal:
								delayAfterLastSpawn	= timeToSpawnNewWave * 0.5f;
							break;
							case _DifficultyMode.Hard:
								delayAfterLastSpawn	= timeToSpawnNewWave * 0.1f;
							break;
						}

						if(wavesObj.waveDataList[currentActiveWaveID].waveWithBonus)
							TimerManager.StartTimer(0.3f, PlaySoundBonusWave);
					}
					
					// Uses the next timer in the ring; after ten pending intervals the oldest is
					// reused.
					aTimerWaves[nextWaveTimer].StartTimerParameters(lastSpawnTime + delayAfterLastSpawn, true, new object[0]);
					
					if(nextWaveTimer < (aTimerWaves.size-1))
					{
						nextWaveTimer++;
					}else{
						nextWaveTimer 			= 0;
					}
					
					wavesObj.waveDataList[currentActiveWaveID].waveReadyForLaunch	= false;
					currentActiveWaveID++;
				}
				
			}else{
				// abort the wave lauching
				waveBossLaunched					= false;
				selectedPathIndex 					= -1;
				TimerManager.StartTimer(1f, LaunchWavesInterval);
			}
		}
	}
	
	/// <summary>
	/// Plays the sound bonus wave.
	/// </summary>
	private void PlaySoundBonusWave()
	{
		SoundManager.instance.PlaySound(SoundsGame.instance.soundWaveCreated);
	}

	/// <summary>
	/// Plays the sound semiboss wave.
	/// </summary>
	private void PlaySoundSemibossWave()
	{
		SoundManager.instance.PlaySound(SoundsGame.instance.soundEnemyCreated);
	}

	
	//---------------------------------------------------
	// TIMERS END CALLBACK
	//---------------------------------------------------
	
	// timer to start the checkstatusinterval loop
	
	/// <summary>
	/// Timers end check status interval.
	/// </summary>
	private void TimerEndCheckStatusInterval()
	{
		CheckStatusInterval();
	}
	

	// timer calls back by each instanced timer by each wave enemy.
	private void TimerEnded(TimerCallBackData data)
	{
		// A payload of -1 means no spawn.
		if((int)data.dataCallback[0] != -1)
		{
			SpawnEnemy((int)data.dataCallback[0]);
		}
	}
	
	// spawns the enemy from the main pool
	private void SpawnEnemy(int index)
	{
		theEnemiesPool[index].ActivateEnemy();
		
		theEnemiesAliveSorted.Add(theEnemiesPool[index]);
	}
	
	// gets the next launch time for the next wave prefab
	
	/// <summary>
	/// Gets the last spawn time.
	/// </summary>
	/// <returns>the last spawn time.</returns>
	/// <param name="wave">Wave.</param>
	private float GetLastSpawnTime(int wave)
	{
		float fTime					= 0;
		if(wavesObj.waveDataList[wave].listOfEnemiesPerPrefab.size>1)
		{
			// Sums every prefab but the last, so the time falls on the first spawn of the last
			// prefab: counts 3, 5 with delay 0.5 give 1.5 s.
			for(int i=0; i<wavesObj.waveDataList[wave].listOfEnemiesPerPrefab.size-1; ++i)
			{
				float prefabSpawnTime	= wavesObj.waveDataList[wave].listOfEnemiesPerPrefab[i] * wavesObj.waveDataList[wave].delayBetweenEnemies;
				fTime				= fTime + prefabSpawnTime;
			}
		}else{
			// this other line is for just one prefab in the list
			float prefabSpawnTime	= wavesObj.waveDataList[wave].listOfEnemiesPerPrefab[0] * wavesObj.waveDataList[wave].delayBetweenEnemies;
			fTime				= fTime + prefabSpawnTime;
		}
		
		return(fTime);
	}
	
	
	/// <summary>
	/// Waves update.
	/// </summary>
	void Update () 
	{ 	
		// Enemies and wave timers only advance here, so everything is frozen while the game is
		// paused.
		if(!RootGameManager.instance.gameinPause)
		{
			for(int i=0; i<totalEnemiesInPool; ++i)
			{
				BaseEnemy enemy 		= theEnemiesPool[i];
				
				if(enemy.GetEnemyAlive())
				{
					enemy.UpdateEnemy();
				}
			}
			
			for(int i=0; i<aTimerWaves.size; ++i)
			{
				aTimerWaves[i].UpdateTimer();
			}	
		}
	}
}
