// Stands in for the Unity player and the app's scene: builds in code the objects that the scene holds, sets
// scene_main's inspector values, calls Start and then Update each frame as Unity does, and reads a user's
// actions from standard input, printing the screen after each.
using System;
using System.Globalization;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class scene_player {

	public const int FramesPerSecond = 60;
	public const int DragFrames = 10;
	private static scene_main scene;

	public static void Main (string[] args){
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (args.Length > 0)
			Application.platform = (RuntimePlatform) Enum.Parse (typeof (RuntimePlatform), args[0]);

		Load_Scene ();
		Print_Screen ();
		string line;
		while (!Application.isQuitting && (line = Console.ReadLine ()) != null) {
			if (line.Trim () == "")
				continue;
			Do_Action (line);
			Print_Screen ();
		}
	}

	/* Scene */
	public static scene_main Load_Scene (){
		// A new scene starts with no tweens left from an earlier one and the player's clock at zero.
		DOTween.KillAll (false);
		Time.time = 0;
		Application.isQuitting = false;

		GameObject holder = new GameObject ("scene_main");
		scene = holder.AddComponent<scene_main> ();
		// Every public reference gets an object of its type, named after its field.
		foreach (FieldInfo field in typeof (scene_main).GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			if (field.FieldType == typeof (GameObject)) {
				field.SetValue (scene, new GameObject (field.Name));
			} else if (field.FieldType == typeof (Sprite)) {
				field.SetValue (scene, new Sprite { name = field.Name });
			} else if (typeof (Component).IsAssignableFrom (field.FieldType)) {
				field.SetValue (scene, new GameObject (field.Name).AddComponent (field.FieldType));
			}
		}
		scene.scene_main_obj = holder;
		scene.DurationCounter.AddComponent<Text> ();
		scene.scene_setup_duration_counter_hidden.gameObject.AddComponent<scene_setup_counter_drag> ().counterName = "Duration";
		scene.scene_setup_inspiration_counter_hidden.gameObject.AddComponent<scene_setup_counter_drag> ().counterName = "Inspiration";
		scene.scene_setup_expiration_counter_hidden.gameObject.AddComponent<scene_setup_counter_drag> ().counterName = "Expiration";

		// Inspector values
		scene.DurationMinValue = 1;
		scene.DurationMaxValue = 60;
		scene.DurationSmallestUnit = 1;
		scene.DurationValue = 5;
		scene.InspirationMinValue = 1;
		scene.InspirationMaxValue = 10;
		scene.InspirationSmallestUnit = 1;
		scene.InspirationValue = 4.1f;
		scene.ExpirationMinValue = 1;
		scene.ExpirationMaxValue = 10;
		scene.ExpirationSmallestUnit = 1;
		scene.ExpirationValue = 4.1f;
		scene.PlayStatus = false;
		scene.pitchMode = false;

		// Layout: 100 px cells on every hidden counter strip
		scene.scene_setup_duration_counter_hidden.rect.width = 6000;
		scene.scene_setup_inspiration_counter_hidden.rect.width = 1000;
		scene.scene_setup_expiration_counter_hidden.rect.width = 1000;
		scene.RespirationBarRect.rect.height = 765;

		scene.setupPlayButtonImage.sprite = scene.pictoPlaySpritePlay;
		scene.respirelaxPlayButtonImage.sprite = scene.pictoPlaySpritePlay;
		scene.pictoContainerTraining.sprite = scene.pictoTrainingSpriteDisabled;
		scene.pictoContainerEquilibre.sprite = scene.pictoEquilibreSpriteDisabled;
		scene.pictoContainerRelaxant.sprite = scene.pictoRelaxantSpriteDisabled;
		scene.pictoContainerDynamisant.sprite = scene.pictoDynamisantSpriteDisabled;

		scene.scene_main_menu_panel.SetActive (false);
		scene.scene_main_outside_menu_panel.SetActive (false);
		scene.Setup_panel.SetActive (false);
		scene.Guide_Utilisation_scroll_view.SetActive (false);

		scene.audioClickCounter.clip = new AudioClip { length = 0.2f };
		scene.audioClickButton.clip = new AudioClip { length = 0.2f };
		scene.audioDing.clip = new AudioClip { length = 1.0f };
		scene.audioDong.clip = new AudioClip { length = 1.0f };
		scene.audioEquilibreMode.loop = true;

		Send_Message ("Start");
		// The app's first second, in which the counter strips settle where Start puts them.
		Run_Seconds (1);
		return scene;
	}

	private static void Send_Message (string message){
		typeof (scene_main).GetMethod (message, BindingFlags.NonPublic | BindingFlags.Instance).Invoke (scene, null);
	}

	/* Frames */
	public static void Run_Seconds (float seconds){
		for (int frame = 0; frame < Math.Round (seconds * FramesPerSecond) && !Application.isQuitting; frame++)
			Run_Frame ();
	}

	private static void Run_Frame (){
		Time.deltaTime = 1.0f / FramesPerSecond;
		Time.time += Time.deltaTime;
		Send_Message ("Update");
		DOTween.ManualUpdate (Time.deltaTime, Time.deltaTime);
	}

	/* Actions */
	public static void Do_Action (string line){
		string[] words = line.Split (new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string value = (words.Length > 1) ? words[1] : null;
		MethodInfo method = typeof (scene_main).GetMethod (words[0], BindingFlags.Public | BindingFlags.Instance);
		FieldInfo field = typeof (scene_main).GetField (words[0], BindingFlags.Public | BindingFlags.Instance);

		if (words[0] == "wait") {
			Run_Seconds (float.Parse (value, CultureInfo.InvariantCulture));
		} else if (words[0] == "check") {
			// A tap on a checkbox flips it and calls the method wired to it, unless it is locked.
			Toggle checkbox = (value == "music") ? scene.MusicCheckbox : scene.UISoundCheckbox;
			if (checkbox.interactable) {
				checkbox.isOn = !checkbox.isOn;
				if (value == "music")
					scene.toggleMusic ();
				else
					scene.toggleUISound ();
			}
		} else if (words[0] == "key") {
			Input.keyUpThisFrame = (KeyCode) Enum.Parse (typeof (KeyCode), value, true);
			Run_Frame ();
			Input.keyUpThisFrame = KeyCode.None;
		} else if (words[0] == "drag") {
			Drag (value, float.Parse (words[2], CultureInfo.InvariantCulture));
		} else if (method != null) {
			// A tap on the button wired to the method; the value, if any, is its first parameter.
			ParameterInfo[] parameters = method.GetParameters ();
			object[] arguments = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
				arguments[i] = (i == 0 && value != null) ? Convert.ChangeType (value, parameters[i].ParameterType, CultureInfo.InvariantCulture) : parameters[i].DefaultValue;
			method.Invoke (scene, arguments);
		} else if (field != null) {
			field.SetValue (scene, Convert.ChangeType (value, field.FieldType, CultureInfo.InvariantCulture));
		} else {
			Console.WriteLine ("unknown action: " + line);
		}
	}

	// A finger drags a hidden counter strip by some pixels over a few frames and lifts; the strip's scrollbar
	// calls its *_Scroll_Change method after each move.
	private static void Drag (string counter, float pixels){
		RectTransform strip = (RectTransform) typeof (scene_main).GetField ("scene_setup_" + counter + "_counter_hidden").GetValue (scene);
		scene_setup_counter_drag handler = strip.gameObject.GetComponent<scene_setup_counter_drag> ();
		MethodInfo scrollChange = typeof (scene_main).GetMethod (handler.counterName + "_Scroll_Change");
		PointerEventData pointer = new PointerEventData ();
		float startX = strip.localPosition.x;

		handler.OnBeginDrag (pointer);
		for (int move = 1; move <= DragFrames; move++) {
			pointer.position.x = pixels * move / DragFrames;
			strip.localPosition.x = startX + pointer.position.x;
			scrollChange.Invoke (scene, new object[] { false });
			Run_Frame ();
		}
		handler.OnEndDrag (pointer);
		Run_Seconds (1);
	}

	/* Screen */
	public static void Print_Screen (){
		string page = scene.Setup_panel.activeSelf ? "setup" : (scene.Guide_Utilisation_scroll_view.activeSelf ? "guide" : "session");
		Console.WriteLine ("[" + page + " page] menu " + (scene.scene_main_menu_panel.activeSelf ? "open" : "closed")
			+ ", manual setup " + (scene.Manual_Setup_Header_Panel.activeSelf ? "shown" : "hidden"));
		Console.WriteLine ("counter " + scene.DurationCounter.GetComponent<Text> ().text + " | duration " + scene.DurationValue
			+ ", inspiration " + scene.InspirationValue + ", expiration " + scene.ExpirationValue);
		Console.WriteLine ("modes " + scene.pictoContainerTraining.sprite.name + ", " + scene.pictoContainerEquilibre.sprite.name
			+ ", " + scene.pictoContainerRelaxant.sprite.name + ", " + scene.pictoContainerDynamisant.sprite.name);
		Console.WriteLine ("music checkbox: interactable " + scene.MusicCheckbox.interactable + ", checkmark " + scene.MusicCheckboxCheckmark.enabled
			+ ", on " + scene.MusicCheckbox.isOn + " | UI sound checkbox: on " + scene.UISoundCheckbox.isOn);
		Console.WriteLine ("play button " + scene.respirelaxPlayButtonImage.sprite.name + " | bar top padding " + scene.RespirationBarMask_VerticalLayoutGroup.padding.top
			+ " | music playing " + scene.audioEquilibreMode.isPlaying + ", pitch " + scene.audioEquilibreMode.pitch.ToString ("0.###"));
		Console.WriteLine ();
	}
}
