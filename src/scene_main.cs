// Unity classes
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;

// DOTween
using DG.Tweening;


/// <summary>
/// Single MonoBehaviour that drives the breathing exercise screen, the setup screen with its three
/// scrolling counters (duration, inspiration, expiration) and the preset modes; its state lives in
/// public fields that the methods below read and write directly, and several settings are written
/// back to PlayerPrefs as soon as they change.
/// </summary>
public class scene_main : MonoBehaviour {

	/// <summary>
	/// Assigned in Start; every "instance." access below goes through it, so nothing that uses it
	/// may run before Start.
	/// </summary>
	public static scene_main instance = null;

	// Prefabs
	public GameObject scene_main_obj;


	public Button menu_button;


	// Panels
	public GameObject scene_main_menu_panel;
	public GameObject scene_main_outside_menu_panel;
	public GameObject Respirelax_main_panel;
	public GameObject Setup_panel;
	public GameObject Guide_Utilisation_scroll_view;
	public GameObject Manual_Setup_Header_Panel;
	public GameObject Manual_Setup_Inspiration_Panel;
	public GameObject Manual_Setup_Expiration_Panel;


	// Parameters
	public int DurationMinValue;
	public int DurationMaxValue;
	public float DurationValue;
	public float DurationSmallestUnit;

	/// <summary>
	/// Its Text shows "N : 00" after Duration_Scroll_Set, and a "mm : ss" countdown of
	/// LastingDuration while the bar is playing.
	/// </summary>
	public GameObject DurationCounter;


	// Respiration bar
	public GameObject RespirationBar;    
	public RectTransform RespirationBarRect;

	public GameObject setupPlayButton;
	public GameObject respirelaxPlayButton;

	/// <summary>
	/// True while the bar animates. Respi_Barre_Update does nothing while it is false, and
	/// RespiBar_Display only writes padding while it is true.
	/// </summary>
	public bool PlayStatus = true;

	public Image setupPlayButtonImage;
	public Image respirelaxPlayButtonImage;
	public Sprite pictoPlaySpritePlay;
	public Sprite pictoPlaySpritePause;

	/// <summary>
	/// 1 selects the inspiration phase, so the phase speed uses InspirationValue; -1 selects
	/// expiration and ExpirationValue. Only RespiBar_Display flips it.
	/// </summary>
	public float RespiDirection = 1.0f;
	/// <summary>
	/// Time.time when play last started; the Training ramp measures elapsed time from here, so each
	/// resume restarts it at 2 s.
	/// </summary>
	public float Respi_Play_Time;
	/// <summary>
	/// Phase angle of the bar. The bar position is (cos + 1) / 2 of the swing, so 0 puts it at the
	/// full offset and PI at zero offset.
	/// </summary>
	public float Respi_Cos_X;
	/// <summary>
	/// Remaining seconds of the session: set to DurationValue * 60 by Duration_Scroll_Set and
	/// counted down each playing frame.
	/// </summary>
	public float LastingDuration;


	public float RespirationBar_Height;
	/// <summary>
	/// Recomputed from the bar height in Start and in every Update, so this initial value is
	/// overwritten before the bar is first drawn.
	/// </summary>
	public float RespirationBar_Vertical_Offset = 70.0f;
	public VerticalLayoutGroup RespirationBarMask_VerticalLayoutGroup;
	/// <summary>
	/// With these defaults the swing is 808 - (-96) = 904 units of padding.
	/// </summary>
	public int paddingTopLimit = -96;
	public int paddingBottomLimit = 808;

	/// <summary>
	/// Full swing of the bar in padding units, computed once in Start from the two limits.
	/// </summary>
	public int RespirationBar_Move_Lenght;

	// Durantion Scroll
	public Scrollbar scene_setup_duration_scroll;
	public HorizontalLayoutGroup scene_setup_duration_counter_hidden_layout;
	public HorizontalLayoutGroup scene_setup_duration_counter_gray_layout;
	public HorizontalLayoutGroup scene_setup_duration_counter_white_layout;
	public RectTransform scene_setup_duration_counter_hidden;
	public RectTransform scene_setup_duration_counter_gray;
	public RectTransform scene_setup_duration_counter_white;
	private float sidePaddingDuration;
	/// <summary>
	/// Width of one value cell on the duration strips; 0 until Duration_Scroll_Calculate has run,
	/// and every position/value conversion divides or multiplies by it.
	/// </summary>
	private float cellWidthDuration;
	private float LastDurationValue;
	/// <summary>
	/// Number of cells on the duration strip, Max - Min + 1; half of it marks the strip's centre in
	/// the position formulas.
	/// </summary>
	private float DurationSteps;

	// Inspiration Scroll
	public int InspirationMinValue;
	public int InspirationMaxValue;
	public float InspirationValue;
	public float InspirationSmallestUnit;
	public Scrollbar scene_setup_inspiration_scroll;
	public HorizontalLayoutGroup scene_setup_inspiration_counter_hidden_layout;
	public HorizontalLayoutGroup scene_setup_inspiration_counter_gray_layout;
	public HorizontalLayoutGroup scene_setup_inspiration_counter_white_layout;
	public RectTransform scene_setup_inspiration_counter_hidden;
	public RectTransform scene_setup_inspiration_counter_gray;
	public RectTransform scene_setup_inspiration_counter_white;
	private float sidePaddingInspiration;
	/// <summary>
	/// Width of one inspiration cell, set by Inspiration_Scroll_Calculate from the hidden strip's
	/// width.
	/// </summary>
	private float cellWidthInspiration;
	private float LastInspirationValue;
	/// <summary>
	/// (Max - Min) / SmallestUnit + 1 cells; e.g. Min 2, Max 8, unit 0.5 gives 13.
	/// </summary>
	private float InspirationSteps;

	// Expiration Scroll
	public int ExpirationMinValue;
	public int ExpirationMaxValue;
	public float ExpirationValue;
	public float ExpirationSmallestUnit;


	public Scrollbar scene_setup_expiration_scroll;
	public HorizontalLayoutGroup scene_setup_expiration_counter_hidden_layout;
	public HorizontalLayoutGroup scene_setup_expiration_counter_gray_layout;
	public HorizontalLayoutGroup scene_setup_expiration_counter_white_layout;
	public RectTransform scene_setup_expiration_counter_hidden;
	public RectTransform scene_setup_expiration_counter_gray;
	public RectTransform scene_setup_expiration_counter_white;
	private float sidePaddingExpiration;
	private float cellWidthExpiration;
	private float LastExpirationValue;
	private float ExpirationSteps;


	public string PreferedMode = "EquilibreMode";

	// Audio Sound Effect
	public AudioSource audioClickCounter;
	public AudioSource audioClickButton;
	public AudioSource audioEquilibreMode;
	public AudioSource audioDing;
	public AudioSource audioDong;
	
	// Sound Settings
	public bool UISoundActivated = false;  
	public bool MusicActivated = false;
	public Toggle UISoundCheckbox;  
	public Toggle MusicCheckbox;
	public Image MusicCheckboxCheckmark;


	// Mode Training
	public bool TrainingMode = false;
	public Image pictoContainerTraining;
	public Sprite pictoTrainingSpriteDisabled;
	public Sprite pictoTrainingSpriteEnabled;

	public bool EquilibreMode = false;
	public Image pictoContainerEquilibre;
	public Sprite pictoEquilibreSpriteDisabled;
	public Sprite pictoEquilibreSpriteEnabled;
	/// <summary>
	/// checkMode compares the current values against these preset pairs with exact float equality,
	/// so a preset is recognised only when both values match exactly.
	/// </summary>
	public float EquilibreModeDefaultInspiration = 4.1f;
	public float EquilibreModeDefaultExpiration = 4.1f;

	public bool RelaxantMode = false;
	public Image pictoContainerRelaxant;
	public Sprite pictoRelaxantSpriteDisabled;
	public Sprite pictoRelaxantSpriteEnabled;
	public float RelaxantModeDefaultInspiration = 4.0f;
	public float RelaxantModeDefaultExpiration = 6.0f;

	public bool DynamisantMode = false;
	public Image pictoContainerDynamisant;
	public Sprite pictoDynamisantSpriteDisabled;
	public Sprite pictoDynamisantSpriteEnabled;
	public float DynamisantModeDefaultInspiration = 5.0f;
	public float DynamisantModeDefaultExpiration = 4.0f;

	public bool ManualMode = false;

	// Drag specific
	public float ClickDown;
	public float ClickUp;

	public bool beginDurationDrag;
	public bool endDurationDrag;

	public bool beginInspirationDrag;
	public bool endInspirationDrag;

	public bool beginExpirationDrag;
	public bool endExpirationDrag;

	public float beginDragXPos;

	/// <summary>
	/// Last value for which a click was played during a drag, so the counter clicks only when the
	/// dragged value changes cell.
	/// </summary>
	public float LastDurationTempValue;
	public float LastInspirationTempValue;
	public float LastExpirationTempValue;

	public string url = "http://www.spa-resort.example/";
	public string url_coherence_cardiaque = "http://www.coherenceinfo.com";
	public string url_exercise_end = "http://www.spa-resort.example/content/respirelax-en-pratique-la-voix";

	// Animation status flag
	public bool isMoving = false;
	/// <summary>
	/// Raised by Inspiration/Expiration_Scroll_Set while they move the hidden strip in code; the
	/// matching Scroll_Change methods return early while it is true, so that move isn't read back
	/// as a drag.
	/// </summary>
	public bool scrolling = false;

	/// <summary>
	/// When true the music pitch follows the current phase length, and checkMode leaves the music
	/// checkbox alone.
	/// </summary>
	public bool pitchMode;

	/// <summary>
	/// The starting pair newPitch 1 / lastPitch 0 is read by Respi_Barre_Play_Pause as "no pitch
	/// set yet".
	/// </summary>
	public float newPitch = 1.0f;
	public float lastPitch;
	public float doPitchDuration = 1.0f;

	/// <summary>
	/// Startup order matters: prefs must be loaded before the counters are positioned from them,
	/// and the canvas must be laid out before rect sizes are read for the bar and the cell widths.
	/// </summary>
	void Start(){
		
		// Define this object as a singleton for access in other objects
		instance = this;

		// Don't allow the screen to go to sleep while the app is running
		Screen.sleepTimeout = SleepTimeout.NeverSleep; 

		// Fonction can't turn based on app exec platform, it's just an help if you run test on PC plateform
		// if you want to see the fullpage option you have to test building apk directly in your phone
		if (Application.platform == RuntimePlatform.WindowsPlayer) {
			Screen.fullScreen = false;
		} else {			
			Screen.fullScreen = true;
		}
		
		// No recycling by default, safe mode on, only errors logged.
		DOTween.Init (false, true, LogBehaviour.ErrorsOnly);

		// Init Values in case of if the app is open for the firt time 
		// and found empty PlayerPrefs values
		initPreferedValues ();
		
		// Once parameters are set by user
		Canvas.ForceUpdateCanvases ();

		// Depending on screen resolution
		RespirationBar_Height = instance.RespirationBarRect.rect.height;
		// The offset is a fixed fraction of the bar height, rounded; e.g. a 500-unit bar gives
		// 45.77, rounded to 46.
		RespirationBar_Vertical_Offset = Mathf.RoundToInt (0.09154929f * RespirationBar_Height);

		// Calculate amplitude of swing
		RespirationBar_Move_Lenght = paddingBottomLimit - paddingTopLimit;
		
		// Needs the laid-out strip widths and the values loaded by initPreferedValues.
		initCounters ();
		// Re-runs the setup of whichever mode flag is already on, without the click sound.
		initMode ();

		// Init the bar respi to start position
		Respi_Barre_Init ();
	}
	
	/// <summary>
	/// Each frame refreshes the bar size, advances the animation and handles the Escape/back key.
	/// </summary>
	void Update(){			
		
		// Read every frame so the bar's vertical offset follows any change in its rect height.
		RespirationBar_Height = instance.RespirationBarRect.rect.height;
		RespirationBar_Vertical_Offset = Mathf.RoundToInt (0.09154929f * RespirationBar_Height);

		Respi_Barre_Update ();
		
		// Track Escape key event and exit app
		if (Input.GetKeyUp (KeyCode.Escape)) {

			if (Application.platform == RuntimePlatform.Android) {
				// On Android, Escape sends the current activity to the background through the
				// Unity player's Java activity instead of quitting.
				AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>( "currentActivity" );
				ca.Call<bool>("moveTaskToBack", true);
			}else{
				Application.Quit();
			}

		}
	}


	/* Scene Init Functions */
	public void initPreferedValues(){

		// On first run each missing key is seeded, from the inspector values for the three
		// durations and from fixed defaults for mode and sounds; existing keys are left alone.
		if (!PlayerPrefs.HasKey ("preferedDuration")) {
			PlayerPrefs.SetFloat ("preferedDuration", DurationValue);
			PlayerPrefs.Save ();
		}
		if (!PlayerPrefs.HasKey ("preferedInspiration")) {
			PlayerPrefs.SetFloat ("preferedInspiration", InspirationValue);
			PlayerPrefs.Save ();
		}
		if (!PlayerPrefs.HasKey ("preferedExpiration")) {
			PlayerPrefs.SetFloat ("preferedExpiration", ExpirationValue);
			PlayerPrefs.Save ();
		}
		if (!PlayerPrefs.HasKey ("preferedMode")) {
			PlayerPrefs.SetString ("preferedMode", "Equilibre");
			PlayerPrefs.Save ();
		}
		if (!PlayerPrefs.HasKey ("preferedUISound")) {
			PlayerPrefs.SetInt ("preferedUISound", 1);
			PlayerPrefs.Save ();
		}        
		if (!PlayerPrefs.HasKey ("preferedMusic")) {
			PlayerPrefs.SetInt ("preferedMusic", 1);
			PlayerPrefs.Save ();
		}

		// Values are always read back from prefs, so stored values win over the inspector ones.
		DurationValue = PlayerPrefs.GetFloat("preferedDuration");
		InspirationValue = PlayerPrefs.GetFloat("preferedInspiration");
		ExpirationValue = PlayerPrefs.GetFloat("preferedExpiration");

		// Calls the toggle in non-init mode, which runs the mode's full setup only if its flag is
		// still off; any click it plays depends on UISoundActivated, which is read from prefs only
		// below.
		if (PlayerPrefs.GetString ("preferedMode") == "Training") {
			toggleTrainingMode (false);
		}
		if (PlayerPrefs.GetString ("preferedMode") == "Equilibre") {
			toggleEquilibreMode (false);
		}
		if (PlayerPrefs.GetString ("preferedMode") == "Relaxant") {
			toggleRelaxantMode (false);
		}
		if (PlayerPrefs.GetString ("preferedMode") == "Dynamisant") {
			toggleDynamisantMode (false);
		}
		if (PlayerPrefs.GetInt ("preferedUISound") == 1) {
			UISoundActivated = true;
		} else {
			UISoundActivated = false;
		}
		if (PlayerPrefs.GetInt ("preferedMusic") == 1) {
			MusicActivated = true;
		} else {
			MusicActivated = false;
		}

        // Assigning isOn raises the Toggle's onValueChanged event when the state actually changes.
        instance.MusicCheckbox.isOn = MusicActivated;
        instance.UISoundCheckbox.isOn = UISoundActivated;

    }

	/// <summary>
	/// Each Calculate must run before its Set, because Set converts values to positions with the
	/// cell width and step count that Calculate computes.
	/// </summary>
	public void initCounters(){
		Duration_Scroll_Calculate ();
		Duration_Scroll_Set (DurationValue, true);
		
		Inspiration_Scroll_Calculate ();
		Inspiration_Scroll_Set (InspirationValue, true);
		
		Expiration_Scroll_Calculate ();
		Expiration_Scroll_Set (ExpirationValue, true);
	}

	/// <summary>
	/// Training is checked first; if it is on, its setup clears the other flags and the later
	/// toggles skip.
	/// </summary>
	public void initMode(){
		toggleTrainingMode (true);
		toggleEquilibreMode (true);
		toggleRelaxantMode (true);
		toggleDynamisantMode (true);
	}

	/* Main Menu */
	public void Menu_Toggle(bool set){
		
		PlayAudioClickButton ();
		
		instance.scene_main_menu_panel.SetActive(set);
		instance.scene_main_outside_menu_panel.SetActive(set);

		// Opening the menu pauses a running session; closing it does not resume.
		if (set) {
			if (PlayStatus) {
				toggle_RespiBar_Play_Pause ();
			}
		}
	}

	/// <summary>
	/// Shows the exercise panel, hides the setup, guide and menu panels, and puts the session back
	/// at its start in a paused state.
	/// </summary>
	public void display_Respirelax_page(bool playSound = true){

		if (playSound)
			PlayAudioClickButton ();

		instance.Respirelax_main_panel.SetActive(true);
		instance.Setup_panel.SetActive(false);
		instance.Guide_Utilisation_scroll_view.SetActive(false);

		instance.scene_main_menu_panel.SetActive(false);
		instance.menu_button.interactable = true;
		instance.scene_main_outside_menu_panel.SetActive (false);

		// reset sphere to begin
		Respi_Barre_Init ();
		// Restores LastingDuration to the full duration and the counter text to "N : 00".
		Duration_Scroll_Set (DurationValue, false);

		// Pauses only if playing, so the page always ends up paused.
		if (PlayStatus)  {
			toggle_RespiBar_Play_Pause ();
		}

		// Stops the music outright after the pause, so the next play starts the track from the
		// beginning.
		audioEquilibreMode.Stop ();
	}

	/// <summary>
	/// Shows the setup panel and hides the exercise, guide and menu panels; the session keeps its
	/// play state.
	/// </summary>
	public void display_Setup_page(bool playSound = true){

		if (playSound)
			PlayAudioClickButton ();

		instance.Respirelax_main_panel.SetActive(false);
		instance.Setup_panel.SetActive(true);
		instance.Guide_Utilisation_scroll_view.SetActive(false);
		
		instance.scene_main_menu_panel.SetActive(false);
		instance.menu_button.interactable = true;
		instance.scene_main_outside_menu_panel.SetActive (false);
	}

	/// <summary>
	/// Same as the setup page, but shows the guide scroll view.
	/// </summary>
	public void display_Guide_page(bool playSound = true){

		if (playSound)
			PlayAudioClickButton ();

		instance.Respirelax_main_panel.SetActive(false);
		instance.Setup_panel.SetActive(false);
		instance.Guide_Utilisation_scroll_view.SetActive(true);

		instance.scene_main_menu_panel.SetActive(false);
		instance.menu_button.interactable = true;
		instance.scene_main_outside_menu_panel.SetActive (false);
	}

	/* Duration */
	public void Duration_Scroll_Calculate(){

		// The gray and white strips get the hidden strip's padding so all three share the same
		// cell layout.
		RectOffset padding = new RectOffset(instance.scene_setup_duration_counter_hidden_layout.padding.left, instance.scene_setup_duration_counter_hidden_layout.padding.right, instance.scene_setup_duration_counter_hidden_layout.padding.top, instance.scene_setup_duration_counter_hidden_layout.padding.bottom);
		instance.scene_setup_duration_counter_gray_layout.padding = padding;
		instance.scene_setup_duration_counter_white_layout.padding = padding;

		sidePaddingDuration = instance.scene_setup_duration_counter_hidden_layout.padding.left + instance.scene_setup_duration_counter_hidden_layout.padding.right;
		// Counts whole minutes only; DurationSmallestUnit does not enter the step count.
		DurationSteps = DurationMaxValue - DurationMinValue + 1;

		// E.g. a 1520-wide strip with 20 of side padding and 30 steps gives cells 50 wide.
		cellWidthDuration = (instance.scene_setup_duration_counter_hidden.rect.width - sidePaddingDuration) / DurationSteps;
	}
	
	/// <summary>
	/// Reacts to movement of the hidden duration strip: the visible strips follow it, a click plays
	/// when the snapped value changes cell, and when the end-drag flag is set the value is
	/// committed.
	/// </summary>
	public void Duration_Scroll_Change(bool init = false){
		
		if (init) 
			return;

		Vector3 V3_hidden;
		V3_hidden = instance.scene_setup_duration_counter_hidden.localPosition;
		// The gray and white strips copy the raw, unsnapped position so they track the finger
		// exactly during the drag.
		instance.scene_setup_duration_counter_gray.localPosition = V3_hidden;
		instance.scene_setup_duration_counter_white.localPosition = V3_hidden;

		// Snaps the drag position down to a whole cell and clamps it to the strip's range; the
		// upper bound is where the conversion to minutes gives DurationMinValue.
		V3_hidden.x = Mathf.Clamp (V3_hidden.x - (V3_hidden.x % cellWidthDuration), -(DurationSteps / 2 + 1) * cellWidthDuration, DurationSteps / 2 * cellWidthDuration);      

		// Value from position is Steps/2 + 1 - x/cell * unit. With 30 steps, cell 50 and unit 1, a
		// snapped x of 100 gives 16 - 2 = 14 minutes, clamped to Min..Max.
		if (Mathf.Abs (V3_hidden.x / cellWidthDuration * DurationSmallestUnit + DurationSteps / 2 - 1) + DurationValue != DurationMaxValue) {
			float tempDurationValue = -(V3_hidden.x / cellWidthDuration) * DurationSmallestUnit + DurationSteps / 2 + 1;
			tempDurationValue = Mathf.Clamp (tempDurationValue, DurationMinValue, DurationMaxValue);
			if (!init && tempDurationValue != LastDurationTempValue) {
				PlayAudioClickCounter ();
				LastDurationTempValue = tempDurationValue;
			}
		}			

		// Commits the value from the snapped position and animates the strips onto that cell; the
		// flag is cleared first so the commit happens once per drag.
		if (endDurationDrag || init) {
			endDurationDrag = false;
			
			if (Mathf.Abs (V3_hidden.x / cellWidthDuration * DurationSmallestUnit + DurationSteps / 2 - 1) + DurationValue != DurationMaxValue) {
				DurationValue = -(V3_hidden.x / cellWidthDuration) * DurationSmallestUnit + DurationSteps / 2 + 1;
				DurationValue = Mathf.Clamp (DurationValue, DurationMinValue, DurationMaxValue);
				Duration_Scroll_Set (DurationValue, false);
			} else {
				Duration_Scroll_Set (DurationValue, false);
			}            

		}
	}

	/// <summary>
	/// Sets the duration in minutes, saves it, resets the countdown and text, and tweens the
	/// visible strips to the matching cell.
	/// </summary>
	public void Duration_Scroll_Set(float duration, bool init = false){
		
		DurationValue = duration;
		// Resetting LastingDuration here is what restarts the countdown whenever the duration is
		// set, including at session end.
		LastingDuration = DurationValue * 60.0f;
		PlayerPrefs.SetFloat("preferedDuration", DurationValue);
		PlayerPrefs.Save ();
		DurationCounter.GetComponent<Text> ().text = DurationValue.ToString () + " : 00";

		Vector3 V3_hidden = instance.scene_setup_duration_counter_hidden.localPosition;
		// Inverse of the drag formula: with 30 steps and cell 50, duration 10 gives -(10 - 15 - 1)
		// * 50 = 300, and duration 16 gives 0, the strip's centre.
		V3_hidden.x = -(duration - DurationSteps / 2 - 1) * cellWidthDuration;

		instance.scene_setup_duration_counter_gray.transform.DOLocalMoveX (V3_hidden.x, 1f).SetEase (Ease.OutQuint, 1.35f);
		// The hidden strip jumps to the target only when the white strip's one-second tween
		// completes, so the two stay in sync.
		instance.scene_setup_duration_counter_white.transform.DOLocalMoveX (V3_hidden.x, 1f).SetEase (Ease.OutQuint, 1.35f).OnStepComplete (() => {
			instance.scene_setup_duration_counter_hidden.localPosition = V3_hidden;
		});
              
		if (LastDurationValue != duration) {
			LastDurationValue = duration;
		}
	}

	/* Inspiration */
	public void Inspiration_Scroll_Calculate(){

		RectOffset padding = new RectOffset(instance.scene_setup_inspiration_counter_hidden_layout.padding.left, instance.scene_setup_inspiration_counter_hidden_layout.padding.right, instance.scene_setup_inspiration_counter_hidden_layout.padding.top, instance.scene_setup_inspiration_counter_hidden_layout.padding.bottom);
		instance.scene_setup_inspiration_counter_gray_layout.padding = padding;
		instance.scene_setup_inspiration_counter_white_layout.padding = padding;

		sidePaddingInspiration = instance.scene_setup_inspiration_counter_hidden_layout.padding.left + instance.scene_setup_inspiration_counter_hidden_layout.padding.right;
		// Unlike duration, the step count is divided by the smallest unit, so each cell is one
		// unit (e.g. 0.5) rather than one whole second.
		InspirationSteps = (InspirationMaxValue - InspirationMinValue) / InspirationSmallestUnit + 1;

		cellWidthInspiration = (instance.scene_setup_inspiration_counter_hidden.rect.width - sidePaddingInspiration) / InspirationSteps;
	}

	/// <summary>
	/// Completes and kills all running tweens first, so a pending strip animation finishes before
	/// the new one starts.
	/// </summary>
	public void Duration_Click(float value){
		DOTween.KillAll (true);
		Duration_Scroll_Set (value);
	}

	/// <summary>
	/// Sets the value directly, without completing running tweens.
	/// </summary>
	public void Inspiration_Click(float value){
		Inspiration_Scroll_Set (value);
	}

	public void Expiration_Click(float value){
		Expiration_Scroll_Set (value);
	}

	/// <summary>
	/// Same drag handling as duration, but returns while scrolling is true, and the value formula
	/// has no +1: value = Steps/2 - x/cell * unit.
	/// </summary>
	public void Inspiration_Scroll_Change(bool init = false){

		if (init || scrolling) 
			return;

		Vector3 V3_hidden;
		V3_hidden = instance.scene_setup_inspiration_counter_hidden.localPosition;

		instance.scene_setup_inspiration_counter_gray.localPosition = V3_hidden;
		instance.scene_setup_inspiration_counter_white.localPosition = V3_hidden;

		V3_hidden.x = Mathf.Clamp (V3_hidden.x - (V3_hidden.x % cellWidthInspiration), -(InspirationSteps / 2 + 1) * cellWidthInspiration, InspirationSteps / 2 * cellWidthInspiration);

		if (Mathf.Abs (V3_hidden.x / cellWidthInspiration * InspirationSmallestUnit + InspirationSteps / 2) + InspirationValue != InspirationMaxValue) {
			// With 13 steps, unit 0.5 and cell 40, an x of 200 gives 6.5 - 200 * 0.5 / 40 = 4.0.
			float tempInspirationValue = -(V3_hidden.x / cellWidthInspiration) * InspirationSmallestUnit + InspirationSteps / 2;
			tempInspirationValue = Mathf.Clamp (tempInspirationValue, InspirationMinValue, InspirationMaxValue);
			if (!init && tempInspirationValue != LastInspirationTempValue) {
				PlayAudioClickCounter ();
				LastInspirationTempValue = tempInspirationValue;
			}
      	}

		if (endInspirationDrag) {
			endInspirationDrag = false;
			
			if (Mathf.Abs (V3_hidden.x / cellWidthInspiration * InspirationSmallestUnit + InspirationSteps / 2) + InspirationValue != InspirationMaxValue) {
				InspirationValue = -(V3_hidden.x / cellWidthInspiration) * InspirationSmallestUnit + InspirationSteps / 2;
				InspirationValue = Mathf.Clamp (InspirationValue, InspirationMinValue, InspirationMaxValue);
				Inspiration_Scroll_Set (InspirationValue, false);
			} else {
				Inspiration_Scroll_Set (InspirationValue, false);
			}
		}
	}

	/// <summary>
	/// Saves the inspiration value, moves all three strips to its cell, then re-evaluates which
	/// preset matches.
	/// </summary>
	public void Inspiration_Scroll_Set(float inspiration, bool init = false){
		
		InspirationValue = inspiration;
		PlayerPrefs.SetFloat("preferedInspiration", InspirationValue);
		PlayerPrefs.Save ();

		Vector3 V3_hidden = instance.scene_setup_inspiration_counter_hidden.localPosition;
		// Both branches compute (Steps/2 - value) / unit * cell; e.g. 13 steps, unit 0.5, cell 40
		// and value 4 give (6.5 - 4) / 0.5 * 40 = 200.
		if (inspiration <= InspirationSteps / 2) {
			V3_hidden.x = ((InspirationSteps / 2) - inspiration) / InspirationSmallestUnit * cellWidthInspiration;
		} else {
			V3_hidden.x = -(inspiration - (InspirationSteps / 2)) / InspirationSmallestUnit * cellWidthInspiration;
		}
		instance.scene_setup_inspiration_counter_gray.transform.DOLocalMoveX (V3_hidden.x, 1f).SetEase (Ease.OutQuint, 1.35f);
		instance.scene_setup_inspiration_counter_white.transform.DOLocalMoveX (V3_hidden.x, 1f).SetEase (Ease.OutQuint, 1.35f);

		// Set before the hidden-strip move and cleared in its completion callback, so the
		// resulting change event is ignored.
		scrolling = true;
		instance.scene_setup_inspiration_counter_hidden.transform.DOLocalMoveX (V3_hidden.x, 0).SetEase (Ease.OutQuint, 0.0f).OnStepComplete (() => {
			scrolling = false;
			instance.scene_setup_inspiration_counter_hidden.localPosition = V3_hidden;
		});
              
		if (LastInspirationValue != inspiration) {
			LastInspirationValue = inspiration;
		}

	    // Runs on every set, including the preset setters' own calls, so preset flags and icons
	    // follow the current values.
	    checkMode () ;
	}

	/* Expiration */
	public void Expiration_Scroll_Calculate(){

		// Copies the hidden strip's padding to the visible strips and computes the expiration step
		// count and cell width, as for inspiration.
		RectOffset padding = new RectOffset(instance.scene_setup_expiration_counter_hidden_layout.padding.left, instance.scene_setup_expiration_counter_hidden_layout.padding.right, instance.scene_setup_expiration_counter_hidden_layout.padding.top, instance.scene_setup_expiration_counter_hidden_layout.padding.bottom);
		instance.scene_setup_expiration_counter_gray_layout.padding = padding;
		instance.scene_setup_expiration_counter_white_layout.padding = padding;

		sidePaddingExpiration = instance.scene_setup_expiration_counter_hidden_layout.padding.left + instance.scene_setup_expiration_counter_hidden_layout.padding.right;
		ExpirationSteps = (ExpirationMaxValue - ExpirationMinValue) / ExpirationSmallestUnit + 1;

		cellWidthExpiration = (instance.scene_setup_expiration_counter_hidden.rect.width - sidePaddingExpiration) / ExpirationSteps;
	}

	/// <summary>
	/// Mirror of Inspiration_Scroll_Change for the expiration strips, with the same scrolling guard
	/// and formula.
	/// </summary>
	public void Expiration_Scroll_Change(bool init = false){

		if (init || scrolling) 
			return;

		Vector3 V3_hidden;
		V3_hidden = instance.scene_setup_expiration_counter_hidden.localPosition;
		instance.scene_setup_expiration_counter_gray.localPosition = V3_hidden;
		instance.scene_setup_expiration_counter_white.localPosition = V3_hidden;
		V3_hidden.x = Mathf.Clamp (V3_hidden.x - (V3_hidden.x % cellWidthExpiration), -(ExpirationSteps / 2 + 1) * cellWidthExpiration, ExpirationSteps / 2 * cellWidthExpiration);
		if (Mathf.Abs (V3_hidden.x / cellWidthExpiration * ExpirationSmallestUnit + ExpirationSteps / 2) + ExpirationValue != ExpirationMaxValue) {
			float tempExpirationValue = -(V3_hidden.x / cellWidthExpiration) * ExpirationSmallestUnit + ExpirationSteps / 2;
			tempExpirationValue = Mathf.Clamp (tempExpirationValue, ExpirationMinValue, ExpirationMaxValue);
			if (!init && tempExpirationValue != LastExpirationTempValue) {
				PlayAudioClickCounter ();
				LastExpirationTempValue = tempExpirationValue;
			}
      	}
      
		if (endExpirationDrag) {
			endExpirationDrag = false;
			
			if (Mathf.Abs (V3_hidden.x / cellWidthExpiration * ExpirationSmallestUnit + ExpirationSteps / 2) + ExpirationValue != ExpirationMaxValue) {
				ExpirationValue = -(V3_hidden.x / cellWidthExpiration) * ExpirationSmallestUnit + ExpirationSteps / 2;
				ExpirationValue = Mathf.Clamp (ExpirationValue, ExpirationMinValue, ExpirationMaxValue);
				Expiration_Scroll_Set (ExpirationValue, false);
			} else {
				Expiration_Scroll_Set (ExpirationValue, false);				
			}

		}
	}

	/// <summary>
	/// Mirror of Inspiration_Scroll_Set: saves the expiration value, moves the strips, then calls
	/// checkMode.
	/// </summary>
	public void Expiration_Scroll_Set(float expiration, bool init = false){

		ExpirationValue = expiration;
		PlayerPrefs.SetFloat("preferedExpiration", ExpirationValue);
		PlayerPrefs.Save ();

		Vector3 V3_hidden = instance.scene_setup_expiration_counter_hidden.localPosition;
		if (expiration <= ExpirationSteps / 2) {
			V3_hidden.x = ((ExpirationSteps / 2) - expiration) / ExpirationSmallestUnit * cellWidthExpiration;
		} else {
			V3_hidden.x = -(expiration - (ExpirationSteps / 2)) / ExpirationSmallestUnit * cellWidthExpiration;
		}
		instance.scene_setup_expiration_counter_gray.transform.DOLocalMoveX (V3_hidden.x, 1f).SetEase (Ease.OutQuint, 1.35f);
		instance.scene_setup_expiration_counter_white.transform.DOLocalMoveX (V3_hidden.x, 1f).SetEase (Ease.OutQuint, 1.35f);

		scrolling = true;
		instance.scene_setup_expiration_counter_hidden.transform.DOLocalMoveX (V3_hidden.x, 0).SetEase (Ease.OutQuint, 0.0f).OnStepComplete (() => {
			scrolling = false;
			instance.scene_setup_expiration_counter_hidden.localPosition = V3_hidden;
		});

		if (LastExpirationValue != expiration) {
			LastExpirationValue = expiration;
		}

	    checkMode () ;
	}

	/// <summary>
	/// Outside Training, turns on the icon and flag of every preset whose pair equals the current
	/// values and counts the misses; it never clears a flag itself, only through setManualMode when
	/// all three miss.
	/// </summary>
	public void checkMode(){

		int count = 0;			
		if (!TrainingMode) {
			// Unless pitchMode is on, the music checkbox is usable only while the values equal the
			// Equilibre pair.
			if (InspirationValue != EquilibreModeDefaultInspiration || ExpirationValue != EquilibreModeDefaultExpiration) {
				count++;
				if (!pitchMode) {
					MusicCheckbox.interactable = false;
					MusicCheckboxCheckmark.enabled = false;
				}
			} else {
				pictoContainerEquilibre.sprite = pictoEquilibreSpriteEnabled;
				EquilibreMode = true;
				if (!pitchMode) {
					MusicCheckbox.interactable = true;
					MusicCheckboxCheckmark.enabled = true;
				}
			}
			if (InspirationValue != RelaxantModeDefaultInspiration || ExpirationValue != RelaxantModeDefaultExpiration) {
				count++;
			} else {
				pictoContainerRelaxant.sprite = pictoRelaxantSpriteEnabled;
				RelaxantMode = true;
			}
			if (InspirationValue != DynamisantModeDefaultInspiration || ExpirationValue != DynamisantModeDefaultExpiration) {
				count++;
			} else {
				pictoContainerDynamisant.sprite = pictoDynamisantSpriteEnabled;
				DynamisantMode = true;
			}
			// All three presets missed; e.g. 4.0/6.0 matches Relaxant, so count stays 2 and no
			// reset happens.
			if (count == 3) {
				setManualMode (true);
			}
		}
	}

	/// <summary>
	/// Turns off all four modes and their icons; the argument is not used.
	/// </summary>
	public void setManualMode(bool set){
		setEquilibreMode(false);
		setRelaxantMode(false);
		setDynamisantMode(false);
		setTrainingMode(false);
	}

	/* Audio Trigger */
	public void PlayAudioClickCounter(){
		// Skips the play while the clip is already sounding, so rapid scroll ticks don't restart
		// it.
		if (UISoundActivated) {
			if (! audioClickCounter.isPlaying)
				audioClickCounter.Play ();
		}
	}

	/// <summary>
	/// Same rule for the button click clip.
	/// </summary>
	public void PlayAudioClickButton(){
		if (UISoundActivated) {
			if (! audioClickButton.isPlaying)
				audioClickButton.Play ();
		}
	}

	/* Mode Training */
	public void toggleTrainingMode(bool init = false){
		// A user tap (init false) skips when the mode is already on, so tapping the active mode
		// does nothing; at init it runs only when the flag is already on.
		bool skip;

		if (init) {
			skip = !TrainingMode;
		} else {
			skip = TrainingMode;
		}

		if (!skip) {

			if (!init)
				PlayAudioClickButton ();

			setTrainingMode(true);
			setEquilibreMode(false);
			setRelaxantMode(false);
			setDynamisantMode(false);
			setManualSetupPanel(false);

			if (!init)
				TrainingMode = true;

			// Set directly rather than through the Scroll_Set methods, so the strips and prefs
			// keep their previous values; Respi_Barre_Update then ramps these from 2 s while
			// playing.
			InspirationValue = 2.0f;
			ExpirationValue = 2.0f;

			// Training sessions use a fixed 10-minute duration, saved like a user choice.
			Duration_Scroll_Set (10);
		}
	}
	
	/// <summary>
	/// Only the enabled path saves the mode and locks the music checkbox; disabling just swaps the
	/// icon and clears the flag.
	/// </summary>
	public void setTrainingMode(bool set){
		
		if (set) {
			pictoContainerTraining.sprite = pictoTrainingSpriteEnabled;
			MusicCheckbox.interactable = false;
			MusicCheckboxCheckmark.enabled = false;
			PlayerPrefs.SetString("preferedMode", "Training");
			PlayerPrefs.Save ();
		} else {
			pictoContainerTraining.sprite = pictoTrainingSpriteDisabled;
		}

		TrainingMode = set;
	}

	/* Mode Equilibre */
	public void toggleEquilibreMode(bool init = false){
		// Same skip rule as toggleTrainingMode.
		bool skip;

		if (init) {
			skip = !EquilibreMode;
		} else {
			skip = EquilibreMode;
		}

		if (!skip) {
			if (!init)
				PlayAudioClickButton ();
			
			setTrainingMode(false);
			setEquilibreMode(true);
			setRelaxantMode(false);
			setDynamisantMode(false);
			setManualSetupPanel(true);

			if (!init)
				EquilibreMode = true;
		}
	}

	/// <summary>
	/// Applies the Equilibre pair to both strips, unlocks the music checkbox and saves the mode.
	/// </summary>
	public void setEquilibreMode(bool set){
		
		if (set) {
			pictoContainerEquilibre.sprite = pictoEquilibreSpriteEnabled;

			// UI sound is switched off around the two setter calls and turned back on afterwards
			// only if it was on before.
			bool tempUISoundActivated = false;
			if (UISoundActivated) {
				UISoundActivated = false;
				tempUISoundActivated = true;
			}
			// The inspiration set runs checkMode while expiration still holds its old value, which
			// can reset every mode; the expiration set then matches the pair again, and the final
			// assignment below leaves the flag on.
			Inspiration_Scroll_Set (EquilibreModeDefaultInspiration);
			Expiration_Scroll_Set (EquilibreModeDefaultExpiration);		
			if (tempUISoundActivated) {
				UISoundActivated = true;
			}

			MusicCheckbox.interactable = true;
			// The checkmark shows the stored music preference rather than being forced on.
			MusicCheckboxCheckmark.enabled = MusicActivated;
			
			PlayerPrefs.SetString("preferedMode", "Equilibre");
			PlayerPrefs.Save ();
		} else {
			pictoContainerEquilibre.sprite = pictoEquilibreSpriteDisabled;
		}

		EquilibreMode = set;
	}

	/* Mode Relaxant */
	public void toggleRelaxantMode(bool init = false){
		// Same skip rule as toggleTrainingMode.
		bool skip;

		if (init) {
			skip = !RelaxantMode;
		} else {
			skip = RelaxantMode;
		}

		if (!skip) {
			if (!init)
				PlayAudioClickButton ();

			setTrainingMode(false);
			setEquilibreMode(false);
			setRelaxantMode(true);
			setDynamisantMode(false);
			setManualSetupPanel(true);

			if (!init)
				RelaxantMode = true;
		}
	}
	
	/// <summary>
	/// Applies the Relaxant pair to both strips, locks the music checkbox and saves the mode.
	/// </summary>
	public void setRelaxantMode(bool set){
		
		if (set) {
			pictoContainerRelaxant.sprite = pictoRelaxantSpriteEnabled;

			bool tempUISoundActivated = false;
			if (UISoundActivated) {
				UISoundActivated = false;
				tempUISoundActivated = true;
			}
			Inspiration_Scroll_Set (RelaxantModeDefaultInspiration);
			Expiration_Scroll_Set (RelaxantModeDefaultExpiration);
			if (tempUISoundActivated) {
				UISoundActivated = true;
			}
			MusicCheckbox.interactable = false;
			MusicCheckboxCheckmark.enabled = false;
			PlayerPrefs.SetString("preferedMode", "Relaxant");
			PlayerPrefs.Save ();
		} else {
			pictoContainerRelaxant.sprite = pictoRelaxantSpriteDisabled;
		}

		RelaxantMode = set;
	}

	/* Mode Dynamisant */
	public void toggleDynamisantMode(bool init = false){
		bool skip;

		if (init) {
			skip = !DynamisantMode;
		} else {
			skip = DynamisantMode;
		}

		if (!skip) {
			if (!init)
				PlayAudioClickButton ();

			setTrainingMode(false);			
			setEquilibreMode(false);
			setRelaxantMode(false);
			setDynamisantMode(true);
			setManualSetupPanel(true);

			if (!init)
				DynamisantMode = true;
		}
	}
	
	/// <summary>
	/// Applies the Dynamisant pair to both strips, locks the music checkbox and saves the mode.
	/// </summary>
	public void setDynamisantMode(bool set){
		
		if (set) {
			pictoContainerDynamisant.sprite = pictoDynamisantSpriteEnabled;

			bool tempUISoundActivated = false;
			if (UISoundActivated) {
				UISoundActivated = false;
				tempUISoundActivated = true;
			}
			Inspiration_Scroll_Set (DynamisantModeDefaultInspiration);
			Expiration_Scroll_Set (DynamisantModeDefaultExpiration);
			if (tempUISoundActivated) {
				UISoundActivated = true;
			}
			MusicCheckbox.interactable = false;
			MusicCheckboxCheckmark.enabled = false;
			PlayerPrefs.SetString("preferedMode", "Dynamisant");
			PlayerPrefs.Save ();
		} else {
			pictoContainerDynamisant.sprite = pictoDynamisantSpriteDisabled;
		}

		DynamisantMode = set;
	}

	/* Settings */
	public void toggleUISound(){
		
		// The click plays only after the new state is read, so switching sound on is audible and
		// switching it off is silent.
		UISoundActivated = instance.UISoundCheckbox.isOn;
		if (UISoundActivated == true)
			PlayAudioClickButton ();

		if (UISoundActivated == true) {
			PlayerPrefs.SetInt("preferedUISound", 1);
		} else {
			PlayerPrefs.SetInt("preferedUISound", 0);
		}
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Here the click uses the current UI sound setting before the music state is read from the
	/// checkbox.
	/// </summary>
	public void toggleMusic(){
		if (UISoundActivated == true)
			PlayAudioClickButton ();
		
		MusicActivated = instance.MusicCheckbox.isOn;

		if (MusicActivated == true) 
			PlayerPrefs.SetInt ("preferedMusic", 1);
		 else 
			PlayerPrefs.SetInt ("preferedMusic", 0);

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Shows or hides the three manual setup panels together; every preset shows them and Training
	/// hides them.
	/// </summary>
	public void setManualSetupPanel(bool set){
		instance.Manual_Setup_Header_Panel.SetActive (set);
		instance.Manual_Setup_Inspiration_Panel.SetActive (set);
		instance.Manual_Setup_Expiration_Panel.SetActive (set);
	}

	/// <summary>
	/// Plays the click first, then opens the URL with Application.OpenURL; the two methods below
	/// follow the same pattern.
	/// </summary>
	public void goto_WebSite(bool playSound = true){
		if (playSound)
			PlayAudioClickButton ();
		Application.OpenURL(url);
	}

	public void goto_CoherenceCardiaqueWebSiter(bool playSound = true){
		if (playSound)
			PlayAudioClickButton ();
		Application.OpenURL(url_coherence_cardiaque);
	}

	public void goto_EndExerciceWebPage(bool playSound = true){
		if (playSound)
			PlayAudioClickButton ();
		Application.OpenURL(url_exercise_end);
	}

	/* Reaspiration Bar Functions */
	public void Respi_Barre_Init(){
		RectOffset padding;

		// Resetting the phase to 0 puts the bar at the full swing offset; RespiDirection is not
		// reset here.
		Respi_Cos_X = 0.0f;
		// cos(0) = 1, so the offset is the whole swing, e.g. 904; with a vertical offset of 46 the
		// top padding is 858 and the bottom -858.
		int Bar_Position_Offset = Mathf.RoundToInt((Mathf.Cos (Respi_Cos_X) + 1 ) * 0.5f	* RespirationBar_Move_Lenght);

		padding = new RectOffset (RespirationBarMask_VerticalLayoutGroup.padding.left,
									RespirationBarMask_VerticalLayoutGroup.padding.right,
									Bar_Position_Offset - Mathf.RoundToInt(RespirationBar_Vertical_Offset),
									-(Bar_Position_Offset - Mathf.RoundToInt(RespirationBar_Vertical_Offset))
		                ) ;

		// Written directly because RespiBar_Display skips the padding while paused, so the reset
		// must be visible even when paused.
		RespirationBarMask_VerticalLayoutGroup.padding = padding;

		// Also lets the direction check run at phase 0: if expiration was active, it flips back to
		// inspiration and plays the ding.
		RespiBar_Display ();
	}

	/// <summary>
	/// Per-frame step while playing: Training ramp, phase advance, pitch tracking, countdown, end
	/// of session, then redraw.
	/// </summary>
	public void Respi_Barre_Update(){

		if (!PlayStatus) 
			return;
		
		if (TrainingMode) {
			// Both phases ramp from 2 s to 5 s over the session; with 10 minutes, after 300 s each
			// is 2 + 3 * 300 / 600 = 3.5 s.
			float elapsed = Time.time - Respi_Play_Time;

			InspirationValue = 2.0f + 3.0f * elapsed / (DurationValue * 60.0f);
			ExpirationValue = 2.0f + 3.0f * elapsed / (DurationValue * 60.0f);
		}

		if (RespiDirection == 1.0f) {    
			// Adds PI per InspirationValue seconds, so half a cosine cycle takes the phase length;
			// at 4 s and 60 fps each frame adds about 0.0131.
			Respi_Cos_X = Respi_Cos_X + (Mathf.PI / InspirationValue * Time.deltaTime);

			if (pitchMode) {
				// Pitch is the preset length divided by the current one, so a longer phase plays
				// slower; it tweens over half the phase and only when the value changes.
				newPitch = EquilibreModeDefaultInspiration / InspirationValue;
				if (newPitch != lastPitch) {
					audioEquilibreMode.DOPitch (newPitch, InspirationValue / 2);
					lastPitch = newPitch;
				}
			}
		} else {       
			Respi_Cos_X = Respi_Cos_X + (Mathf.PI / ExpirationValue * Time.deltaTime);

			if (pitchMode) {
				newPitch = EquilibreModeDefaultExpiration / ExpirationValue;
				if (newPitch != lastPitch) {
					audioEquilibreMode.DOPitch (newPitch, ExpirationValue / 2);
					lastPitch = newPitch;
				}
			}
		}       

		// Scaled by timeScale, so the countdown stops when time is frozen.
		LastingDuration = LastingDuration - Time.deltaTime * Time.timeScale;
		instance.DurationCounter.GetComponent<Text> ().text = Time_to_Str_Min_Sec_2 (LastingDuration);

		// On reaching zero the session pauses, the bar returns to its start, and the duration
		// reset refills LastingDuration and the "N : 00" text.
		if (LastingDuration <= 0) {
			Respi_Barre_Play_Pause(false);
			Respi_Barre_Init();
			Duration_Scroll_Set(DurationValue);
		}

		RespiBar_Display ();
	}

	/// <summary>
	/// Computes the bar padding from the phase, flips the breathing direction with a ding or dong
	/// near each turning point, and applies the padding only while playing.
	/// </summary>
	public void RespiBar_Display(){
		
		// (cos + 1) / 2 maps the phase to 0..1 of the swing; at phase PI/2 the offset is 452 of
		// 904.
		int Bar_Position_Offset = Mathf.RoundToInt((Mathf.Cos (Respi_Cos_X) + 1 ) * 0.5f	* RespirationBar_Move_Lenght);
		
		RectOffset padding = new RectOffset (RespirationBarMask_VerticalLayoutGroup.padding.left, RespirationBarMask_VerticalLayoutGroup.padding.right,
		                                     Bar_Position_Offset - Mathf.RoundToInt(RespirationBar_Vertical_Offset),
		                                     -(Bar_Position_Offset - Mathf.RoundToInt(RespirationBar_Vertical_Offset)));

		
		// cos(x) - cos(x + 0.5) has the sign of sin(x + 0.25), so each flip fires about 0.25 rad
		// before the turn: to expiration (dong) near PI - 0.25 and to inspiration (ding) near 2*PI
		// - 0.25.
		if (Mathf.Cos (Respi_Cos_X) > 0) { 
			if (RespiDirection == -1.0f && (Mathf.Cos (Respi_Cos_X) > Mathf.Cos (Respi_Cos_X + 0.5f))) {
				RespiDirection = 1.0f;
				playDing ();
			}
		} else {
			if (RespiDirection == 1.0f && (Mathf.Cos (Respi_Cos_X) < Mathf.Cos (Respi_Cos_X + 0.5f))) {
				RespiDirection = -1.0f;
				playDong ();
			}
		}	

		// While paused the padding is left untouched, so the bar stays frozen where it was.
		if (PlayStatus)
			RespirationBarMask_VerticalLayoutGroup.padding = padding;
	}
	
	/// <summary>
	/// Sets the play state and button icons; the music call below toggles the track on both play
	/// and pause.
	/// </summary>
	public void Respi_Barre_Play_Pause(bool status){
		
		setPlayStatus(status);

		if (status) {
			Respi_Play_Time = Time.time;
			
			// On the first play ever, the pitch is set at once from the expiration pair instead of
			// being tweened.
			if (newPitch == 1 && lastPitch == 0) {
				newPitch = EquilibreModeDefaultExpiration / ExpirationValue;
				if (newPitch != lastPitch) {
					audioEquilibreMode.pitch = newPitch;
					lastPitch = newPitch;
				}
			}
			
			// playMusic plays when silent and pauses when sounding, so play and pause each flip
			// it; this stays in step only while the calls keep alternating.
			if (EquilibreMode) {
				playMusic ();
			} else {
				if (pitchMode) {
					playMusic ();
				}
			}
		} else {
			if (EquilibreMode) {
				playMusic ();
			} else {
				if (pitchMode) {
					playMusic ();
				}
			}
		}
	}

	/// <summary>
	/// Shows the pause icon on both play buttons while playing and the play icon while paused, then
	/// stores the state.
	/// </summary>
	public void setPlayStatus(bool set){

		if (set) {
			instance.setupPlayButtonImage.sprite = pictoPlaySpritePause;
			instance.respirelaxPlayButtonImage.sprite = pictoPlaySpritePause;
		} else {
			instance.setupPlayButtonImage.sprite = pictoPlaySpritePlay;
			instance.respirelaxPlayButtonImage.sprite = pictoPlaySpritePlay;
		}

		PlayStatus = set;
	}

	/// <summary>
	/// Flips the state and applies it; setPlayStatus stores it again.
	/// </summary>
	public void toggle_RespiBar_Play_Pause(){

		PlayStatus = !PlayStatus;
		Respi_Barre_Play_Pause (PlayStatus);
	}

	/// <summary>
	/// The page switch pauses and resets, so the toggle that follows always starts a fresh session.
	/// </summary>
	public void toggle_RespiBar_Play_Pause_InSetup(){
		
		display_Respirelax_page()	;
		
		toggle_RespiBar_Play_Pause ();
	}

	/* Play Music and Sound Function */
	public void playMusic(){

		// Does nothing while music is off in the settings; otherwise plays if silent and pauses if
		// sounding.
		if (MusicActivated) {
			if (!audioEquilibreMode.isPlaying) {
				audioEquilibreMode.Play ();
			} else {			
				audioEquilibreMode.Pause ();
			}
		}
	}

	/// <summary>
	/// Marks the start of inspiration; like the other clips it is gated by UI sound and skipped
	/// while already playing.
	/// </summary>
	public void playDing(){
		
		if (UISoundActivated) {
			if (!audioDing.isPlaying)
				audioDing.Play ();
		}
	}

	public void playDong(){
		
		if (UISoundActivated) {
			if (!audioDong.isPlaying)
				audioDong.Play ();
		}       
	}

	/// <summary>
	/// Negative times are shown as zero and fractions are dropped; e.g. 125.7 gives "02 : 05".
	/// </summary>
	public static string Time_to_Str_Min_Sec_2(float temps){
		int min, sec, heure;
		
		if (temps < 0) {
			temps = 0;
		}      
		
		sec = Mathf.FloorToInt (temps);
		
		min = sec / 60;
		sec = sec - min * 60;
		
		// Whole hours are removed from the minutes and not shown, so 3725 s reads "02 : 05".
		heure = min / 60;
		min = min - heure * 60;
		
		// A single digit gets a leading zero, so 5 becomes "05".
		string minString = (min.ToString ().Length == 1) ? "0" + min.ToString () : min.ToString ();
		string secString = (sec.ToString ().Length == 1) ? "0" + sec.ToString () : sec.ToString ();

		return minString + " : " + secString;
	}
}
