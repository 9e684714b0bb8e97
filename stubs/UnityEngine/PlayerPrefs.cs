// Stand-in for Unity's PlayerPrefs: the values are kept in one plain text file, a "key=value" line each,
// at $PLAYERPREFS_FILE or else prefs.txt in the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public static class PlayerPrefs {
		private static Dictionary<string, string> values;
		private static string loadedPath;

		private static string FilePath (){
			return Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? "prefs.txt";
		}

		// The file is read again whenever the path changes, so each test starts from its own file.
		private static Dictionary<string, string> Values (){
			if (loadedPath != FilePath ()) {
				loadedPath = FilePath ();
				values = new Dictionary<string, string> ();
				if (File.Exists (loadedPath)) {
					foreach (string line in File.ReadAllLines (loadedPath)) {
						int equal = line.IndexOf ('=');
						if (equal > 0)
							values[line.Substring (0, equal)] = line.Substring (equal + 1);
					}
				}
			}
			return values;
		}

		public static bool HasKey (string key){
			return Values ().ContainsKey (key);
		}

		public static void SetFloat (string key, float value){
			Values ()[key] = value.ToString (CultureInfo.InvariantCulture);
		}

		public static void SetInt (string key, int value){
			Values ()[key] = value.ToString (CultureInfo.InvariantCulture);
		}

		public static void SetString (string key, string value){
			Values ()[key] = value;
		}

		public static float GetFloat (string key){
			float value;
			Values ().TryGetValue (key, out string text);
			float.TryParse (text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static int GetInt (string key){
			int value;
			Values ().TryGetValue (key, out string text);
			int.TryParse (text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static string GetString (string key){
			Values ().TryGetValue (key, out string text);
			return text ?? "";
		}

		public static void Save (){
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> pair in Values ())
				lines.Add (pair.Key + "=" + pair.Value);
			File.WriteAllLines (loadedPath, lines);
		}
	}
}
