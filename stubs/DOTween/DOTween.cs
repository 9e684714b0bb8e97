// Small working replacement of DOTween (DG.Tweening), written from this project's calls: float tweens of a
// transform's local x and of an audio source's pitch, moved by DOTween.ManualUpdate, which the host calls each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {

	public enum LogBehaviour {
		ErrorsOnly
	}

	public enum Ease {
		OutQuad,
		OutQuint
	}

	public delegate void TweenCallback ();

	public class Tweener {
		private Func<float> getter;
		private Action<float> setter;
		private float startValue;
		private float endValue;
		private float duration;
		// Kept in double so that a second's worth of 1/60 s frames adds up to a whole second.
		private double elapsed;
		private bool started;
		private Ease ease = Ease.OutQuad;
		private TweenCallback onStepComplete;

		public Tweener (Func<float> getter, Action<float> setter, float endValue, float duration){
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
		}

		// The overshoot only shapes the Back and Elastic eases, which this project does not use.
		public Tweener SetEase (Ease ease, float overshoot){
			this.ease = ease;
			return this;
		}

		public Tweener OnStepComplete (TweenCallback action){
			onStepComplete = action;
			return this;
		}

		// Moves the tween on by deltaTime and returns true once it has completed.
		public bool Update (float deltaTime){
			if (!started) {
				startValue = getter ();
				started = true;
			}
			elapsed += deltaTime;
			if (elapsed < duration) {
				float t = (float) (elapsed / duration);
				float eased = (ease == Ease.OutQuint) ? 1 - (float) Math.Pow (1 - t, 5) : 1 - (1 - t) * (1 - t);
				setter (startValue + (endValue - startValue) * eased);
				return false;
			}
			Complete ();
			return true;
		}

		public void Complete (){
			setter (endValue);
			if (onStepComplete != null)
				onStepComplete ();
		}
	}

	public static class DOTween {
		private static List<Tweener> tweens = new List<Tweener> ();

		public static void Init (bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour){
		}

		internal static Tweener Add (Tweener tween){
			tweens.Add (tween);
			return tween;
		}

		public static void KillAll (bool complete){
			List<Tweener> killed = new List<Tweener> (tweens);
			if (complete) {
				foreach (Tweener tween in killed)
					tween.Complete ();
			}
			tweens.RemoveAll (killed.Contains);
		}

		public static void ManualUpdate (float deltaTime, float unscaledDeltaTime){
			foreach (Tweener tween in new List<Tweener> (tweens)) {
				if (tween.Update (deltaTime))
					tweens.Remove (tween);
			}
		}
	}

	public static class ShortcutExtensions {

		public static Tweener DOLocalMoveX (this Transform target, float endValue, float duration){
			return DOTween.Add (new Tweener (() => target.localPosition.x, (x) => target.localPosition.x = x, endValue, duration));
		}

		public static Tweener DOPitch (this AudioSource target, float endValue, float duration){
			return DOTween.Add (new Tweener (() => target.pitch, (pitch) => target.pitch = pitch, endValue, duration));
		}
	}
}
