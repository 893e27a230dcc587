/*
 * Holds the player's saved settings and progress: language, music and sound toggles, touch
 * sensitivity, quality, anti-aliasing, control scheme, difficulty, purchase flag, unlocked level
 * and offline achievements. The field initialisers are the defaults that a new record gets through
 * the parameterless constructor. GetObjectData writes each field into a SerializationInfo under a
 * string key, and the two-argument constructor reads the same keys back, so the key strings in
 * both methods must stay identical.
 */
using EnumDef;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class DataPreferencesStorage
{
    public LanguageType globalLanguage = LanguageType._NONE;
    public bool musicEnabled = true;
    public bool soundEnabled = true;
    public float sensitivityTouchValue = 0.3f;
    public float sliderSensitivityValue = 0.3f;
    public float sliderQuality = 0f;
    public int antiAliasValue = 0;
    public bool enableGamecenterPlayServices = true;
    public ControlType typeOfControls = ControlType.Touches;
    public _DifficultyMode difficultyMode = _DifficultyMode.Normal;
    public bool gamePurchased = false;
    public int levelUnlocked = 0;
    public List<AchievementsOffline> achievementsOffLineList = new List<AchievementsOffline>();

    /// <summary>
    /// Leaves every field at its initialiser value, for example 0.3 touch sensitivity, Touches
    /// controls and Normal difficulty.
    /// </summary>
    public DataPreferencesStorage()
    {
    }

    /// <summary>
    /// Restores all thirteen fields by key; SerializationInfo.GetValue throws if a key is absent,
    /// so data written without any one of these keys cannot be loaded here.
    /// </summary>
    public DataPreferencesStorage(SerializationInfo info, StreamingContext ctxt)
    {
        globalLanguage = (LanguageType)info.GetValue("GlobalLanguage", typeof(LanguageType));
        musicEnabled = (bool)info.GetValue("MusicEnabled", typeof(bool));
        soundEnabled = (bool)info.GetValue("SoundEnabled", typeof(bool));
        sensitivityTouchValue = (float)info.GetValue("Sensitivity", typeof(float));
        sliderSensitivityValue = (float)info.GetValue("SliderSensitivity", typeof(float));
        sliderQuality = (float)info.GetValue("SliderQuality", typeof(float));
        antiAliasValue = (int)info.GetValue("AntiAlias", typeof(int));
        enableGamecenterPlayServices = (bool)info.GetValue("EnableGamecenterPlayServices", typeof(bool));
        typeOfControls = (ControlType)info.GetValue("ControlType", typeof(ControlType));
        difficultyMode = (_DifficultyMode)info.GetValue("Difficulty", typeof(_DifficultyMode));
        // The purchase flag is stored under the key GameUnlocked, not under a name like its field.
        gamePurchased = (bool)info.GetValue("GameUnlocked", typeof(bool));
        levelUnlocked = (int)info.GetValue("LevelUnlocked", typeof(int));
        achievementsOffLineList = (List<AchievementsOffline>)info.GetValue("AchievementsOffLine", typeof(List<AchievementsOffline>));
    }
    
    /// <summary>
    /// Each key written here must match the key read in the two-argument constructor; renaming only
    /// one side breaks loading of previously stored data.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        info.AddValue("GlobalLanguage", globalLanguage);
        info.AddValue("MusicEnabled", musicEnabled);
        info.AddValue("SoundEnabled", soundEnabled);
        info.AddValue("Sensitivity", sensitivityTouchValue);
        info.AddValue("SliderSensitivity", sliderSensitivityValue);
        info.AddValue("SliderQuality", sliderQuality);       
        info.AddValue("AntiAlias", antiAliasValue);
        info.AddValue("EnableGamecenterPlayServices", enableGamecenterPlayServices);
        info.AddValue("ControlType", typeOfControls);
        info.AddValue("Difficulty", difficultyMode);
        info.AddValue("GameUnlocked", gamePurchased);
        info.AddValue("LevelUnlocked", levelUnlocked);
        info.AddValue("AchievementsOffLine", achievementsOffLineList);
    }
}
