// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn: a Button is true when
// the host clicked its label, a TextField returns what the host typed, Labels are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public partial class GUIStyleState { public Texture2D background; }
	public partial class GUIStyle {
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public Font font;
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle o) { fontSize = o.fontSize; fontStyle = o.fontStyle; alignment = o.alignment; wordWrap = o.wordWrap; font = o.font; }
		public static implicit operator GUIStyle(string s) { return new GUIStyle(); }
	}
	public partial class GUISkin : Object {
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle(), toggle = new GUIStyle(), window = new GUIStyle();
		public Font font;
	}
	public partial class GUIContent {
		public string text; public Texture image;
		public GUIContent(string t) { text = t; }
		public GUIContent(Texture i) { image = i; }
	}
	public partial class GUILayoutOption { }

	public static partial class GUI {
		static HashSet<string> clicks = new HashSet<string>(), pendingClicks = new HashSet<string>();
		static string typed;
		internal static string pendingTyped;
		public static List<string> labels = new List<string>();
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white, backgroundColor = Color.white;
		public static int depth;
		public static bool enabled = true, changed;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset() { clicks.Clear(); pendingClicks.Clear(); typed = pendingTyped = null; labels.Clear(); matrix = Matrix4x4.identity; }
		internal static void Click(string label) { pendingClicks.Add(label); }
		// A click or typed text is offered to the GUI of the next frame only.
		internal static void BeginFrame() {
			clicks = pendingClicks; pendingClicks = new HashSet<string>();
			typed = pendingTyped; pendingTyped = null;
			labels.Clear();
		}
		internal static bool Clicked(string label) {
			if (label == null || !clicks.Contains(label)) return false;
			clicks.Remove(label);
			Engine.Log("gui: clicked " + label);
			return true;
		}
		internal static string Typed(string current) {
			if (typed == null) return current;
			var t = typed; typed = null; changed = true;
			return t;
		}

		public static bool Button(Rect r, string text) { return Clicked(text); }
		public static bool Button(Rect r, string text, GUIStyle s) { return Clicked(text); }
		public static bool Button(Rect r, GUIContent c) { return Clicked(c.text); }
		public static bool Button(Rect r, GUIContent c, GUIStyle s) { return Clicked(c.text); }
		public static bool Button(Rect r, Texture t) { return Clicked(t == null ? null : t.name); }
		public static bool Button(Rect r, Texture t, GUIStyle s) { return Clicked(t == null ? null : t.name); }
		public static void Label(Rect r, string text) { labels.Add(text); }
		public static void Label(Rect r, string text, GUIStyle s) { labels.Add(text); }
		public static void Label(Rect r, GUIContent c) { labels.Add(c.text); }
		public static void Label(Rect r, GUIContent c, GUIStyle s) { labels.Add(c.text); }
		public static void Label(Rect r, Texture t) { }
		public static void Box(Rect r, string text) { labels.Add(text); }
		public static void Box(Rect r, string text, GUIStyle s) { labels.Add(text); }
		public static void Box(Rect r, Texture t) { }
		public static string TextField(Rect r, string text) { return Typed(text); }
		public static string TextField(Rect r, string text, int max) { var t = Typed(text); return t.Length > max ? t.Substring(0, max) : t; }
		public static string TextField(Rect r, string text, GUIStyle s) { return Typed(text); }
		public static string TextField(Rect r, string text, int max, GUIStyle s) { return TextField(r, text, max); }
		public static bool Toggle(Rect r, bool value, string text) { return Clicked(text) ? !value : value; }
		public static float HorizontalSlider(Rect r, float v, float min, float max) { return v; }
	}

	public static partial class GUILayout {
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Clicked(text); }
		public static bool Button(string text, GUIStyle s, params GUILayoutOption[] o) { return GUI.Clicked(text); }
		public static void Label(string text, params GUILayoutOption[] o) { GUI.labels.Add(text); }
		public static void Label(string text, GUIStyle s, params GUILayoutOption[] o) { GUI.labels.Add(text); }
		public static void Box(string text, params GUILayoutOption[] o) { GUI.labels.Add(text); }
		public static bool Toggle(bool v, string text, params GUILayoutOption[] o) { return GUI.Clicked(text) ? !v : v; }
		public static bool Toggle(bool v, string text, GUIStyle s, params GUILayoutOption[] o) { return GUI.Clicked(text) ? !v : v; }
		public static string TextField(string text, params GUILayoutOption[] o) { return GUI.Typed(text); }
		public static string TextField(string text, GUIStyle s, params GUILayoutOption[] o) { return GUI.Typed(text); }
		public static string TextField(string text, int max, params GUILayoutOption[] o) { var t = GUI.Typed(text); return t.Length > max ? t.Substring(0, max) : t; }
		public static float HorizontalSlider(float v, float min, float max, params GUILayoutOption[] o) { return v; }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void BeginHorizontal(GUIStyle s, params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void BeginVertical(GUIStyle s, params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect r) { }
		public static void BeginArea(Rect r, GUIStyle s) { }
		public static void Space(float p) { }
	}
}
