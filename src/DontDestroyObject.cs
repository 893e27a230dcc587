/*
 * Keeps the loading screen's widgets and a LanguageManager on an object that lasts across scene
 * loads. It fills that screen for a given level and plays its alpha tween.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour 
{
	public TweenAlpha loadingAlphaTween;
	public Camera cameraUI;
	public UITexture loadingTexture;
	public UILabel loadingDescriptionLbl;
	public UILabel loadingLbl;

	public LanguageManager languageManager = new LanguageManager();

	void Awake()
	{
		DontDestroyOnLoad (this);
	}

	public void LoadLanguage()
	{
		languageManager.ClearAllStrings();

		// Clearing first drops the previous language's strings before the file for
		// RootGameManager.instance.globalLanguage is read.
		languageManager.ReadJsonFileWithStrings("MainGame",RootGameManager.instance.globalLanguage);
	}

	public void SetLevelLoadingValues(int levelnumber){
		// levelnumber is zero-based while resource names and string keys are one-based: level 0
		// loads UITextures/level1 and key level1.
		loadingTexture.mainTexture = Resources.Load ("UITextures/level" + (levelnumber+1)) as Texture2D;
		loadingDescriptionLbl.text = languageManager.TextStrings["level"+ (levelnumber+1)];
		loadingLbl.text = languageManager.TextStrings["loading"];
	}

	public void SetAndPlayTweenWithValues(float duration,float delay){
		loadingAlphaTween.delay = delay;
		loadingAlphaTween.duration = duration;
		loadingAlphaTween.PlayForward ();
	}
	public void SetAndPlayTweenWithValuesFromZeroToSolid(float duration){
		loadingAlphaTween.delay = 0;
		loadingAlphaTween.duration = duration;
		// PlayReverse runs the tween from its end value back to its start, with no delay.
		loadingAlphaTween.PlayReverse ();
	}
	public void HideThisGO(){
	}
	public void ActiveThisGO(){
	}
}
