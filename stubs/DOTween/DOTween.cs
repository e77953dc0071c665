// Stand-in for DOTween (DG.Tweening): small working tweens advanced each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
	/// <summary>
	/// DOTween's own Ease enum has many more curves (cubic, quart, expo, elastic, bounce and
	/// others); only these eleven values exist here, and any code using the others will not compile
	/// against this stub.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InBack, OutBack, InOutBack }
	public enum LoopType { Restart, Yoyo }
	public delegate T DOGetter<T>();
	public delegate void DOSetter<T>(T value);
	public delegate void TweenCallback();

	public abstract class Tween {
		internal object target;
		internal float duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool started, completed, killed, inSequence;

		internal virtual void Startup() { }
		internal abstract void Apply(float t);

		// Puts the tween at time `time` from its start; returns true once it has ended.
		internal virtual bool Goto(float time) {
			if (killed || completed) return true;
			if (!started) { started = true; Startup(); }
			elapsed = time;
			bool done = loops >= 0 && time >= duration * loops;
			float local;
			int loop;
			if (done) {
				loop = loops - 1;
				local = 1f;
			} else {
				loop = duration > 0f ? (int)(time / duration) : 0;
				local = duration > 0f ? (time - loop * duration) / duration : 1f;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1f - local;
			Apply(Eases.Evaluate(ease, local));
			if (done) {
				completed = true;
				if (onComplete != null) onComplete();
			}
			return done;
		}

		internal bool Advance(float dt) { return Goto(elapsed + dt); }

		internal float FullDuration { get { return loops < 0 ? float.MaxValue : duration * loops; } }
	}

	public class Tweener : Tween {
		internal Action startup;
		internal Action<float> apply;
		internal Action from;
		internal override void Startup() { if (startup != null) startup(); }
		internal override void Apply(float t) { apply(t); }
	}

	public class Sequence : Tween {
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
		readonly List<Item> items = new List<Item>();

		public Sequence() { ease = Ease.Linear; }

		public Sequence Append(Tween t) {
			DOTween.Remove(t);
			t.inSequence = true;
			items.Add(new Item { at = duration, tween = t });
			duration += t.FullDuration;
			return this;
		}

		public Sequence AppendInterval(float interval) { duration += interval; return this; }

		public Sequence AppendCallback(TweenCallback callback) {
			items.Add(new Item { at = duration, callback = callback });
			return this;
		}

		/// <summary>
		/// A sequence has nothing of its own to set, so an ease set on a Sequence changes nothing
		/// here. In DOTween, an ease set on a Sequence reshapes the timing of the whole sequence.
		/// </summary>
		internal override void Apply(float t) { }

		/// <summary>
		/// Children are driven by the sequence's raw time and stay completed once they end, so
		/// loops set on a sequence do not replay them. In DOTween, a looping Sequence replays its
		/// tweens on each loop.
		/// </summary>
		internal override bool Goto(float time) {
			if (killed || completed) return true;
			foreach (Item i in items) {
				if (time < i.at) break;
				if (i.tween != null) i.tween.Goto(time - i.at);
				else if (!i.fired) { i.fired = true; i.callback(); }
			}
			return base.Goto(time);
		}
	}

	public static class DOTween {
		static readonly List<Tween> tweens = new List<Tween>();
		static GameObject runner;

		internal static T Add<T>(T t) where T : Tween {
			if (!runner) {
				// A fresh world (or the first tween): start a new runner and forget old tweens.
				tweens.Clear();
				runner = new GameObject("[DOTween]");
				runner.AddComponent<DOTweenComponent>();
				UnityEngine.Object.DontDestroyOnLoad(runner);
			}
			tweens.Add(t);
			return t;
		}

		internal static void Remove(Tween t) { tweens.Remove(t); }

		internal static void Update(float dt) {
			foreach (Tween t in tweens.ToArray()) {
				bool done;
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (t.target != null && !o) done = true;
				else {
					try { done = t.Advance(dt); }
					catch (Exception) { done = true; }
				}
				if (done) tweens.Remove(t);
			}
		}

		public static int Kill(object target, bool complete = false) {
			int n = 0;
			foreach (Tween t in tweens.ToArray()) {
				if (t.target == target) {
					if (complete) t.Goto(t.FullDuration);
					t.killed = true;
					tweens.Remove(t);
					n++;
				}
			}
			return n;
		}

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
			return Make(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
		}

		public static Tweener To(DOGetter<string> getter, DOSetter<string> setter, string endValue, float duration) {
			return Make(null, getter, setter, endValue, duration, (a, b, t) => {
				// Characters of the end text replace the start text from the left as time passes.
				int n = Mathf.RoundToInt(b.Length * t);
				return b.Substring(0, n) + (a.Length > n ? a.Substring(n) : string.Empty);
			});
		}

		internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp) {
			T start = default(T), end = endValue;
			bool captured = false;
			Tweener tw = new Tweener { target = target, duration = duration };
			tw.startup = () => { if (!captured) { start = getter(); captured = true; } };
			tw.apply = t => setter(lerp(start, end, t));
			tw.from = () => {
				start = endValue;
				end = getter();
				captured = true;
				setter(start);
			};
			return Add(tw);
		}
	}

	public class DOTweenComponent : MonoBehaviour {
		void Update() { DOTween.Update(Time.deltaTime); }
	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static Tweener From(this Tweener t) { t.from(); return t; }
	}

	public static class ShortcutExtensions {
		static Vector3 V3(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		static float Delta(float a, float b) { float d = ((b - a) % 360f + 540f) % 360f - 180f; return d; }

		public static Tweener DOScale(this Transform tr, Vector3 endValue, float duration) {
			return DOTween.Make(tr, () => tr.localScale, v => tr.localScale = v, endValue, duration, V3);
		}

		public static Tweener DOScaleX(this Transform tr, float endValue, float duration) {
			return DOTween.Make(tr, () => tr.localScale.x, v => tr.localScale = new Vector3(v, tr.localScale.y, tr.localScale.z), endValue, duration, (a, b, t) => a + (b - a) * t);
		}

		public static Tweener DOScaleY(this Transform tr, float endValue, float duration) {
			return DOTween.Make(tr, () => tr.localScale.y, v => tr.localScale = new Vector3(tr.localScale.x, v, tr.localScale.z), endValue, duration, (a, b, t) => a + (b - a) * t);
		}

		public static Tweener DOLocalMove(this Transform tr, Vector3 endValue, float duration) {
			return DOTween.Make(tr, () => tr.localPosition, v => tr.localPosition = v, endValue, duration, V3);
		}

		public static Tweener DORotate(this Transform tr, Vector3 endValue, float duration) {
			return DOTween.Make(tr, () => tr.eulerAngles, v => tr.eulerAngles = v, endValue, duration, (a, b, t) => {
				// The shortest way round on each axis, as DOTween's default rotate mode.
				Vector3 d = new Vector3(Delta(a.x, b.x), Delta(a.y, b.y), Delta(a.z, b.z));
				return a + d * t;
			});
		}

		public static Tweener DOAnchorPos(this RectTransform tr, Vector2 endValue, float duration) {
			return DOTween.Make(tr, () => tr.anchoredPosition, v => tr.anchoredPosition = v, endValue, duration, (a, b, t) => a + (b - a) * t);
		}

		public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) {
			return DOTween.Make(g, () => g.alpha, v => g.alpha = v, endValue, duration, (a, b, t) => a + (b - a) * t);
		}

		public static Tweener DOColor(this UnityEngine.UI.Graphic g, Color endValue, float duration) {
			return DOTween.Make(g, () => g.color, v => g.color = v, endValue, duration, Color.Lerp);
		}

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
	}

	static class Eases {
		const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;

		public static float Evaluate(Ease e, float t) {
			switch (e) {
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (-2f * t + 2f) * (-2f * t + 2f) / 2f;
				case Ease.InBack: return c3 * t * t * t - c1 * t * t;
				case Ease.OutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
				case Ease.InOutBack:
					return t < 0.5f
						? (Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2)) / 2f
						: (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
				default: return 1f - (1f - t) * (1f - t);
			}
		}
	}
}
