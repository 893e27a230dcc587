/*
 * Persistent singleton carrying game-wide state across scenes: options, the purchase flag, the
 * current level index, the pause and dialog flags, and the IAPManager. Awake keeps the first
 * instance, starts in-app purchasing once and reads saved preferences from a SaveData file and
 * from PlayerPrefs. SavePreferencesValues writes them back. Setting gameinPause or gameinDialogs
 * raises the matching Action, so UI scripts can mirror the flag.
 */
using UnityEngine;
using System;

public enum Constellation { Ship1, Ship2, Ship3 };
public enum Weapons { LaserShooter, RadialShooter};


public class RootGameManager : MonoBehaviour {

public static RootGameManager instance;

public bool familyFriendlyMode;
public Constellation constellationToUse;
public Weapons weaponToUse;
public bool musicMuted;
public bool fxMuted;
public bool musicEnabled = true;
public bool soundEnabled = true;
public bool gamePurchased;
public bool shouldShowAds = true;

// Languages
public LanguageType globalLanguage = LanguageType._ENGLISH;

// Level control
public int currentLevelNumber = 0;
/// <summary>
/// Level indices run from 0, so the last level is index 11; CheckIfWeLoadMoreLevels compares
/// against this count.
/// </summary>
private const int TOTAL_LEVELS = 12;
public bool NoMoreWaves;

// Saved preferences and progress
private const string PREFERENCES_FILE = "Preferences.dat";
public DataPreferencesStorage dataSaved;
public bool noDataFound;
public IAPManager iapManager;

// Options (initial values match a fresh DataPreferencesStorage)
public float qualityValue = 1f;
public ControlType _controls = ControlType.Touches;
public float defaultSensitivityValue = 50f;
public float sensitivityTouches = 80f;
public bool gamecenterPlayServicesEnabled = true;
public _DifficultyMode difficultyMode = _DifficultyMode.Normal;

// Gameplay tuning: damage factor of each bullet when the player fires 2, or 3 and more, at once
public float damageValueFor2Bullets = 0.7f;
public float damageValueFor3OrMoreBullets = 0.6f;
public float defaultSpeedForStaticObjects = 1f;

public PlayerManager thePlayer;
public BulletRootManager bulletManagerGlobal;

public Action<bool> E_EventGamePaused;
public Action<bool> E_EventGameInDialogs;
public Action E_EvntRestartGame;

private bool _gameinPause;
public bool gameinPause
{
    get { return _gameinPause; }
    // The event fires on every assignment, even when the value is unchanged, so subscribers must
    // tolerate repeats.
    set { _gameinPause = value; if (E_EventGamePaused != null) E_EventGamePaused(value); }
}

private bool _gameinDialogs;
public bool gameinDialogs
{
    get { return _gameinDialogs; }
    set { _gameinDialogs = value; if (E_EventGameInDialogs != null) E_EventGameInDialogs(value); }
}

void Awake()
{
    if (instance == null)
    {
        instance = this;
        gamePurchased = false;
        iapManager = new IAPManager();
        iapManager.InitIAP();
    }
    else if (instance != this)
    {
        // Destroy takes effect at the end of the frame, so a duplicate still runs the two lines
        // below before it goes.
        Destroy (this.gameObject);
    }
    
    DontDestroyOnLoad(this.gameObject);
    ReadPreferencesValues();
}

private void ReadPreferencesValues()
{
    // A null load result is treated as no saved data. The defaults stay, and dataSaved gets a
    // fresh object so SavePreferencesValues always has one to write.
    dataSaved = (DataPreferencesStorage)SaveData.Load(PREFERENCES_FILE, typeof(DataPreferencesStorage));
    noDataFound = (dataSaved == null);
    if (noDataFound)
    {
        dataSaved = new DataPreferencesStorage();
    }
    else
    {
        globalLanguage = dataSaved.globalLanguage;
        musicEnabled = dataSaved.musicEnabled;
        soundEnabled = dataSaved.soundEnabled;
        qualityValue = dataSaved.sliderQuality;
        _controls = dataSaved.typeOfControls;
        sensitivityTouches = dataSaved.sensitivityTouchValue;
        gamecenterPlayServicesEnabled = dataSaved.enableGamecenterPlayServices;
        difficultyMode = dataSaved.difficultyMode;
        // Maps quality 0..1 to a texture mip cut. Quality 1 gives limit 0 (full size), 0.5 gives 1
        // (half) and 0 gives 2 (quarter). The int cast truncates, so 0.75 gives 0.
        QualitySettings.masterTextureLimit = (int)(2f - qualityValue * 2f);
    }

    // Game purchased
    
        if(PlayerPrefs.HasKey("GamePurchased"))
        {
			// PlayerPrefs, not the preferences file, decides the purchase flag; any stored value
			// other than 1 counts as not purchased.
			int flagForStatus = PlayerPrefs.GetInt("GamePurchased");

			if(flagForStatus == 1)
			{
				gamePurchased = true;
			}
			else 
			{
				gamePurchased = false;
			}
        }
        else
        {
            gamePurchased = false;
        }

    // language
    if (PlayerPrefs.HasKey("Language"))
    {
        // A Language key in PlayerPrefs overrides the language read from the preferences file.
        globalLanguage = (LanguageType)PlayerPrefs.GetInt("Language");
    }
}

public void SavePreferencesValues()
{
    dataSaved.globalLanguage = globalLanguage;
    dataSaved.musicEnabled = musicEnabled;
    dataSaved.soundEnabled = soundEnabled;
    dataSaved.sliderQuality = qualityValue;
    dataSaved.typeOfControls = _controls;
    dataSaved.sensitivityTouchValue = sensitivityTouches;
    dataSaved.enableGamecenterPlayServices = gamecenterPlayServicesEnabled;
    dataSaved.difficultyMode = difficultyMode;
    dataSaved.gamePurchased = gamePurchased;
    // The purchase flag is written both into the file and into PlayerPrefs, and
    // ReadPreferencesValues reads it back only from PlayerPrefs.
    SaveData.Save(dataSaved, PREFERENCES_FILE);
    noDataFound = false;

    if(gamePurchased)
    {
        PlayerPrefs.SetInt("GamePurchased", 1);
    }
    else
    {
        PlayerPrefs.SetInt("GamePurchased", 0);
    }
    PlayerPrefs.Save();
}

public void RestartGameDelegate()
{
    if (E_EvntRestartGame != null) E_EvntRestartGame();
}

public int GetTotalLevelsInGame()
{
    return TOTAL_LEVELS;
}

// Called after currentLevelNumber has moved on to the next level.
public bool CheckIfWeLoadMoreLevels()
{
    return currentLevelNumber < GetTotalLevelsInGame();
}
}
