using UnityEngine;

public enum Constellation { Ship1, Ship2, Ship3 };
public enum Weapons { LaserShooter, RadialShooter};


public class RootGameManager : MonoBehaviour {

public static RootGameManager instance;

public bool familyFriendlyMode;
public Constellation constellationToUse;
public Weapons weaponToUse;
public bool musicMuted;
public bool fxMuted;
public bool gamePurchased;
public bool shouldShowAds = true;

// Languages
public int globalLanguage = 0;

// Level control
public int currentLevelNumber = 0;

void Awake()
{
    if (instance == null)
    {
        instance = this;
        gamePurchased = false;
    }
    else if (instance != this)
    {
        Destroy (this.gameObject);
    }
    
    DontDestroyOnLoad(this.gameObject);
    ReadPreferencesValues();
}

private void ReadPreferencesValues()
{
    // Game purchased
    
        if(PlayerPrefs.HasKey("GamePurchased"))
        {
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
        globalLanguage = PlayerPrefs.GetInt("Language");
    }
}

public void SavePreferencesValues()
{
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
}
