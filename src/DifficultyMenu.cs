/*
 * Shows the difficulty choice on menu labels and keeps it in three places:
 * MenuController.instance.gameMode, the "GameMode" PlayerPrefs key and the selection button
 * colour. Start applies the mode MenuController already holds, and ToggleNone flips between the
 * two modes. Both route the label changes through SetGamePlayMode. PlayerPrefs writes reach disk
 * when ToggleNone or ReturnPressed calls Save.
 */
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

		// Any mode other than Normal falls to the Hard branch, which sets enemy difficulty to 1.3
		// against 1.0 for Normal. Start writes the key but does not call PlayerPrefs.Save.
		switch (MenuController.instance.gameMode)
		{
            case GameMode.Normal:
                PlayerPrefs.SetInt("GameMode",(int)GameMode.Normal);
			    SetGamePlayMode (topText, bottomText, topTextLabel, bottomTextLabel, true);
				buttonSelectedImage.defaultColor = Color.red;
                MenuController.instance.EnemiesDifficulty = 1.0f;
                break;

			case GameMode.Hard:
			default:
                PlayerPrefs.SetInt("GameMode",(int)GameMode.Hard);
				SetGamePlayMode (bottomText, topText, bottomTextLabel, topTextLabel, false);
				buttonSelectedImage.defaultColor = Color.blue;
                MenuController.instance.EnemiesDifficulty = 1.3f;
                break;
		}
	}
	
	public void ToggleNone()
	{
        // audio is the legacy Component shortcut to an AudioSource on this GameObject, so one must
        // be attached.
        audio.PlayOneShot(MenuController.instance.buttonClip);
		if (MenuController.instance.gameMode == GameMode.Normal) {
			MenuController.instance.gameMode = GameMode.Hard; 
            PlayerPrefs.SetInt("GameMode",(int)GameMode.Hard);
			SetGamePlayMode (bottomText, topText, bottomTextLabel, topTextLabel, false);
			buttonSelectedImage.defaultColor = Color.blue;
		} else {
			MenuController.instance.gameMode = GameMode.Normal;
            PlayerPrefs.SetInt("GameMode",(int)GameMode.Normal);
			SetGamePlayMode (topText, bottomText, topTextLabel, bottomTextLabel, true);
			buttonSelectedImage.defaultColor = Color.red;
		}

        PlayerPrefs.Save ();
	}

	/// <summary>
	/// Exchanges the texts of shownText and hiddenText, copies hiddenText to hiddenLabel and
	/// shownText to shownLabel, then enables only shownText and shownLabel. Because the texts are
	/// exchanged on every call, what each label holds depends on the calls before it. From Start's
	/// values, a Normal call leaves topText and bottomTextLabel enabled, both holding "Machine".
	/// The last two lines show only the description that matches normalMode.
	/// </summary>
	private void SetGamePlayMode(UILabel shownText, UILabel hiddenText, UILabel hiddenLabel, UILabel shownLabel, bool normalMode)
	{
		string previousText = shownText.text;
		shownText.text = hiddenText.text;
		hiddenText.text = previousText;
		
		hiddenLabel.text = hiddenText.text;
		shownLabel.text = shownText.text;
		
		hiddenText.enabled = false;
		hiddenLabel.enabled = false;
		shownText.enabled = true;
		shownLabel.enabled = true;
		
		normalDescriptionLabel.enabled = normalMode;
		hardDescriptionLabel.enabled = !normalMode;
	}

	public void ReturnPressed()
	{
        audio.PlayOneShot(MenuController.instance.buttonClip);
        PlayerPrefs.Save();
	}
}
