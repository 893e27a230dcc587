/*
 * Scrolls a side-scrolling level built from pooled tile prefabs. Once loading succeeds, every
 * start and middle tile of the current level is instantiated off-screen, and only the first is
 * placed at the origin. Each frame Update moves active tiles left, parks any that pass the left
 * threshold at outsideScreenVec, and places the next tile behind the active one once it crosses a
 * threshold. The next tile comes from a fixed nextSection link, a random pick filtered by
 * notAllowedSection, or a requested tile. A request arms checks that stop scrolling through
 * SlowAndStopLevel, can rotate the tile, and waits for ResumeScrollMovement. Pause comes from
 * RootGameManager's event, and a static reference serves GetActualTile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// One pooled tile. sectionNumber, nextSection and notAllowedSection hold 1-based numbers that
/// LevelManager turns into theLevel indices by subtracting 1. A nextSection of 0 means the tile has
/// no fixed follower.
/// </summary>
public class Level
{
	public int theId;
	public GameObject theGo;
	public int sectionNumber;
	public int nextSection;
	public List<int> notAllowedSection = new List<int>();
	public bool isActive;
	public float meshSizeX;
}

public class LevelManager : MonoBehaviour 
{
	/// <summary>
	/// These values serve both as the level state and as tile ids, and ChangeSection stores them as
	/// the state.
	/// </summary>
	private const int LEVELNONE = 0;
	private const int LEVELSTART = 1;
	private const int LEVELMIDDLE = 2;
	
	private int currentStateOfLevel = LEVELNONE;

	/// <summary>
	/// Start tiles sit at indices 0 to section1Length-1 and middle tiles follow, so index
	/// arithmetic depends on this order.
	/// </summary>
	private BetterList<Level> theLevel = new BetterList<Level>();
	private LoadLevelBase levelsGame;
	
	private bool gameInPause;
	
	private bool levelIsActive;
	
	private int section1Length;
	private int section2Length;
	private bool firstSection;
	/// <summary>
	/// Index in theLevel of the tile most recently placed. -1 appears only briefly when
	/// ReturnSectionNumber finds no state.
	/// </summary>
	private int sectionActive;
	
	private Vector3 finalTilePositionVec;
	private Vector3 outsideScreenVec;
	private bool stopScrollOnTile;
	private bool stopScroll;
	
	/// <summary>
	/// Seconds taken by a slowdown to a nonzero speed; a stop to zero takes about one second.
	/// </summary>
	private float stoppingTime = 15.0f;
	private float initialScrollSpeed = 1.0f;
	public float levelScrollSpeed = 1.0f;
	
	private bool spawnSpecificTile;
	/// <summary>
	/// theLevel index of a requested tile, or -1 when there is none.
	/// </summary>
	private int tileNumberToBeSpawnned = -1;
	
	//in xpos of outside screen before removing the tile
	float percentageForRemoveTilePiece = 0.765f;
	
	//ROTATION
	bool spawnSpecificTileAndRotate;
	/// <summary>
	/// Degrees still to turn, and the turn rate in degrees per second.
	/// </summary>
	float rotationleft = 360.0f;
	float rotationspeed = 9.0f;
	
	/// <summary>
	/// Set when the active tile's fixed follower took precedence over the requested tile. It holds
	/// back the stop checks.
	/// </summary>
	bool nextTileToRotateWasNotAvailable = false;
	
	/// <summary>
	/// Saved copy of the requested tile index, so RestartLevel can restore it.
	/// </summary>
	int oldTileNumberToBeSpawnned = -1;
	
	
	public Action<int> E_EvntLevelTileSpawned;
	public Action<int> E_EvntLevelTileRemoved;
	
	public Action E_EvntLevelLoaded;
	public Action E_EvntLevelSlowDownStopped;
	public Action E_EvntLevelFullyStopped;
	
	public bool stopOnBoss{ get; private set; }
	public bool bossIsGroundBased { get; private set; }
	
	public float GetInitialSpeed() { return initialScrollSpeed; }


	public BetterList<Level> ReturnLevelTilesList()
	{
		return theLevel;
	}
	
	public void SetLevelActive()
	{
		levelIsActive = true;
	}

	public bool GetSpawnSpecificLevelTile()
	{
		return spawnSpecificTile;
	}
	
	/// <summary>
	/// Points at the last LevelManager to run Awake, for use by static GetActualTile.
	/// </summary>
	private static LevelManager levelManager;
	
	void Awake()
	{
		levelManager = this;
		// The inspector speed becomes the speed that restarts and resumes return to.
		initialScrollSpeed = levelScrollSpeed;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Parking spot for tiles not in play.
		outsideScreenVec.x = 4000.0f;
		outsideScreenVec.y = -3000.0f;
		outsideScreenVec.z = -3000.0f;
		
		currentStateOfLevel = LEVELSTART;
		
		levelsGame = new LoadLevelBase();
	}
	
	void OnEnable()
	{
		if( RootGameManager.instance != null )
			RootGameManager.instance.E_EventGamePaused += SetGameInPause;
	}
	
	void OnDisable()
	{
		if( RootGameManager.instance != null )
			RootGameManager.instance.E_EventGamePaused -= SetGameInPause;
	}
	
	void OnDestroy()
	{
		levelsGame.levelData.Clear();
		
		levelsGame = null;
		
		ClearAllLevel();
		
		theLevel.Clear();
		
		theLevel = null;
	}
	
	private void SetGameInPause( bool isPaused )
	{
		gameInPause = isPaused;
	}


	
	//----------------------------LEVEL FUNCTIONS-----------------------------------------------------------//
	
	public void LoadInitLevel()
	{
		// LoadLevel runs only when loading the level list succeeds.
		levelsGame.InitStats( "LevelsList", (success) =>
		                      {
			if( success )
			{
				LoadLevel();
			}			
		});
	}
	
	private void LoadLevel( )
	{
		stopScroll = false;
		stopScrollOnTile = false;
		levelIsActive = false;
		spawnSpecificTile = false;
		
		section1Length = 0;
		section2Length = 0;
		firstSection = false;
		sectionActive = 0;
		
		tileNumberToBeSpawnned = -1;
		
		oldTileNumberToBeSpawnned = -1;
		
		levelScrollSpeed = initialScrollSpeed;

		currentStateOfLevel = LEVELSTART;
		
		// Tiles are appended to theLevel; this method does not clear it.
		LoadAllPrefabsForCurrentLevel( RootGameManager.instance.currentLevelNumber );
	}
	
	//load all prefabs in order to have full collection of levels and valid levels always! randomly
	private void LoadAllPrefabsForCurrentLevel( int levelnum )
	{
		// Level data is indexed by the root manager's current level number.
		LevelData theData = levelsGame.levelData[levelnum];
		
		for( int i = 0; i < theData.tileStartLevel.size ; i++ )
		{
			Level tempLevel = new Level();
			tempLevel.theGo = GameObject.Instantiate( Resources.Load( "Prefabs/LevelTiles/" + theData.tileStartLevel[i].prefabTileSectionName ), outsideScreenVec, Quaternion.identity ) as GameObject;
			tempLevel.theId = LEVELSTART;
			tempLevel.meshSizeX = theData.tileSize;
			tempLevel.sectionNumber = theData.tileStartLevel[i].sectionNumber;
			tempLevel.nextSection = theData.tileStartLevel[i].nextSection;
			tempLevel.notAllowedSection = theData.tileStartLevel[i].notAllowedSection;
			theLevel.Add( tempLevel );
		}
		
		for( int i = 0; i < theData.tileNormalLevel.size ; i++ )
		{
			Level tempLevel = new Level();
			tempLevel.theGo = GameObject.Instantiate( Resources.Load( "Prefabs/LevelTiles/" + theData.tileNormalLevel[i].prefabTileSectionName ), outsideScreenVec, Quaternion.identity ) as GameObject;
			tempLevel.theId = LEVELMIDDLE;
			tempLevel.meshSizeX = theData.tileSize;
			tempLevel.sectionNumber = theData.tileNormalLevel[i].sectionNumber;
			tempLevel.nextSection = theData.tileNormalLevel[i].nextSection;
			tempLevel.notAllowedSection = theData.tileNormalLevel[i].notAllowedSection;
			theLevel.Add( tempLevel );
		}
		
		section1Length = theData.tileStartLevel.size;
		section2Length = theData.tileNormalLevel.size;
		
		stopOnBoss = theData.stopLevelOnBoss;
		
		bossIsGroundBased = theData.bossIsGroundedBased;
		
		// The data holds a 1-based tile number, so 0 there becomes -1, meaning no requested tile.
		tileNumberToBeSpawnned = theData.tileNumberToBeSpawnned-1;
		
		oldTileNumberToBeSpawnned = tileNumberToBeSpawnned;
		
		// Requires at least one tile, since only index 0 starts on screen.
		theLevel[0].theGo.transform.position = Vector3.zero;
		theLevel[0].isActive = true;
		
		if( theLevel[0].theGo.GetComponent<AnimationCars>() != null )
		{
			theLevel[0].theGo.GetComponent<AnimationCars>().ActivateAnimations( LEVELSTART );
		}
		else
		if( theLevel[0].theGo.GetComponent<AnimationCarsAndAliens>() != null )
		{
			theLevel[0].theGo.GetComponent<AnimationCarsAndAliens>().ActivateAnimations( LEVELSTART );
		}

		if( E_EvntLevelLoaded != null ) E_EvntLevelLoaded();
	}
	
	public void RestartLevel()
	{
		stopScroll = false;
		stopScrollOnTile = false;
		spawnSpecificTileAndRotate = false;
		spawnSpecificTile = false;
		
		levelIsActive = false;
		sectionActive = 0;
		firstSection = false;
		
		// Restores the level's requested tile that ResumeScrollMovement cleared.
		tileNumberToBeSpawnned = oldTileNumberToBeSpawnned;
		
		levelScrollSpeed = initialScrollSpeed;
		
		currentStateOfLevel = LEVELSTART;
		
		rotationleft = 360.0f;
		
		
		// Pooled tiles are parked again instead of being re-created.
		for( int i = 0; i < theLevel.size; i++ )
		{
			theLevel[i].isActive = false;
			theLevel[i].theGo.transform.position = outsideScreenVec;
		}
		
		theLevel[0].theGo.transform.position = Vector3.zero;
		theLevel[0].isActive = true;
		
		
		//RESTART ANIMATION!!!!!
		if( theLevel[0].theGo.GetComponent<AnimationCars>() != null )
		{
			theLevel[0].theGo.GetComponent<AnimationCars>().ActivateAnimations( LEVELSTART );
		}
		else
		if( theLevel[0].theGo.GetComponent<AnimationCarsAndAliens>() != null )
		{
			theLevel[0].theGo.GetComponent<AnimationCarsAndAliens>().ActivateAnimations( LEVELSTART );
		}
	}
	
	public static GameObject GetActualTile( )
	{
		return levelManager.theLevel[levelManager.sectionActive].theGo;
	}
	
	private IEnumerator SlowAndStopLevel( float targetSpeed )
	{
		float t = 0.0f;
		
		float rate = 0.0f;
		
		// A stop to zero runs in about one second; other targets take stoppingTime seconds.
		if( targetSpeed == 0.0f )
			rate = 1.0f;
		else
			rate = 1.0f/stoppingTime;
		
		while( t < 1.0f )
		{
			t += Time.deltaTime * rate;
			
			// Each frame lerps from the current speed toward the target. When t reaches 1,
			// SmoothStep gives 1, so the last frame sets the target exactly.
			levelScrollSpeed = Mathf.Lerp( levelScrollSpeed, targetSpeed, Mathf.SmoothStep( 0.0f, 1.0f, t ) );
			
			yield return 0;
		}
		
		if( targetSpeed == 0.0f )
		{
			// Turning levelIsActive off halts Update's scrolling, which lets RotateTile act.
			levelIsActive = false;
			if( E_EvntLevelFullyStopped != null ) E_EvntLevelFullyStopped();
		}
		else
		{
			if( E_EvntLevelSlowDownStopped != null ) E_EvntLevelSlowDownStopped();
		}
	}
	
	//Smooth change of speed and scroll when the new tile arrives!
	public void SetLevelNewSpeed( float targetSpeed )
	{
		// Each call starts its own coroutine, so overlapping calls all write levelScrollSpeed.
		StartCoroutine( SlowAndStopLevel( targetSpeed ) );
	}
	
	
	public void StopLevelOnCenterTile()
	{
		stopScrollOnTile = true;
	}
	
	public void ClearAllLevel()
	{
		for( int i = theLevel.size-1; i > -1; i-- )
		{
			Destroy( theLevel[i].theGo );
		}
		
		theLevel.Clear();
		
		finalTilePositionVec.x = 0.0f;
		finalTilePositionVec.y = 0.0f;
		finalTilePositionVec.z = 0.0f;
	}
	
	public void ChangeSection( int sectionNumber )
	{
		// The argument is a state value such as LEVELMIDDLE, not a tile number. Toggling
		// firstSection makes the next middle pick begin at the first middle tile.
		currentStateOfLevel = sectionNumber;
		firstSection = !firstSection;
	}
	
	public void SpawnSpecificLevelTile()
	{
			if( tileNumberToBeSpawnned != -1 )
				spawnSpecificTile = true;
	}
	
	public void SpawnSpecificTileAndRotateCamera()
	{
			if( tileNumberToBeSpawnned != -1 )
				spawnSpecificTileAndRotate = true;
	}
	
	private int ReturnSectionNumber()
	{
		switch( currentStateOfLevel )
		{
		case LEVELSTART: // 1L_Sec1
			
			//check if there is nextsection already!!!!
			if( theLevel[sectionActive].nextSection == 0 )
			{
				// A pick equal to the active tile is redrawn once, but the second draw can still
				// repeat it.
				int randomIndex = UnityEngine.Random.Range( 0, section1Length );
				if( sectionActive == theLevel[randomIndex].sectionNumber-1 )
					randomIndex = UnityEngine.Random.Range( 0, section1Length );

				// Index equals sectionNumber-1, which relies on start tiles being numbered in list
				// order.
				return theLevel[randomIndex].sectionNumber-1;
			}
			else
			{
				return theLevel[sectionActive].nextSection-1;
			}
			
			
		case LEVELMIDDLE: // 1L_Sec2
			//start of section2
			if( firstSection == true )
			{
				firstSection = false;
				
				// Index section1Length is the first middle tile.
				return theLevel[section1Length].sectionNumber-1;
			}
			else
			{
				//check if there is nextsection already!!!!
				
				if( theLevel[sectionActive].nextSection != 0 ) // have to verify with the next, prior and the active sections each time!!!
				{
					return theLevel[sectionActive].nextSection-1;
				}
				else
				{
					// Adds the middle-tile offset to the random middle position.
					return theLevel[ section1Length + GetRandomSectionNumber() ].sectionNumber-1;
				}
			}
			
		default:
			break;
		}
		
		// Any other state returns -1, which Update handles with its fallback placement.
		return -1;
	}
	
	//its LEVELMIDDLE!!!
	private int GetRandomSectionNumber()
	{
		int numberObtained = 0;
		
		// Draws only while some middle tile may follow the active one; else the first one is used.
		bool anyValid = false;
		// Checks first whether any candidate can pass, so the loop below cannot spin forever when
		// none can.
		for( int i = 0; i < section2Length; i++ )
		{
			anyValid = anyValid || ReturnValidSection( sectionActive, i );
		}
		
		do
		{
			numberObtained = UnityEngine.Random.Range( 0, section2Length );
			
			if( ReturnValidSection( sectionActive, numberObtained ) )
			{
				return numberObtained;
			}
		}
		while( anyValid && !ReturnValidSection( sectionActive, numberObtained ) );
		
		// Reached only when no candidate passes; the first middle tile is then used.
		return 0;
	}
	
	/// <summary>
	/// A candidate passes when, for every notAllowedSection entry of the active tile, it is neither
	/// the active tile nor that entry. Example: active section 3 with notAllowed [5,6] and
	/// candidate section 5 gives 1 check of 2 passed, so false. With an empty list it passes at
	/// once, even when it is the active tile.
	/// </summary>
	private bool ReturnValidSection( int section, int candidateIndex )
	{
		int checksPassed = 0;
		
		int totalNotAllowedSections = theLevel[ section ].notAllowedSection.Count;
		
		for( int i = 0; i < totalNotAllowedSections; i++ )
		{
			if( theLevel[ section ].sectionNumber-1 != theLevel[ candidateIndex + section1Length ].sectionNumber-1 && 
			   theLevel[ candidateIndex + section1Length ].sectionNumber-1 != theLevel[ section ].notAllowedSection[i]-1 )
			{
				checksPassed++;
			}
		}
		
		if( checksPassed == totalNotAllowedSections )
			return true;
		
		return false;
	}
	
	
	//ROTATION CODE
	void RotateTile()
	{
		// Turns only while a rotate request exists, scrolling has fully stopped and the active
		// tile is in play.
		if( spawnSpecificTileAndRotate == true && levelIsActive == false && theLevel[sectionActive].isActive == true  )
		{
			// At 9 degrees per second and deltaTime 0.02, each frame turns 0.18 degrees, so a full
			// turn takes about 40 seconds.
			float moveValue = rotationspeed * Time.deltaTime;
			
			if( rotationleft > 0.0f )
			{
				rotationleft -= moveValue;
			}
			else
			{
				// If the last step overshot, rotationleft is slightly negative, for example -0.08,
				// and this frame turns back by that amount so the total is exactly 360.
				moveValue = rotationleft;
				rotationleft = 0.0f;
				
				ResumeScrollMovement();
			}
			
			// Turns around a vertical axis through the world point x = 9.7.
			theLevel[sectionActive].theGo.transform.RotateAround( new Vector3( 9.7f, 0.0f, 0.0f ), Vector3.up, moveValue );
		}
	}
	
	public void ResumeScrollMovement()
	{
		// Clears every request and stop flag, then ramps speed back to the initial value over
		// stoppingTime.
		spawnSpecificTile = false;
		stopScrollOnTile = false;
		spawnSpecificTileAndRotate = false;
		
		stopScroll = false;
		
		levelIsActive = true;
		
		SetLevelNewSpeed( initialScrollSpeed );
		
		tileNumberToBeSpawnned = -1;
		
		rotationleft = 360.0f;
	}
	
	// Update is called once per frame
	void Update()
	{
		//not in pause!!!
		if( !gameInPause )
		{
			// Runs even while scrolling is inactive, because rotation happens after a full stop.
			RotateTile();
		}
		
		if( levelIsActive == true && !gameInPause )
		{
			{
				
				// The checks below that do not test the index run once for each tile on every
				// frame.
				for( int i = 0; i < theLevel.size; i++ )
				{
					if( theLevel[i].isActive == true )
					{
						theLevel[i].theGo.transform.Translate( -levelScrollSpeed * Time.deltaTime, 0.0f, 0.0f );
					}
					
					if( tileNumberToBeSpawnned != -1 )
					{
						// Level 11 stops when the requested tile's x lies between 0.26 and 0.29 of
						// its width.
						if( RootGameManager.instance.currentLevelNumber == 11 )
						{
							if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x <= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.29f && sectionActive == i )
							{
								if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x >= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.26f &&
								   spawnSpecificTile == true && nextTileToRotateWasNotAvailable == false && stopScrollOnTile == true  )
								{
									stopScroll = true;
									stopScrollOnTile = false;
									
									StartCoroutine( SlowAndStopLevel( 0.0f ) );
								}
							}
						}
						else
						{
							// For a rotate request, scrolling stops once the requested tile
							// reaches 0.23 of its width or less.
							if( nextTileToRotateWasNotAvailable == false && spawnSpecificTileAndRotate == true )
							{
								if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x <= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.23f && stopScrollOnTile == true )
								{
									stopScroll = true;
									stopScrollOnTile = false;
									
									StartCoroutine( SlowAndStopLevel( 0.0f ) );
								}
							}
							
						
							// sectionActive == i limits this check to the pass over the active
							// tile.
							if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x <= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.22f && sectionActive == i )
							{
								if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x >= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.19f &&
								   spawnSpecificTile == true && nextTileToRotateWasNotAvailable == false && stopScrollOnTile == true  )
								{
									stopScroll = true;
									stopScrollOnTile = false;
									
									StartCoroutine( SlowAndStopLevel( 0.0f ) );
								}
							}
							
							if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x <= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.23f && sectionActive == i )
							{
								if( theLevel[tileNumberToBeSpawnned].theGo.transform.position.x >= theLevel[tileNumberToBeSpawnned].meshSizeX * 0.2f &&
								   spawnSpecificTileAndRotate == true && nextTileToRotateWasNotAvailable == false && stopScrollOnTile == true  )
								{
									stopScroll = true;
									stopScrollOnTile = false;
									
									StartCoroutine( SlowAndStopLevel( 0.0f ) );
								}
							}
						}
					}
					
					// In levels 1 and 2 tiles are parked later, at 0.86 of their width.
					if( RootGameManager.instance.currentLevelNumber == 1 || RootGameManager.instance.currentLevelNumber == 2 )
					{
						percentageForRemoveTilePiece = 0.86f;
					}
					else
					{
						percentageForRemoveTilePiece = 0.77f;
					}
					
					// With a width of 20 and 0.77, a tile is parked once x <= -15.4.
					if( theLevel[i].theGo.transform.position.x <= -( theLevel[i].meshSizeX * percentageForRemoveTilePiece ) )
					{
						theLevel[i].isActive = false;
						theLevel[i].theGo.transform.position = outsideScreenVec;
						
						if( E_EvntLevelTileRemoved != null ) E_EvntLevelTileRemoved( theLevel[i].sectionNumber );
					}
					
					// Spawns once the active tile reaches 12% of its width, for example x <= 2.4
					// for a width of 20. Once the requested tile is active, nothing more spawns
					// until ResumeScrollMovement resets the request to -1.
					if( theLevel[sectionActive].theGo.transform.position.x <= theLevel[sectionActive].meshSizeX * 0.12f && sectionActive == i && stopScroll == false  && tileNumberToBeSpawnned != sectionActive )
					{
						int previousSectionActive = sectionActive; //val used for the x position of the tile
						
						
						
						if( spawnSpecificTile == true || spawnSpecificTileAndRotate == true )
						{
							// A fixed follower takes precedence, so the requested tile waits and
							// the flag holds back the stop checks.
							if( theLevel[previousSectionActive].nextSection != 0 ) // have to verify with the next, prior and the active sections each time!!!
							{
								nextTileToRotateWasNotAvailable = true;
								
								sectionActive = theLevel[previousSectionActive].nextSection-1;
							}
							else
							{
								sectionActive = tileNumberToBeSpawnned;
								nextTileToRotateWasNotAvailable = false;
							}
						}
						else
						{
							sectionActive = ReturnSectionNumber();
						}
						
						if( sectionActive != -1 )
						{
							// The new tile is placed edge to edge: previous x 2.4 plus width 20
							// puts it at 22.4.
							finalTilePositionVec.x = theLevel[previousSectionActive].theGo.transform.position.x + theLevel[previousSectionActive].meshSizeX;
							finalTilePositionVec.y = 0.0f;
							finalTilePositionVec.z = 0.0f;
							
							theLevel[sectionActive].theGo.transform.position = finalTilePositionVec;
							theLevel[sectionActive].isActive = true;
							
							if( E_EvntLevelTileSpawned != null ) E_EvntLevelTileSpawned( theLevel[ sectionActive ].sectionNumber );
							
							// Arms the stop checks for the requested tile in the next frames.
							if( spawnSpecificTile == true )
							{
								stopScrollOnTile = true;
							}
							
							
							if( spawnSpecificTileAndRotate == true )
							{
								stopScrollOnTile = true;
							}
						}
						else //if return -1!!!!!
						{
							//select default section for rest, LEVELMIDDLE!
							switch( currentStateOfLevel )
							{
							case LEVELSTART:
								// With start state the fallback restarts at the first start tile.
								sectionActive= 0;
								
								finalTilePositionVec.x = theLevel[previousSectionActive].theGo.transform.position.x + theLevel[previousSectionActive].meshSizeX;
								finalTilePositionVec.y = 0.0f;
								finalTilePositionVec.z = 0.0f;
								
								theLevel[0].theGo.transform.position = finalTilePositionVec;
								theLevel[0].isActive = true;
								
								if( E_EvntLevelTileSpawned != null ) E_EvntLevelTileSpawned( theLevel[ sectionActive ].sectionNumber );
								break;
							case LEVELMIDDLE:
								// This fallback uses section1Length+1, which is the second middle
								// tile.
								sectionActive= section1Length+1;
								
								finalTilePositionVec.x = theLevel[previousSectionActive].theGo.transform.position.x + theLevel[previousSectionActive].meshSizeX;
								finalTilePositionVec.y = 0.0f;
								finalTilePositionVec.z = 0.0f;
								
								theLevel[section1Length+1].theGo.transform.position = finalTilePositionVec;
								theLevel[section1Length+1].isActive = true;
								
								if( E_EvntLevelTileSpawned != null ) E_EvntLevelTileSpawned( theLevel[ sectionActive ].sectionNumber );
								break;
								
							default:
								break;
							}
						}
					}
				}
			}
		}
	}
}
