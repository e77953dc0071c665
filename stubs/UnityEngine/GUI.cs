// Stand-in for the Unity engine: the immediate-mode GUI. Nothing is drawn: a Button is true when
// the host clicked its label, a TextField returns what the host typed, Labels are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public partial class GUISkin : Object { }
	public partial class GUILayoutOption { }

	public static partial class GUI {
		static HashSet<string> clicks = new HashSet<string>(), pendingClicks = new HashSet<string>();
		static string typed;
		internal static string pendingTyped;
		public static List<string> labels = new List<string>();
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		public static int depth;
		public static bool changed;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset() { clicks.Clear(); pendingClicks.Clear(); typed = pendingTyped = null; labels.Clear(); matrix = Matrix4x4.identity; }
		internal static void Click(string label) { pendingClicks.Add(label); }
		// A click or typed text is offered to the GUI of the next frame only.
		internal static void BeginFrame() {
			clicks = pendingClicks; pendingClicks = new HashSet<string>();
			typed = pendingTyped; pendingTyped = null;
			labels.Clear();
		}
		// A label matches with or without its trailing spaces (the host's input lines are trimmed).
		internal static bool Clicked(string label) {
			if (label != null && !clicks.Contains(label)) label = label.TrimEnd();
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
		public static void Label(Rect r, string text) { labels.Add(text); }
		public static string TextField(Rect r, string text, int max) { var t = Typed(text); return t.Length > max ? t.Substring(0, max) : t; }
	}

	public static partial class GUILayout {
		public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Clicked(text); }
		public static void Label(string text, params GUILayoutOption[] o) { GUI.labels.Add(text); }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void EndVertical() { }
	}
}
