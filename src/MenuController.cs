/*
 * Holds menu-wide settings, the chosen GameMode, the enemy difficulty factor and the button sound,
 * in a static instance that Awake assigns; other menu scripts reach them through
 * MenuController.instance.
 */
using UnityEngine;

public enum GameMode { Normal, Hard };

public class MenuController : MonoBehaviour {

public static MenuController instance;
public AudioClip buttonClip;
public bool fromPauseScreen = false;
[HideInInspector]public string keyID = "GameMode";
[HideInInspector]public string keyIDEnemies = "EnemyDifficulty";

public GameMode gameMode = GameMode.Normal;
public float EnemiesDifficulty = 1.0f;
public float TimeToReturnFromPause =1;

void Awake()
{
    instance = this;
}

	// Use this for initialization
	void Start () {
	
	}
}
