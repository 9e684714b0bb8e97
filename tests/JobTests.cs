// One test for each job of the app, started and driven through example/ as `dotnet run` does; each reads
// what the user would see on the scene's objects, what was saved, and what the stand-ins printed.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class JobTests : IDisposable {

	private StringWriter output = new StringWriter ();
	private string prefsFile = Path.GetTempFileName ();
	private scene_main scene;

	public JobTests (){
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", prefsFile);
		Application.platform = RuntimePlatform.LinuxPlayer;
		Console.SetOut (output);
		scene = scene_player.Load_Scene ();
	}

	public void Dispose (){
		File.Delete (prefsFile);
	}

	/// <summary>
	/// Load_Scene adds the Text component to DurationCounter, so this never returns from a missing
	/// component.
	/// </summary>
	private string Counter (){
		return scene.DurationCounter.GetComponent<Text> ().text;
	}

	/// <summary>
	/// Load_Scene names each Sprite after its field, so these names tell which of the Disabled or
	/// Enabled pictures each mode shows.
	/// </summary>
	private string Modes (){
		return scene.pictoContainerTraining.sprite.name + " " + scene.pictoContainerEquilibre.sprite.name + " "
			+ scene.pictoContainerRelaxant.sprite.name + " " + scene.pictoContainerDynamisant.sprite.name;
	}

	[Fact]
	public void Job01_Start_saves_the_defaults_and_a_second_start_restores_what_was_saved (){
		Assert.Equal ("5 : 00", Counter ());
		Assert.Equal ("pictoTrainingSpriteDisabled pictoEquilibreSpriteEnabled pictoRelaxantSpriteDisabled pictoDynamisantSpriteDisabled", Modes ());
		Assert.True (scene.UISoundCheckbox.isOn && scene.MusicCheckbox.isOn && scene.MusicCheckboxCheckmark.enabled);
		Assert.Equal ("preferedDuration=5,preferedInspiration=4.1,preferedExpiration=4.1,preferedMode=Equilibre,preferedUISound=1,preferedMusic=1",
			string.Join (",", File.ReadAllLines (prefsFile)));
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.True (Screen.fullScreen);

		scene.toggleRelaxantMode ();
		scene.Duration_Click (20);
		// On the second load the counter and mode come back from the saved prefs, and the
		// non-Linux platform is expected to leave full screen off.
		Application.platform = RuntimePlatform.WindowsPlayer;
		scene = scene_player.Load_Scene ();

		Assert.Equal ("20 : 00", Counter ());
		Assert.Equal ("pictoTrainingSpriteDisabled pictoEquilibreSpriteDisabled pictoRelaxantSpriteEnabled pictoDynamisantSpriteDisabled", Modes ());
		// Relaxant's pair is 4 and 6 seconds, the same pair that Job05 expects to light Relaxant.
		Assert.Equal (4.0f, scene.InspirationValue);
		Assert.Equal (6.0f, scene.ExpirationValue);
		Assert.False (Screen.fullScreen);
	}

	[Fact]
	public void Job02_Menu_opens_pausing_a_running_session_and_closes (){
		scene.toggle_RespiBar_Play_Pause ();
		// Opening the menu during a running session is expected to pause it, which shows as the
		// play picture on the button.
		scene.Menu_Toggle (true);

		Assert.True (scene.scene_main_menu_panel.activeSelf && scene.scene_main_outside_menu_panel.activeSelf);
		Assert.Same (scene.pictoPlaySpritePlay, scene.respirelaxPlayButtonImage.sprite);

		scene.Menu_Toggle (false);
		Assert.False (scene.scene_main_menu_panel.activeSelf || scene.scene_main_outside_menu_panel.activeSelf);
	}

	[Fact]
	public void Job03_Pages_show_one_at_a_time_and_the_session_page_resets_the_session (){
		scene.Menu_Toggle (true);
		scene.display_Setup_page ();
		Assert.True (scene.Setup_panel.activeSelf);
		Assert.False (scene.Respirelax_main_panel.activeSelf || scene.scene_main_menu_panel.activeSelf);

		scene.display_Guide_page ();
		Assert.True (scene.Guide_Utilisation_scroll_view.activeSelf);
		Assert.False (scene.Setup_panel.activeSelf);

		scene.toggle_RespiBar_Play_Pause ();
		// 3 s is 180 frames of 1/60 s; leaving for the session page is then expected to restore
		// the 5 minute counter, the bar's resting padding of 834 and stop the music.
		scene_player.Run_Seconds (3);
		scene.display_Respirelax_page ();
		Assert.True (scene.Respirelax_main_panel.activeSelf);
		Assert.False (scene.Guide_Utilisation_scroll_view.activeSelf);
		Assert.Equal ("5 : 00", Counter ());
		Assert.Equal (834, scene.RespirationBarMask_VerticalLayoutGroup.padding.top);
		Assert.Same (scene.pictoPlaySpritePlay, scene.respirelaxPlayButtonImage.sprite);
		Assert.EndsWith ("audioEquilibreMode stops" + Environment.NewLine, output.ToString ());
	}

	[Fact]
	public void Job04_Duration_click_sets_the_counter_moves_the_strip_and_saves (){
		scene.Duration_Click (20);
		scene_player.Run_Seconds (1);

		Assert.Equal ("20 : 00", Counter ());
		// Runs a second first so the strip's tween, moved by DOTween.ManualUpdate in each frame,
		// has finished.
		Assert.Equal (1100, scene.scene_setup_duration_counter_white.localPosition.x);
		Assert.Contains ("preferedDuration=20", File.ReadAllLines (prefsFile));
	}

	[Fact]
	public void Job05_Seconds_turn_the_modes_off_until_the_pair_matches_a_preset (){
		// A pair matching no preset turns every mode off and locks the music checkbox; 4 and 6
		// then match Relaxant.
		scene.Inspiration_Click (4);
		Assert.Equal ("pictoTrainingSpriteDisabled pictoEquilibreSpriteDisabled pictoRelaxantSpriteDisabled pictoDynamisantSpriteDisabled", Modes ());
		Assert.False (scene.MusicCheckbox.interactable);

		scene.Expiration_Click (6);
		Assert.Equal ("pictoTrainingSpriteDisabled pictoEquilibreSpriteDisabled pictoRelaxantSpriteEnabled pictoDynamisantSpriteDisabled", Modes ());
		Assert.Contains ("preferedInspiration=4", File.ReadAllLines (prefsFile));
		Assert.Contains ("preferedExpiration=6", File.ReadAllLines (prefsFile));
	}

	[Fact]
	public void Job06_Modes_apply_their_seconds_and_training_its_session (){
		scene.toggleDynamisantMode ();
		Assert.Equal ("pictoTrainingSpriteDisabled pictoEquilibreSpriteDisabled pictoRelaxantSpriteDisabled pictoDynamisantSpriteEnabled", Modes ());
		Assert.Equal (5.0f, scene.InspirationValue);
		Assert.Equal (4.0f, scene.ExpirationValue);
		Assert.True (scene.Manual_Setup_Inspiration_Panel.activeSelf);
		Assert.False (scene.MusicCheckbox.interactable);
		Assert.Contains ("preferedMode=Dynamisant", File.ReadAllLines (prefsFile));

		// Training is expected to start at 2 s per phase and set a 10 minute session.
		scene.toggleTrainingMode ();
		Assert.Equal ("pictoTrainingSpriteEnabled pictoEquilibreSpriteDisabled pictoRelaxantSpriteDisabled pictoDynamisantSpriteDisabled", Modes ());
		Assert.Equal (2.0f, scene.InspirationValue);
		Assert.Equal ("10 : 00", Counter ());
		Assert.False (scene.Manual_Setup_Inspiration_Panel.activeSelf || scene.MusicCheckbox.interactable);

		scene.toggleEquilibreMode ();
		Assert.Equal (4.1f, scene.ExpirationValue);
		Assert.True (scene.MusicCheckbox.interactable && scene.Manual_Setup_Inspiration_Panel.activeSelf);
	}

	[Fact]
	public void Job07_Settings_turn_the_sounds_and_the_music_off_and_save (){
		// Do_Action flips each checkbox and calls its toggle method, as a tap would.
		scene_player.Do_Action ("check music");
		scene_player.Do_Action ("check sound");
		Assert.Contains ("preferedMusic=0", File.ReadAllLines (prefsFile));
		Assert.Contains ("preferedUISound=0", File.ReadAllLines (prefsFile));

		output.GetStringBuilder ().Clear ();
		scene.toggle_RespiBar_Play_Pause ();
		scene_player.Run_Seconds (10);
		scene.toggleRelaxantMode ();
		Assert.Equal ("", output.ToString ());
	}

	[Fact]
	public void Job08_Session_swings_the_bar_sounds_each_phase_and_stops_at_zero (){
		scene.Duration_Click (1);
		scene.display_Setup_page ();
		scene.toggle_RespiBar_Play_Pause_InSetup ();
		Assert.True (scene.Respirelax_main_panel.activeSelf);
		Assert.Same (scene.pictoPlaySpritePause, scene.respirelaxPlayButtonImage.sprite);
		Assert.True (scene.audioEquilibreMode.isPlaying);

		output.GetStringBuilder ().Clear ();
		// 4.1 s is Math.Round(4.1 * 60) = 246 frames, one full default inspiration, after which
		// the bar is expected at its top padding of -70 and only the expiration sound has played.
		scene_player.Run_Seconds (4.1f);
		Assert.Equal (-70, scene.RespirationBarMask_VerticalLayoutGroup.padding.top);
		Assert.Equal ("00 : 55", Counter ());
		Assert.Equal ("audioDong plays" + Environment.NewLine, output.ToString ());

		scene_player.Run_Seconds (4.1f);
		Assert.Equal (834, scene.RespirationBarMask_VerticalLayoutGroup.padding.top);
		Assert.EndsWith ("audioDing plays" + Environment.NewLine, output.ToString ());

		// 4.1 + 4.1 + 52 = 60.2 s, past the 1 minute session, so it has ended and reset to its
		// full length.
		scene_player.Run_Seconds (52);
		Assert.Equal ("1 : 00", Counter ());
		Assert.Same (scene.pictoPlaySpritePlay, scene.respirelaxPlayButtonImage.sprite);
		Assert.Equal (834, scene.RespirationBarMask_VerticalLayoutGroup.padding.top);
		Assert.False (scene.audioEquilibreMode.isPlaying);
	}

	[Fact]
	public void Job09_Training_lengthens_both_phases_across_the_session (){
		scene.toggleTrainingMode ();
		scene.toggle_RespiBar_Play_Pause ();
		// 300 s is the 5 minute default session; the range allows for float drift over 18000
		// frames.
		scene_player.Run_Seconds (300);

		Assert.InRange (scene.InspirationValue, 3.49f, 3.51f);
		Assert.Equal (scene.InspirationValue, scene.ExpirationValue);
	}

	[Fact]
	public void Job10_Pitch_mode_plays_the_music_in_every_mode_at_the_pace_of_the_phase (){
		scene_player.Do_Action ("pitchMode true");
		scene.toggleRelaxantMode ();
		scene.toggle_RespiBar_Play_Pause ();
		Assert.True (scene.audioEquilibreMode.isPlaying);
		// The expected pitch is 4.1 divided by the current phase's seconds, 6 here and 4 two
		// seconds later, compared to three decimals.
		Assert.Equal (4.1f / 6.0f, scene.audioEquilibreMode.pitch);

		scene_player.Run_Seconds (2);
		Assert.Equal (4.1f / 4.0f, scene.audioEquilibreMode.pitch, 3);
	}

	[Fact]
	public void Job11_Links_open_their_pages (){
		scene.goto_WebSite ();
		scene.goto_CoherenceCardiaqueWebSiter ();
		scene.goto_EndExerciceWebPage ();

		Assert.Contains ("open " + scene.url + Environment.NewLine, output.ToString ());
		Assert.Contains ("open " + scene.url_coherence_cardiaque + Environment.NewLine, output.ToString ());
		Assert.Contains ("open " + scene.url_exercise_end + Environment.NewLine, output.ToString ());
	}

	[Fact]
	public void Job12_Back_key_quits_or_on_Android_moves_the_app_to_the_background (){
		Application.platform = RuntimePlatform.Android;
		scene_player.Do_Action ("key escape");
		Assert.Contains ("currentActivity.moveTaskToBack(True)", output.ToString ());
		Assert.False (Application.isQuitting);

		Application.platform = RuntimePlatform.LinuxPlayer;
		// The key is up for one frame only, which Do_Action runs.
		scene_player.Do_Action ("key escape");
		Assert.True (Application.isQuitting);
	}

	[Fact]
	public void Job13_Drag_commits_the_value_where_the_strip_stops (){
		scene.display_Setup_page ();
		scene_player.Do_Action ("drag duration -200");
		// Each 100 px cell is one minute; from 5, a drag of -200 px moves two cells and is
		// expected to commit 7.
		Assert.Equal ("7 : 00", Counter ());
		Assert.Contains ("preferedDuration=7", File.ReadAllLines (prefsFile));

		scene_player.Do_Action ("drag duration 3000");
		// 3000 px pushes past the strip's start, so the value is expected at DurationMinValue, the
		// 1 set in Load_Scene.
		Assert.Equal (1.0f, scene.DurationValue);

		scene_player.Do_Action ("drag inspiration -100");
		// From 4.1, one cell to the left is expected to give 5, which no longer matches
		// Equilibre's pair.
		Assert.Equal (5.0f, scene.InspirationValue);
		Assert.Same (scene.pictoEquilibreSpriteDisabled, scene.pictoContainerEquilibre.sprite);
	}

	[Fact]
	public void Counter_text_is_minutes_and_seconds_without_hours_or_negatives (){
		// 545.9 s is 9 min 5 s, with the fraction dropped rather than rounded up; 3700 s is 61 min
		// 40 s shown without its hour; a negative time shows as zero.
		Assert.Equal ("09 : 05", scene_main.Time_to_Str_Min_Sec_2 (545.9f));
		Assert.Equal ("01 : 40", scene_main.Time_to_Str_Min_Sec_2 (3700));
		Assert.Equal ("00 : 00", scene_main.Time_to_Str_Min_Sec_2 (-3));
	}
}
