/*
 * Drives the main menu scene with typed commands and checks the printed labels together with
 * root-manager, UI and quality state. LevelSelection taps past the title, and Options builds on
 * it. Most tests change a setting, then call Start(restart: true), which keeps the same data
 * folder and the store state, and check that the setting is read back and shown by the menu's
 * controls.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The main menu's jobs, played through the host's MainMenu scene with typed commands.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// One second lets the menu come up before TapToPlay, and one more lets the level selection
	/// come up.
	/// </summary>
	static string LevelSelection() { return Run("wait 1", "click TapToPlay", "wait 1"); }
	static string Options() { return LevelSelection() + Run("click Options", "wait 1"); }
	/// <summary>
	/// Takes the first MainMenuUI, so indexing [0] throws when the menu scene is not loaded.
	/// </summary>
	static MainMenuUI UI { get { return (MainMenuUI)Object.FindObjectsOfType(typeof(MainMenuUI))[0]; } }

	[Fact]
	public void Menu_opens_with_its_labels_in_English()
	{
		Assert.Contains("scene MainMenu", Start());
		Run("wait 1");
		Assert.Contains("TapToPlayLabel: Tap to play", Run("show"));
		string o = Options();
		Assert.Contains("+ OptionsTitle: Options", o);
		Assert.Contains("+ LanguageLabel: English", o);
		Assert.Contains("+ PlayGamesLabel: Play Games: connected", o);
	}

	[Fact]
	public void Controls_keep_type_and_sensitivity_and_a_restart_reads_them_back()
	{
		Start();
		LevelSelection();
		// The slider value 0.4 gives a touch sensitivity of 90 right away, but the control type
		// stays Touches until CloseControls applies it.
		Run("click Controls", "wait 1", "click ToggleRelative", "click SliderSensitivity 0.4");
		Assert.Equal(90f, R.sensitivityTouches, 3);
		Assert.Equal(ControlType.Touches, R._controls);
		Run("click CloseControls", "wait 1");
		Assert.Equal(ControlType.Relative, R._controls);
		// Closing the controls returns to the level selection, where the free level button is.
		Assert.True(Can("Level1Free"));

		Start(restart: true);
		Run("wait 1");
		Assert.Equal(ControlType.Relative, R._controls);
		Assert.Equal(90f, R.sensitivityTouches, 3);
		// After the restart the two toggles and the slider show the values that were read back.
		Assert.True(UI.relativeControlToggle.value);
		Assert.False(UI.touchesControlToggle.value);
		Assert.Equal(0.4f, UI.sliderSensibility.value, 3);
	}

	[Fact]
	public void Tap_to_play_not_bought_shows_only_the_free_level_and_the_buy_button()
	{
		Start();
		Assert.Contains("+ LevelTitle: Select level", LevelSelection());
		Assert.True(Can("Level1Free") && Can("BuyFullGame") && Can("RestorePurchases"));
		Assert.False(Can("Level1"));
		// When the game is not bought, the level list's scroll view stays hidden and no Level1
		// button exists.
		Assert.False(UI.levelsListScrollView.activeSelf);
	}

	[Fact]
	public void Bought_level_list_unlocks_up_to_levelUnlocked_and_a_locked_level_asks_for_the_previous_ones()
	{
		Start();
		Buy();
		R.dataSaved.levelUnlocked = 2;
		// Saved explicitly because the restart reloads what is on disk, not what is in memory.
		R.SavePreferencesValues();
		Start(restart: true);
		string o = LevelSelection();
		Assert.False(Can("Level1Free") || Can("BuyFullGame"));
		for (int i = 0; i < 12; i++)
		{
			Assert.Contains("+ Level" + (i + 1) + "/Label: Level " + (i + 1), o);
			// With levelUnlocked at 2, indices 0 to 2 (Level1 to Level3) are open and index 3
			// onward is locked.
			Assert.Equal(i > 2, UI.listLevelsGO[i].transform.FindChild("LockSprite").GetComponent<UISprite>().enabled);
		}
		Assert.Contains("+ PopupInfoLabel: Complete the previous levels first.", Run("click Level4"));
		// The popup closes somewhere between 1.9 s and 2.1 s.
		Assert.DoesNotContain("- PopupInfoLabel", Run("wait 1.9"));
		Assert.Contains("- PopupInfoLabel", Run("wait 0.2"));
		// Level3 is index 2, and clicking it sets the current level to 2.
		Assert.Contains("LevelSelectedToPlay {LevelToPlayInMenu=2}", Run("click Level3"));
		Assert.Equal(2, R.currentLevelNumber);
	}

	[Fact]
	public void Free_level_starts_level_one_through_the_loading_screen()
	{
		Start();
		LevelSelection();
		Assert.Contains("LevelToPlayInMenu=0", Run("click Level1Free"));
		Assert.Equal(0, R.currentLevelNumber);
		Assert.True(UI.playerMenu.playerMenuAnimation.isPlaying && UI.playerMenu.engine1.activeSelf);
		// After 3.2 s the loading screen shows while MainMenu is still loaded; gameScene follows
		// 1.1 s later.
		string o = Run("wait 3.2");
		Assert.Contains("+ LoadingDescription: Area 1: Clear the skies over the coast.", o);
		Assert.Contains("+ LoadingLabel: Loading...", o);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("scene gameScene", Run("wait 1.1"));
	}

	[Fact]
	public void Buy_shows_the_price_and_an_unpaid_purchase_fails()
	{
		Start();
		LevelSelection();
		Assert.Contains("+ PopupBuyGameLabel: Unlock the full game: 0,99 €", Run("click BuyFullGame"));
		Assert.Contains("- PopupBuyGameLabel", Run("click BuyCancel"));
		Run("click BuyFullGame");
		// After Start, the store answers unpaid, so OK fails and the level list stays locked.
		Assert.Contains("+ PopupInfoLabel: The purchase could not be completed.", Run("click BuyOK"));
		Assert.False(R.gamePurchased);
		Assert.False(Can("Level1"));
	}

	[Fact]
	public void Paid_purchase_unlocks_the_level_list_and_is_saved()
	{
		Start();
		string o = Buy();
		Assert.Contains("+ PopupInfoLabel: Thank you! All levels unlocked.", o);
		Assert.True(Can("Level1") && !Can("BuyFullGame") && !Can("Level1Free"));

		// Turned off before the restart, so the purchase must come from the saved data, not from
		// the store's answer.
		GoogleIAB.answerPaidForTests = false;
		Start(restart: true);
		Assert.True(R.gamePurchased);
		LevelSelection();
		Assert.True(Can("Level12"));
	}

	[Fact]
	public void Without_internet_buying_says_so_and_once_online_the_store_is_contacted()
	{
		Start(online: false);
		LevelSelection();
		Assert.Contains("+ PopupInfoLabel: No internet connection.", Run("click BuyFullGame"));
		Online(true);
		// Three seconds after going online, the buy button contacts the store. 0.2 s later the
		// price popup replaces the info popup.
		Assert.Contains("+ PopupInfoLabel: Contacting the store...", Run("wait 3", "click BuyFullGame"));
		Assert.Contains("+ PopupBuyGameLabel: Unlocks all the levels of the game. / 0,99 €", Run("wait 0.2"));
		Assert.DoesNotContain("PopupInfoLabel", Run("show"));
	}

	[Fact]
	public void Restore_with_nothing_bought_says_so_and_shows_its_close_button()
	{
		Start();
		LevelSelection();
		Assert.Contains("+ PopupRestoreLabel: There are no purchases to restore.", Run("click RestorePurchases"));
		Assert.True(Can("CloseRestore"));
		Assert.Contains("- PopupRestoreLabel", Run("click CloseRestore"));
		Assert.False(R.gamePurchased);
	}

	[Fact]
	public void Restore_after_a_reinstall_gets_the_purchase_back_from_the_store()
	{
		Start();
		Buy();
		// An empty data folder acts like a reinstall. A restart does not reset the store, which
		// still answers paid, and starting offline keeps the purchase from being restored at boot.
		dir = NewDir();
		Start(restart: true, online: false);
		LevelSelection();
		Assert.False(R.gamePurchased);
		Online(true);
		// Once online, the restore gets the purchase back within 0.2 s and opens the level list.
		string o = Run("click RestorePurchases", "wait 0.2");
		Assert.Contains("+ PopupInfoLabel: Purchase restored. All levels unlocked!", o);
		Assert.True(R.gamePurchased);
		Assert.True(Can("Level1") && !Can("BuyFullGame"));
	}

	[Fact]
	public void Language_relabels_the_menu_and_the_loading_screen_and_survives_a_restart()
	{
		Start();
		Options();
		string o = Run("click LanguageList Spanish");
		Assert.Contains("LanguageSelectedInOptions {LanguageSelected=Spanish}", o);
		Assert.Contains("+ OptionsTitle: Opciones", o);
		// Both the warning label and the loading screen's strings switch at once, not only the
		// visible title.
		Assert.Equal("El antialiasing puede ralentizar los dispositivos antiguos.", UI.warningAliasLbl.text);
		Assert.Equal("Cargando...", UI.loadingObject.languageManager.TextStrings["loading"]);
		Run("click CloseOptions", "wait 1");

		Start(restart: true);
		// The restart reads the language back, and the loading text for level 1 is in Spanish too.
		Assert.Equal(LanguageType._SPANISH, R.globalLanguage);
		Assert.Contains("TapToPlayLabel: Toca para jugar", Run("wait 1", "show"));
		Assert.Equal("Área 1: Limpia los cielos de la costa.", UI.loadingObject.languageManager.TextStrings["level1"]);
	}

	[Fact]
	public void Music_and_sound_toggles_stop_and_restart_the_menu_music_and_are_saved()
	{
		Start();
		Options();
		Assert.True(SoundManager.instance.IsAudioPlaying(UI.menuMusic));
		Run("click ToggleMusic");
		// Turning music off stops the menu music at once, and turning it on again restarts it.
		Assert.False(R.musicEnabled || SoundManager.instance.IsAudioPlaying(UI.menuMusic));
		Run("click ToggleMusic");
		Assert.True(R.musicEnabled && SoundManager.instance.IsAudioPlaying(UI.menuMusic));
		// The music is left off and the sound is turned off; CloseOptions saves both.
		Run("click ToggleMusic", "click ToggleSound", "click CloseOptions");
		Assert.False(R.soundEnabled);

		Start(restart: true);
		Run("wait 1");
		Assert.False(R.musicEnabled || R.soundEnabled || SoundManager.instance.IsAudioPlaying(UI.menuMusic));
		Assert.False(UI.enableMusicToggle.value || UI.enableSoundToggle.value);
		// The music toggle shows its off object and hides its on object.
		Assert.True(UI.enableMusicToggle.objectWhenOff.activeSelf && !UI.enableMusicToggle.objectWhenOn.activeSelf);
	}

	[Fact]
	public void Quality_slider_sets_quality_and_texture_limit_and_the_next_start_shows_it()
	{
		Start();
		Options();
		// Pairs of slider value and texture limit: 0 gives 2, 1 gives 0, and 0.5 gives 1.
		foreach (var (v, limit) in new[] { (0f, 2), (1f, 0), (0.5f, 1) })
		{
			Run("click SliderQuality " + v.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.Equal(v, R.qualityValue);
			Assert.Equal(limit, QualitySettings.masterTextureLimit);
		}
		Run("click CloseOptions");

		Start(restart: true);
		// The texture limit is applied at boot, before the menu's first second; the slider shows
		// 0.5 once the menu is up.
		Assert.Equal(1, QualitySettings.masterTextureLimit);
		Run("wait 1");
		Assert.Equal(0.5f, UI.sliderQuality.value);
		Assert.Equal(0.5f, R.qualityValue);
	}

	[Fact]
	public void Difficulty_slider_sets_the_mode_which_starting_a_level_stores()
	{
		Start();
		Options();
		Run("click SliderDifficulty 0");
		Assert.Equal(_DifficultyMode.Easy, R.difficultyMode);
		Run("click SliderDifficulty 1");
		Assert.Equal(_DifficultyMode.Hard, R.difficultyMode);
		// The slider changes the mode in memory only; the saved mode stays Normal until clicking
		// Level1Free stores Hard.
		Assert.Equal(_DifficultyMode.Normal, R.dataSaved.difficultyMode);
		Run("click CloseOptions", "wait 1", "click Level1Free");
		Assert.Equal(_DifficultyMode.Hard, R.dataSaved.difficultyMode);

		Start(restart: true);
		Run("wait 1");
		// The restart sets the slider to 1 and the mode to Hard from the saved value.
		Assert.Equal(1f, UI.sliderDifficulty.value);
		Assert.Equal(_DifficultyMode.Hard, R.difficultyMode);
	}

	[Fact]
	public void Play_Games_button_logs_out_and_in_and_the_choice_holds_at_the_next_start()
	{
		Assert.Contains("[Play Games] logged in", Start());
		Options();
		// Clicking the button while connected logs out and clears the enabled flag.
		string o = Run("click PlayGamesLogin");
		Assert.Contains("[Play Games] logged out", o);
		Assert.Contains("+ PlayGamesLabel: Play Games: disconnected", o);
		Assert.False(R.gamecenterPlayServicesEnabled);
		Run("click CloseOptions", "wait 1");

		// The restart keeps the logged-out choice, so boot does not log in. Opening the
		// leaderboards logs in again before showing them.
		Assert.DoesNotContain("logged in", Start(restart: true));
		Assert.Equal("Play Games: disconnected", UI.loginPlayServicesButtonLabel.text);
		LevelSelection();
		o = Run("click Leaderboards", "click Achievements");
		Assert.Contains("[Play Games] logged in", o);
		Assert.Contains("[Play Games] leaderboard leaderboard_score shown", o);
		Assert.Contains("[Play Games] achievements shown", o);
		Assert.Equal("Play Games: connected", UI.loginPlayServicesButtonLabel.text);
		Assert.True(R.gamecenterPlayServicesEnabled);
	}

	[Fact]
	public void Facebook_and_Twitter_log_in_tick_their_marks_and_warn_when_logged_in()
	{
		Start();
		Options();
		Assert.False(UI.facebookCheckBoxSprite.enabled || UI.twitterCheckBoxSprite.enabled);
		Online(false);
		// Offline, the Twitter button only reports no connection; online, the first click logs in
		// and ticks the mark, and a second click warns.
		Assert.Contains("+ PopupInfoLabel: No internet connection.", Run("click Twitter"));
		Online(true);
		Assert.Contains("[Twitter] logged in", Run("wait 3", "click Twitter"));
		Assert.True(UI.twitterCheckBoxSprite.enabled);
		Assert.Contains("+ PopupInfoLabel: You are already logged in.", Run("click Twitter"));
		Assert.Contains("[Facebook] logged in", Run("click Facebook"));
		Assert.True(UI.facebookCheckBoxSprite.enabled);

		Start(restart: true);
		Run("wait 1");
		// Both marks are ticked again after the restart.
		Assert.True(UI.facebookCheckBoxSprite.enabled && UI.twitterCheckBoxSprite.enabled);
	}

	[Fact]
	public void Credits_type_out_and_a_tap_on_the_link_opens_it_and_returns_to_the_options()
	{
		Start();
		Options();
		// Read before opening the credits, since the typewriter effect shows only part of the text
		// while it runs.
		string full = UI.infoLabel.text;
		Assert.Contains("- OptionsTitle", Run("click Info"));
		Assert.True(UI.creditsLabelTypewriterEffect.isActive);
		Assert.NotEqual(full, UI.infoLabel.text);
		// Tapping the panel opens the link, ends the typing with the full text shown and returns
		// to the options. Opening the credits again restarts the typing.
		string o = Run("wait 0.5", "click InfoPanel");
		Assert.Contains("Application.OpenURL: https://unity3d.com", o);
		Assert.Contains("+ OptionsTitle: Options", o);
		Assert.Equal(full, UI.infoLabel.text);
		Assert.False(UI.creditsLabelTypewriterEffect.isActive);
		Run("click Info");
		Assert.True(UI.creditsLabelTypewriterEffect.isActive);
	}

	[Fact]
	public void Escape_closes_the_open_panel_and_on_the_bare_menu_quits()
	{
		Start();
		Options();
		Run("click Info");
		// Escape from the credits returns to the options without opening the link.
		string o = Run("key Escape");
		Assert.Contains("+ OptionsTitle: Options", o);
		Assert.DoesNotContain("OpenURL", o);
		Assert.Contains("- OptionsTitle", Run("key Escape", "wait 1"));
		// By the time the options are closed, the preferences file exists in the data folder.
		Assert.True(File.Exists(Path.Combine(dir, "Data", "Preferences.dat")));
		Assert.Contains("+ ControlsTitle: Controls", Run("click Controls", "wait 1"));
		Assert.Contains("- ControlsTitle", Run("key Escape", "wait 1"));
		Assert.False(HostProgram.Quit);
		// Escape on the bare menu quits and sets the host's Quit flag.
		Assert.Contains("Application.Quit", Run("key Escape"));
		Assert.True(HostProgram.Quit);
	}

	[Fact]
	public void Difficulty_screen_toggle_swaps_human_and_machine_modes_and_saves_GameMode()
	{
		Start();
		Assert.Contains("TopText", Run("wait 1", "show"));
		Run("click DifficultyReturn");
		// DifficultyReturn stores GameMode 0 before any toggle.
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode", -1));
		string o = Run("click DifficultyToggle");
		Assert.Equal(GameMode.Hard, MenuController.instance.gameMode);
		// the two options keep both their names
		DifficultyMenu menu = (DifficultyMenu)Object.FindObjectsOfType(typeof(DifficultyMenu))[0];
		// Sorted so the check passes whichever text is on top; the toggle swaps the labels, and
		// the output shows BottomText appearing and TopText going.
		Assert.Equal(new[] { "Human", "Machine" }, new[] { menu.topText.text, menu.bottomText.text }.OrderBy(t => t));
		Assert.Contains("+ BottomText", o);
		Assert.Contains("- TopText", o);
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode", -1));
		Run("click DifficultyToggle");
		Assert.Equal(GameMode.Normal, MenuController.instance.gameMode);
		// Each toggle flips both the controller's mode and the stored GameMode between 0 and 1.
		Assert.Equal(0, PlayerPrefs.GetInt("GameMode", -1));
	}

	[Fact]
	public void Anti_alias_list_sets_the_level_warns_for_3_seconds_and_a_restart_applies_it()
	{
		Start();
		Options();
		Assert.Contains("+ WarningAliasLabel: Anti-aliasing can slow down older devices.", Run("click AntiAliasList 4"));
		Assert.Equal(4, QualitySettings.antiAliasing);
		// The warning lasts between 2.9 s and 3.1 s.
		Assert.DoesNotContain("- WarningAliasLabel", Run("wait 2.9"));
		Assert.Contains("- WarningAliasLabel", Run("wait 0.2"));
		Run("click CloseOptions", "wait 1");

		Start(restart: true);
		// The restart applies the saved anti-aliasing level of 4.
		Assert.Equal(4, QualitySettings.antiAliasing);
	}
}
