// Stand-in for Unity's audio (AudioSource, AudioClip): nothing is heard; each source prints what it does
// and plays for its clip's length in game time, or until stopped when it loops.
using System;

namespace UnityEngine {

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float pitch = 1.0f;
		private bool playing;
		private float playTime;

		public bool isPlaying {
			get { return playing && (loop || Time.time - playTime < clip.length); }
		}

		public void Play (){
			Console.WriteLine (name + " plays");
			playing = true;
			playTime = Time.time;
		}

		public void Pause (){
			Console.WriteLine (name + " pauses");
			playing = false;
		}

		public void Stop (){
			Console.WriteLine (name + " stops");
			playing = false;
		}
	}
}
