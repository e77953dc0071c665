// Stand-in for the iTween tweening library: each tween is an iTween component on the tweened
// object, advanced by its Update with Time.deltaTime. Hash keys are read without regard to case:
// x, y, z, amount, path, time (default 1), delay, easetype (default easeOutExpo), looptype
// ("loop" restarts after the delay again), onstart/oncomplete (+target, +params: SendMessage).
// From-tweens set the "from" value at once and tween back; To/Add/Punch tweens read their start
// values when they start (after the delay). A running tween of the same kind on the object is
// replaced when a new one starts, as iTween does; Stop removes an object's tweens, Pause freezes them.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	enum Kind { MoveTo, MoveAdd, ScaleTo, RotateTo, RotateAdd, PunchPosition, PunchScale, PunchRotation }
	enum Ease { linear, easeOutExpo, easeOutQuint, easeOutElastic, easeInElastic, easeInBack, easeOutBack, easeOutCirc, easeOutBounce }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed, waited;
	Ease ease;
	bool loop, begun, running, paused, done;
	Vector3 amount;          // target values (To), amounts (Add, Punch)
	bool hasX, hasY, hasZ;
	Vector3[] path;
	Vector3 startV, endV;
	Quaternion startQ;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd count drops the last argument here, while iTween logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("x", position.x, "y", position.y, "z", position.z, "time", time)); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveAdd); }
	public static void MoveFrom(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 original = t.position;
		t.position = From(Clean(args), original);
		Launch(target, Back(args, original), Kind.MoveTo);
	}

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleTo); }
	public static void ScaleFrom(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 original = t.localScale;
		t.localScale = From(Clean(args), original);
		Launch(target, Back(args, original), Kind.ScaleTo);
	}

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateTo); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateAdd); }
	public static void RotateFrom(GameObject target, Hashtable args) {
		Transform t = target.transform;
		Vector3 original = t.eulerAngles;
		t.eulerAngles = From(Clean(args), original);
		Launch(target, Back(args, original), Kind.RotateTo);
	}

	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchPosition); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
	public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchRotation); }
	public static void PunchRotation(GameObject target, Vector3 amount, float time) { PunchRotation(target, Hash("amount", amount, "time", time)); }

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.Dispose();
	}

	public static void Pause(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) t.paused = true;
	}

	// Keys in lower case, as iTween reads them.
	static Hashtable Clean(Hashtable args) {
		Hashtable h = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args) h[e.Key.ToString().ToLowerInvariant()] = e.Value;
		return h;
	}

	static Vector3 From(Hashtable args, Vector3 current) {
		Vector3 v = current;
		if (args.Contains("amount")) v = (Vector3)args["amount"];
		if (args.Contains("x")) v.x = F(args["x"]);
		if (args.Contains("y")) v.y = F(args["y"]);
		if (args.Contains("z")) v.z = F(args["z"]);
		return v;
	}

	// The args of the To-tween that brings a From-tween back to the original value.
	static Hashtable Back(Hashtable args, Vector3 original) {
		Hashtable h = Clean(args);
		h.Remove("amount");
		h["x"] = original.x;
		h["y"] = original.y;
		h["z"] = original.z;
		return h;
	}

	static float F(object o) {
		return Convert.ToSingle(o);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind) {
		iTween t = target.AddComponent<iTween>();
		t.Setup(Clean(args), kind);
	}

	void Setup(Hashtable args, Kind kind) {
		this.args = args;
		this.kind = kind;
		// Only "time" sets the length in this stub; a "speed" key, which iTween uses in place of
		// time, is ignored.
		time = args.Contains("time") ? F(args["time"]) : 1f;
		delay = args.Contains("delay") ? F(args["delay"]) : 0f;
		ease = Ease.easeOutExpo;
		if (args.Contains("easetype")) {
			try {
				// Only these nine names parse in this stub, so any other ease iTween knows
				// (easeInOutSine, for one) gets the warning and easeOutExpo.
				ease = (Ease)Enum.Parse(typeof(Ease), args["easetype"].ToString(), true);
			} catch (ArgumentException) {
				Debug.LogWarning("iTween: Unsupported easeType supplied! Default will be used.");
			}
		}
		// Only "loop" repeats in this stub; "pingPong", which iTween plays back and forth, runs
		// once as if no loop type were given.
		loop = args.Contains("looptype") && args["looptype"].ToString().ToLowerInvariant() == "loop";
		hasX = args.Contains("x");
		hasY = args.Contains("y");
		hasZ = args.Contains("z");
		amount = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
		if (hasX) amount.x = F(args["x"]);
		if (hasY) amount.y = F(args["y"]);
		if (hasZ) amount.z = F(args["z"]);
		path = args.Contains("path") ? (Vector3[])args["path"] : null;
	}

	void Update() {
		if (done || paused || args == null) return;
		float dt = Time.deltaTime;
		if (!running) {
			waited += dt;
			if (waited < delay) return;
			dt = waited - delay;
			if (!begun) {
				begun = true;
				if (!ResolveConflicts()) return;
				Capture();
				Message("onstart");
			}
			running = true;
		}
		elapsed += dt;
		float p = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(p);
		if (p < 1f) return;
		if (loop) {
			elapsed = 0f;
			waited = 0f;
			running = false;
			Apply(0f);
		} else {
			Dispose();
		}
		Message("oncomplete");
	}

	// A newer tween of the same kind replaces a running one, unless both are the same tween.
	bool ResolveConflicts() {
		foreach (iTween other in GetComponents<iTween>()) {
			if (other == this || other.done || other.paused || !other.running || other.kind != kind) continue;
			if (SameArgs(other.args, args)) {
				Dispose();
				return false;
			}
			other.Dispose();
		}
		return true;
	}

	static bool SameArgs(Hashtable a, Hashtable b) {
		if (a.Count != b.Count) return false;
		foreach (DictionaryEntry e in a) {
			if (!b.Contains(e.Key) || !Equals(e.Value, b[e.Key])) return false;
		}
		return true;
	}

	void Capture() {
		Transform t = transform;
		startQ = t.rotation;
		switch (kind) {
		case Kind.MoveTo:
			startV = t.position;
			endV = Pick(startV);
			if (path != null && path.Length > 0) endV = path[path.Length - 1];
			break;
		case Kind.ScaleTo:
			startV = t.localScale;
			endV = Pick(startV);
			break;
		case Kind.RotateTo:
			startV = t.eulerAngles;
			Vector3 to = Pick(startV);
			endV = new Vector3(startV.x + DeltaAngle(startV.x, to.x), startV.y + DeltaAngle(startV.y, to.y), startV.z + DeltaAngle(startV.z, to.z));
			break;
		case Kind.MoveAdd:
		case Kind.PunchPosition:
			startV = t.position;
			break;
		case Kind.PunchScale:
			startV = t.localScale;
			break;
		}
	}

	// The target: the given components, the others kept from the start value.
	Vector3 Pick(Vector3 start) {
		return new Vector3(hasX ? amount.x : start.x, hasY ? amount.y : start.y, hasZ ? amount.z : start.z);
	}

	void Apply(float p) {
		Transform t = transform;
		float e = Eval(ease, p);
		float k = Punch(p);
		switch (kind) {
		case Kind.MoveTo:
			t.position = path != null && path.Length > 0 ? OnPath(e) : Lerp(startV, endV, e);
			break;
		case Kind.ScaleTo:
			t.localScale = Lerp(startV, endV, e);
			break;
		case Kind.RotateTo:
			t.eulerAngles = Lerp(startV, endV, e);
			break;
		case Kind.MoveAdd:
			t.position = startV + startQ * (amount * e);
			break;
		case Kind.RotateAdd:
			t.rotation = startQ * Quaternion.Euler(amount * e);
			break;
		case Kind.PunchPosition:
			t.position = startV + startQ * (amount * k);
			break;
		case Kind.PunchScale:
			t.localScale = startV + amount * k;
			break;
		case Kind.PunchRotation:
			t.rotation = startQ * Quaternion.Euler(amount * k);
			break;
		}
	}

	// Straight segments from the start through the path points, each taking an equal share.
	Vector3 OnPath(float e) {
		// iTween moves along a curve through the path points, but this stub moves in straight
		// lines. With three points and e = 0.5, s is 1.5 and i is 1, so the result is halfway
		// between path[0] and path[1].
		int n = path.Length;
		float s = Mathf.Clamp(e, 0f, 1f) * n;
		int i = Mathf.Min((int)s, n - 1);
		Vector3 from = i == 0 ? startV : path[i - 1];
		return Lerp(from, path[i], s - i);
	}

	void Message(string name) {
		if (!args.Contains(name)) return;
		GameObject target = args.Contains(name + "target") ? (GameObject)args[name + "target"] : gameObject;
		if (!target) return;
		if (args.Contains(name + "params")) target.SendMessage(args[name].ToString(), args[name + "params"], SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(args[name].ToString(), SendMessageOptions.DontRequireReceiver);
	}

	void Dispose() {
		done = true;
		Destroy(this);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float e) {
		return a + (b - a) * e;
	}

	// The shortest turn from a to b, in -180..180.
	static float DeltaAngle(float a, float b) {
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	// A shake that dies out: 0 at both ends.
	static float Punch(float p) {
		if (p <= 0f || p >= 1f) return 0f;
		const float period = 0.3f;
		return Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * 2f * Mathf.PI / period);
	}

	static float Eval(Ease ease, float p) {
		switch (ease) {
		case Ease.linear: return p;
		case Ease.easeOutExpo: return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
		case Ease.easeOutQuint: { float q = p - 1f; return q * q * q * q * q + 1f; }
		case Ease.easeOutCirc: { float q = p - 1f; return Mathf.Sqrt(1f - q * q); }
		case Ease.easeInBack: { const float s = 1.70158f; return p * p * ((s + 1f) * p - s); }
		case Ease.easeOutBack: { const float s = 1.70158f; float q = p - 1f; return q * q * ((s + 1f) * q + s) + 1f; }
		case Ease.easeOutElastic:
			if (p <= 0f || p >= 1f) return p;
			return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
		case Ease.easeInElastic:
			if (p <= 0f || p >= 1f) return p;
			return -Mathf.Pow(2f, 10f * (p - 1f)) * Mathf.Sin((p - 1.075f) * 2f * Mathf.PI / 0.3f);
		case Ease.easeOutBounce:
			if (p < 1f / 2.75f) return 7.5625f * p * p;
			if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
			if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
			p -= 2.625f / 2.75f;
			return 7.5625f * p * p + 0.984375f;
		}
		return p;
	}
}
