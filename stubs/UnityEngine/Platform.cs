// Stand-in for the Unity engine: Application, Screen, Input, PlayerPrefs, Resources, SystemInfo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { English, French, German, Spanish, Italian, Portuguese, Finnish, Swedish, Russian, Japanese, Chinese, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static partial class Application {
		public static string loadedLevelName = "";
		public static int targetFrameRate = -1;
		/// <summary>
		/// This is fixed at Android whatever the host runs on, unlike Unity, which reports the real
		/// platform.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = "";
		public static SystemLanguage systemLanguage {
			get {
				SystemLanguage l;
				return Enum.TryParse(new CultureInfo(language).EnglishName, out l) ? l : SystemLanguage.Unknown;
			}
		}
		// The machine's language in two letters, from LANG (the C and POSIX locales are English).
		internal static string language {
			get {
				string code = (Environment.GetEnvironmentVariable("LANG") ?? CultureInfo.CurrentUICulture.Name).Split('_', '-', '.')[0].ToLowerInvariant();
				return code == "" || code == "c" || code == "posix" ? "en" : code;
			}
		}
		public static List<string> openedURLs = new List<string>();
		public static bool quitCalled;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAsync(name); }
		/// <summary>
		/// The URL is only recorded and logged; no browser opens as it would in Unity.
		/// </summary>
		public static void OpenURL(string url) { openedURLs.Add(url); Engine.Log("url: " + url); }
		/// <summary>
		/// This only sets quitCalled and logs, so the program keeps running where a Unity player
		/// would close.
		/// </summary>
		public static void Quit() { quitCalled = true; Engine.Log("quit"); }
	}

	public partial struct Resolution { public int width, height, refreshRate; }
	public static partial class SleepTimeout { public const int NeverSleep = -1; }

	public static partial class Screen {
		public static int width = 1280, height = 720;
		public static int sleepTimeout = -2;
		/// <summary>
		/// refreshRate is always 60 here, while Unity reports the display's rate.
		/// </summary>
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
	}

	public static partial class SystemInfo {
		/// <summary>
		/// This gives the machine name, not the per-device identifier Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public partial struct Touch {
		public Vector2 position;
		public TouchPhase phase;
		public int tapCount;
	}

	public static partial class Input {
		static HashSet<string> down = new HashSet<string>(), held = new HashSet<string>(), up = new HashSet<string>(), queued = new HashSet<string>(), holding = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static List<Touch> touchList = new List<Touch>();
		internal static Touch? touch;
		public static Vector3 mousePosition;

		internal static void Reset() { down.Clear(); held.Clear(); up.Clear(); queued.Clear(); holding.Clear(); axes.Clear(); touchList.Clear(); touch = null; mousePosition = Vector3.zero; }
		// A press queued by the host is down (and held) for one frame and up on the next;
		// a hold stays down until it is let go.
		internal static void Press(string name) { queued.Add(name); }
		internal static void Hold(string name, bool on) { if (on) holding.Add(name); else holding.Remove(name); }
		internal static void SetAxis(string name, float v) { axes[name] = v; }
		internal static void BeginFrame() {
			var now = new HashSet<string>(queued.Concat(holding));
			down = new HashSet<string>(now.Where(n => queued.Contains(n) || !held.Contains(n)));
			up = new HashSet<string>(held.Where(n => !now.Contains(n)));
			held = now;
			queued.Clear();
			touchList.Clear();
			if (touch.HasValue) {
				var t = touch.Value;
				touchList.Add(t);
				if (t.phase == TouchPhase.Ended) touch = null;
				else { t.phase = TouchPhase.Stationary; touch = t; }
			}
		}

		public static bool GetKeyDown(KeyCode k) { return down.Contains("key:" + k); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains("key:" + k); }
		public static bool GetButtonDown(string b) { return down.Contains("button:" + b); }
		public static bool GetButtonUp(string b) { return up.Contains("button:" + b); }
		public static bool GetMouseButtonDown(int i) { return down.Contains("mouse:" + i); }
		public static bool GetMouseButton(int i) { return held.Contains("mouse:" + i); }
		public static bool GetMouseButtonUp(int i) { return up.Contains("mouse:" + i); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Count; } }
	}

	public enum KeyCode {
		None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, LeftShift, RightShift, LeftControl, RightControl, Menu,
		Mouse0, Mouse1, Mouse2, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3
	}

	// A key/value store; Save() writes it to a file under Application.persistentDataPath.
	public static partial class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		internal static void Load() {
			values.Clear();
			if (!System.IO.File.Exists(File)) return;
			foreach (var line in System.IO.File.ReadAllLines(File)) {
				var p = line.Split('\t');
				if (p.Length < 3) continue;
				string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
				if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else values[key] = v;
			}
		}
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			System.IO.File.WriteAllLines(File, values.Select(kv =>
				(kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" +
				Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}
		static void Set(string key, object v) {
			values[key] = v;
			// Each write is also logged, which Unity's PlayerPrefs does not do.
			Engine.Log("prefs: " + key + " = " + Convert.ToString(v, CultureInfo.InvariantCulture));
		}
		public static void SetInt(string key, int v) { Set(key, v); }
		public static void SetFloat(string key, float v) { Set(key, v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int d) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : d; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float d) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : d; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string d) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : d; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
	}

	public partial class TextAsset : Object {
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	// Files under the Resources folders copied to the output: .xml/.txt are TextAssets, images blank textures of their size.
	public static partial class Resources {
		static readonly string[] textExt = { ".xml", ".txt", ".json", ".bytes", ".csv" }, imageExt = { ".png", ".jpg" };
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path, Type type) {
			string dir = Path.GetDirectoryName(Path.Combine(Root, path)), name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			// This takes the first file with that name whatever its type. If that file is of
			// another type, null comes back even when a same-named file of the asked type exists,
			// where Unity would find the matching asset.
			var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
			return file == null ? null : FromFile(file, type);
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type) {
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			// An Object[], as Unity gives it (LoadAll<T> gives a T[]).
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(f => FromFile(f, type)).Where(o => o != null).ToArray();
		}
		static Object FromFile(string file, Type type) {
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			Object o = null;
			if (textExt.Contains(ext)) {
				var bytes = File.ReadAllBytes(file);
				o = new TextAsset { text = System.Text.Encoding.UTF8.GetString(bytes), bytes = bytes };
			} else if (imageExt.Contains(ext)) {
				var tex = Texture2D.FromBytes(File.ReadAllBytes(file));
				o = type == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
			}
			if (o == null || !type.IsInstanceOfType(o)) return null;
			o.name = name;
			return o;
		}
		/// <summary>
		/// This unloads nothing and returns an operation already marked done, whereas Unity frees
		/// unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { loaded = true }; }
	}
}
