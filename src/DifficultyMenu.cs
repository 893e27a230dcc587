using UnityEngine;

public class DifficultyMenu : MonoBehaviour {

public UILabel topText;
public UILabel bottomText;
public UILabel topTextLabel;
public UILabel bottomTextLabel;

public UIButton buttonSelectedImage;

public UILabel normalDescriptionLabel;
public UILabel hardDescriptionLabel;

private string topString;
private string bottomString;

private string normalDescription;
private string hardDescription;

	void Start () {
		topString = "Human";
		bottomString = "Machine";

		topText.text = topString;
		bottomText.text = bottomString;
        topTextLabel.text = topString;
		bottomTextLabel.text = bottomString;

		normalDescription = "Suitable for pilots with\nno previous sysbiosym\nexperience";
		hardDescription = "Reserved for exceptional pilots only\nwith previous sysbiosym\nexperience";

		normalDescriptionLabel.text = normalDescription;
		hardDescriptionLabel.text = hardDescription;

		switch (MenuController.instance.gameMode)
		{
            case GameMode.Normal:
                PlayerPrefs.SetInt("GameMode",0);
			    SetGamePlayMode (topText, bottomText, topTextLabel, bottomTextLabel, true);
				buttonSelectedImage.defaultColor = Color.red;
                MenuController.instance.EnemiesDifficulty = 1.0f;
                break;

			case GameMode.Hard:
			default:
                PlayerPrefs.SetInt("GameMode",1);
				SetGamePlayMode (bottomText, topText, bottomTextLabel, topTextLabel, false);
				buttonSelectedImage.defaultColor = Color.blue;
                MenuController.instance.EnemiesDifficulty = 1.3f;
                break;
		}
	}
	
	public void ToggleNone()
	{
        audio.PlayOneShot(MenuController.instance.buttonClip);
		if (MenuController.instance.gameMode == GameMode.Normal) {
			MenuController.instance.gameMode = GameMode.Hard; 
            PlayerPrefs.SetInt("GameMode",1);
			SetGamePlayMode (bottomText, topText, bottomTextLabel, topTextLabel, false);
			buttonSelectedImage.defaultColor = Color.blue;
		} else {
			MenuController.instance.gameMode = GameMode.Normal;
            PlayerPrefs.SetInt("GameMode",0);
			SetGamePlayMode (topText, bottomText, topTextLabel, bottomTextLabel, true);
			buttonSelectedImage.defaultColor = Color.red;
		}

        PlayerPrefs.Save ();
	}

	private void SetGamePlayMode(UILabel difficulty1, UILabel difficulty2, UILabel difficultyLbl1, UILabel difficultyLbl2, bool difficultyModeON)
	{
		string previousText = difficulty1.text;
		difficulty1.text = difficulty2.text;
		difficulty2.text = previousText;
		
		difficultyLbl1.text = difficulty2.text;
		difficultyLbl2.text = difficulty1.text;
		
		difficulty2.enabled = false;
		difficultyLbl1.enabled = false;
		difficulty1.enabled = true;
		difficultyLbl2.enabled = true;
		
		normalDescriptionLabel.enabled = difficultyModeON;
		hardDescriptionLabel.enabled = !difficultyModeON;
	}

	public void ReturnPressed()
	{
        audio.PlayOneShot(MenuController.instance.buttonClip);
        PlayerPrefs.Save();
	}
}
