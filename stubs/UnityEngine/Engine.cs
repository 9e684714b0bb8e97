// Stand-in for the Unity engine's player services (Mathf, Time, Input, Screen, Application and the
// Android activity bridge): the host (example/) advances Time, lets keys go up and reads whether the app quits.
using System;

namespace UnityEngine {

	public static class Mathf {
		public const float PI = (float) Math.PI;

		public static float Cos (float f){
			return (float) Math.Cos (f);
		}

		public static float Abs (float f){
			return Math.Abs (f);
		}

		public static float Clamp (float value, float min, float max){
			return Math.Min (Math.Max (value, min), max);
		}

		public static int RoundToInt (float f){
			return (int) Math.Round (f);
		}

		public static int FloorToInt (float f){
			return (int) Math.Floor (f);
		}
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1.0f;
	}

	public enum KeyCode {
		None,
		Escape
	}

	public static class Input {
		// The key that goes up during the current frame, set by the host for that one frame.
		public static KeyCode keyUpThisFrame = KeyCode.None;

		public static bool GetKeyUp (KeyCode key){
			return key == keyUpThisFrame;
		}
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int sleepTimeout;
		public static bool fullScreen;
	}

	public enum RuntimePlatform {
		LinuxPlayer,
		WindowsPlayer,
		Android
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		// Read by the host, which ends its run once the app quits.
		public static bool isQuitting;

		public static void OpenURL (string url){
			Console.WriteLine ("open " + url);
		}

		public static void Quit (){
			Console.WriteLine ("the app quits");
			isQuitting = true;
		}
	}

	public class AndroidJavaObject {
		private string objectName;

		public AndroidJavaObject (string name){
			objectName = name;
		}

		public T GetStatic<T> (string fieldName) where T : AndroidJavaObject {
			return (T) new AndroidJavaObject (fieldName);
		}

		public T Call<T> (string methodName, params object[] args){
			Console.WriteLine (objectName + "." + methodName + "(" + string.Join (", ", args) + ")");
			return default (T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className){
		}
	}
}
