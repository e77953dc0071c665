// Stand-in for the Unity engine: the frame loop, messages, coroutines, scenes and the trace.
// `Engine` itself is not Unity's: it is the small host-facing driver that the start and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static partial class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static float frameTime = 1 / 60f;
		public static bool trace;
		public static List<string> lines = new List<string>();
		static bool inFrame;
		static int building;                       // > 0 while a scene is built: Awake waits
		static List<Component> pendingAwake = new List<Component>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static string pendingLevel;
		static float fixedClock;

		// A fresh world; PlayerPrefs come from dataPath (a new temporary folder when none is given).
		public static void Reset(string dataPath = null) {
			foreach (var g in objects.ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear(); asyncLoads.Clear(); pendingAwake.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
			pendingLevel = null; building = 0; fixedClock = 0;
			Time.time = 0; Time.timeScale = 1; Time.frameCount = 0; Time.realtimeSinceStartup = 0; Time.deltaTime = frameTime; Time.timeSinceLevelLoad = 0;
			Input.Reset(); GUI.Reset();
			// The game's scripts read and write numbers as the engine does, whatever the machine's language.
			CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			Application.loadedLevelName = ""; Application.openedURLs.Clear(); Application.quitCalled = false;
			lines.Clear();
			Application.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Log(string line) {
			lines.Add(line);
			if (trace) Console.WriteLine(line);
		}

		// Builds objects as a scene does: their fields are set before any Awake runs.
		public static void Build(Action build) {
			building++;
			try { build(); } finally { building--; }
			if (building == 0) {
				var list = pendingAwake.ToArray(); pendingAwake.Clear();
				foreach (var c in list) Added(c);
			}
		}

		// Marks a template object (a prefab): outside the scene until Instantiate copies it.
		public static GameObject Prefab(GameObject g) { g.prefab = true; objects.Remove(g); foreach (Transform c in g.transform) Prefab(c.gameObject); return g; }

		internal static void LoadLevel(string name) {
			if (inFrame) { pendingLevel = name; return; }
			foreach (var g in objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) DestroyNow(g);
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0;
			Log("scene: " + name);
			Action build;
			if (scenes.TryGetValue(name, out build)) Build(build);
			// OnLevelWasLoaded reaches only the objects kept across loads, always with level 0;
			// Unity also sends it to the new scene's scripts and passes the level's build index.
			foreach (var g in objects.Where(o => o.keep).ToArray())
				g.BroadcastMessage("OnLevelWasLoaded", 0, SendMessageOptions.DontRequireReceiver);
		}

		// ---- lifecycle ----
		internal static void Added(Component c) {
			if (building > 0 || c.go.prefab) { if (!c.go.prefab) pendingAwake.Add(c); return; }
			var m = c as MonoBehaviour;
			if (m == null || m.awoken || !c.go.activeInHierarchy) return;
			m.awoken = true;
			Call(m, "Awake", null, false);
			if (m.isEnabled && !m.destroyed) Call(m, "OnEnable", null, false);
		}

		internal static void ActiveChanged(GameObject g, bool was) {
			bool now = g.activeInHierarchy;
			if (now == was) return;
			foreach (var c in Subtree(g)) {
				var m = c as MonoBehaviour;
				if (m == null || m.destroyed) continue;
				if (now) { if (!m.awoken) Added(m); else if (m.isEnabled) Call(m, "OnEnable", null, false); }
				else {
					if (m.awoken && m.isEnabled) Call(m, "OnDisable", null, false);
					StopCoroutines(m, x => true);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			var m = b as MonoBehaviour;
			if (m == null || !m.awoken || !b.go.activeInHierarchy) return;
			Call(m, b.isEnabled ? "OnEnable" : "OnDisable", null, false);
		}

		static IEnumerable<Component> Subtree(GameObject g) {
			foreach (var c in g.components.ToArray()) yield return c;
			foreach (var t in g.transform.children.ToArray()) foreach (var c in Subtree(t.gameObject)) yield return c;
		}

		/// <summary>
		/// With no delay and outside a frame, the object goes at once, while Unity always waits
		/// until the end of the current frame; a call made inside a frame is queued and handled
		/// after OnGUI and the end-of-frame coroutines.
		/// </summary>
		internal static void Destroy(Object o, float t) {
			if (t <= 0 && !inFrame) DestroyNow(o);
			else destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static HashSet<GameObject> dying = new HashSet<GameObject>();
		internal static void DestroyNow(Object o) {
			if (!o) return;
			var g = o as GameObject;
			if (g == null) {
				var c = o as Component;
				// An asset (a texture, say) is only marked gone.
				if (c == null) { o.destroyed = true; return; }
				// Destroying a Transform takes its whole game object down here, where Unity
				// refuses to destroy a Transform and logs an error.
				if (c is Transform) { DestroyNow(c.go); return; }
				Ended(c);
				c.go.components.Remove(c);
				return;
			}
			// A Destroy of the same object from its own OnDestroy (as Unity allows) does nothing more.
			if (!dying.Add(g)) return;
			foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
			foreach (var c in g.components.ToArray()) Ended(c);
			dying.Remove(g);
			if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
			g.destroyed = true;
			objects.Remove(g);
		}

		static void Ended(Component c) {
			var m = c as MonoBehaviour;
			if (m != null && m.awoken && !m.destroyed) {
				if (m.isEnabled && c.go.activeInHierarchy) Call(m, "OnDisable", null, false);
				Call(m, "OnDestroy", null, false);
			}
			c.destroyed = true;
			StopCoroutines(c, x => true);
			invokes.RemoveAll(p => p.owner == c);
		}

		// ---- Instantiate: a deep copy of the object tree; references inside it point to the copies ----
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(srcGo, null, map);
			copy.name = srcGo.name + "(Clone)";
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value;
			foreach (var kv in map) if (kv.Value is Component) Remap((Component)kv.Value, map);
			if (building == 0) foreach (var c in Subtree(copy)) Added(c);
			else pendingAwake.AddRange(Subtree(copy));
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, selfActive = src.selfActive };
			map[src] = g;
			var t = g.transform;
			t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			map[src.transform] = t;
			foreach (var c in src.components.Skip(1)) {
				if (c.destroyed) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// and shares any plain class instance between original and copy; Unity's
				// Instantiate copies serialized fields only and deep-copies serializable classes.
				// Here only one-dimensional arrays and List<T> fields get new containers, in
				// RemapValue.
				var cc = (Component)MemberwiseCopy(c);
				cc.go = g; cc.destroyed = false; cc.id = NextId();
				var m = cc as MonoBehaviour;
				if (m != null) { m.awoken = false; m.started = false; }
				if (cc is Renderer) ((Renderer)cc).Detach();
				g.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in src.transform.children) CopyTree(child.gameObject, t, map);
			return g;
		}

		static int idCounter = 1 << 24;
		static int NextId() { return idCounter++; }
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCopy(object o) { return memberwise.Invoke(o, null); }

		static void Remap(Component c, Dictionary<Object, Object> map) {
			for (var type = c.GetType(); type != null && type != typeof(Component); type = type.BaseType) {
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly && !f.FieldType.IsArray) continue;
					object v = f.GetValue(c), nv = RemapValue(v, map);
					if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
				}
			}
		}

		static object RemapValue(object v, Dictionary<Object, Object> map) {
			if (v == null) return null;
			var o = v as Object;
			if (o != null) { Object n; return map.TryGetValue(o, out n) ? n : v; }
			var arr = v as Array;
			if (arr != null && arr.Rank == 1) {
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in (IList)v) list.Add(RemapValue(x, map));
				return list;
			}
			return v;
		}

		// ---- messages ----
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		internal static MethodInfo Find(Type t, string name, bool withArg) {
			string key = t.FullName + "." + name + (withArg ? "/1" : "/0");
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (var type = t; type != null && m == null; type = type.BaseType)
				m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1)
					.OrderBy(x => withArg ? -x.GetParameters().Length : x.GetParameters().Length).FirstOrDefault();
			methodCache[key] = m;
			return m;
		}

		// Calls a method by name; a method returning IEnumerator starts as a coroutine.
		internal static bool Call(MonoBehaviour b, string name, object arg, bool withArg) {
			var m = Find(b.GetType(), name, withArg);
			if (m == null) return false;
			var r = Invoke(b, m, arg);
			var e = r as IEnumerator;
			if (e != null) StartCoroutine(b, e, name);
			return true;
		}

		static object Invoke(MonoBehaviour b, MethodInfo m, object arg) {
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) {
				var inner = e.InnerException;
				if (inner is ExitGame) throw inner;
				Debug.LogException(inner);
				return null;
			}
		}

		internal class ExitGame : Exception { }

		// ---- coroutines and invokes ----
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal class Pending { public MonoBehaviour owner; public string method; public float at, rate; }
		internal static List<Pending> invokes = new List<Pending>();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(Component owner, Func<Coroutine, bool> which) {
			foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Advance(Coroutine c) {
			while (!c.done) {
				var top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (ExitGame) { throw; }
				catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); }
				if (!more) {
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
					continue;
				}
				var y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				c.wait = y;
				var w = y as WaitForSeconds;
				if (w != null) c.until = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame) {
			var y = c.wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= c.until;
			var co = y as Coroutine; if (co != null) return co.done;
			// A WWW is finished on the spot, blocking the frame, so the coroutine resumes in the
			// same pass; in Unity the download runs in the background over several frames.
			var www = y as WWW; if (www != null) { www.WaitDone(); return true; }
			var op = y as AsyncOperation; if (op != null) return op.isDone;
			// Any other yield, WaitForFixedUpdate included, resumes in the pass after Update, not
			// after the fixed step as WaitForFixedUpdate does in Unity.
			return true;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (var c in coroutines.ToArray()) {
				if (c.done || !c.owner || !c.owner.go.activeInHierarchy) { if (!c.owner || c.owner.destroyed) coroutines.Remove(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		static void RunInvokes() {
			foreach (var p in invokes.ToArray()) {
				if (!invokes.Contains(p) || Time.time < p.at) continue;
				if (!p.owner) { invokes.Remove(p); continue; }
				if (p.rate > 0) p.at += p.rate; else invokes.Remove(p);
				if (p.owner.go.activeInHierarchy) Call(p.owner, p.method, null, false);
			}
		}

		// ---- the frame loop ----
		static IEnumerable<MonoBehaviour> Live() {
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>().Where(m => m.isEnabled && m.awoken && !m.destroyed).ToArray();
		}
		static void Each(string method) {
			foreach (var m in Live()) if (m.isEnabled && !m.destroyed && m.go.activeInHierarchy) Call(m, method, null, false);
		}

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }

		public static void Run(float seconds) {
			float end = Time.time + seconds;
			int guard = 0;
			while (Time.time < end - 1e-5f && guard++ < 1000000) Frame();
		}

		static void Frame() {
			inFrame = true;
			try {
				Input.BeginFrame();
				// Each frame advances time by the fixed frameTime, not by the wall clock as in
				// Unity.
				Time.realtimeSinceStartup += frameTime;
				Time.deltaTime = frameTime * Time.timeScale;
				Time.unscaledDeltaTime = frameTime;
				Time.time += Time.deltaTime;
				Time.timeSinceLevelLoad += Time.deltaTime;
				Time.frameCount++;
				foreach (var m in Live()) if (!m.started && !m.destroyed) { m.started = true; Call(m, "Start", null, false); }
				fixedClock += Time.deltaTime;
				while (fixedClock >= Time.fixedDeltaTime) {
					fixedClock -= Time.fixedDeltaTime;
					float dt = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
					foreach (var c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray()) c.EngineFixedUpdate();
					Each("FixedUpdate");
					Time.deltaTime = dt;
				}
				foreach (var c in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray()) c.EngineUpdate();
				Each("Update");
				RunCoroutines(false);
				RunInvokes();
				Each("LateUpdate");
				GUI.BeginFrame();
				Each("OnGUI");
				RunCoroutines(true);
				foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToArray()) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			} finally { inFrame = false; }
			if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadLevel(l); }
			RunAsyncLoads();
		}

		// What Unity does when the application quits.
		public static void Quit() {
			foreach (var m in Live()) Call(m, "OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
	}

	public partial class YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal bool done;
	}
	public partial class AsyncOperation : YieldInstruction {
		internal string level;
		internal bool loaded;
		bool allow = true;
		public bool isDone { get { return loaded; } }
		public bool allowSceneActivation { get { return allow; } set { allow = value; } }
	}

	public static partial class Engine {
		internal static AsyncOperation LoadAsync(string name) {
			var op = new AsyncOperation { level = name };
			// The load finishes once activation is allowed; it is checked at the start of each frame.
			asyncLoads.Add(op);
			return op;
		}
		static List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
		static void RunAsyncLoads() {
			foreach (var op in asyncLoads.ToArray())
				if (op.allowSceneActivation) { asyncLoads.Remove(op); op.loaded = true; LoadLevel(op.level); }
		}
	}

	public static partial class Time {
		public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup, timeSinceLevelLoad;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		public static int frameCount;
	}

	public static partial class Debug {
		/// <summary>
		/// These only add a line to Engine.lines, printed when trace is on, where Unity writes to
		/// its console and log file.
		/// </summary>
		public static void Log(object m) { Engine.Log("log: " + m); }
		public static void LogWarning(object m) { Engine.Log("log: warning: " + m); }
		public static void LogError(object m) { Engine.Log("log: error: " + m); }
		public static void LogException(Exception e) { Engine.Log("log: exception: " + e); }
	}
}
