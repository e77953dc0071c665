// The start: does the engine's part. Builds the scene named on the command line, reads input
// lines from standard input (one device or physics event each), runs frames and prints the trace.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Registers one scene for each public static method of Scenes that returns void and takes no
/// parameters, under the method's own name. Each lambda captures its own copy of the method, so
/// every registered scene invokes the method it was registered for.
/// </summary>
public static class Program {
	public static void Register() {
		foreach (var m in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0)) {
			var method = m;
			Engine.RegisterScene(m.Name, () => method.Invoke(null, null));
		}
	}

	/// <summary>
	/// The usage message lists every public static parameterless method of Scenes and exits with 2.
	/// Register must run before LoadLevel so that the scene name given in args[0] can be found.
	/// </summary>
	public static int Main(string[] args) {
		if (args.Length < 1) {
			Console.Error.WriteLine("usage: Host SCENE < input   (scenes: " + string.Join(", ", typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.GetParameters().Length == 0).Select(m => m.Name)) + ")");
			return 2;
		}
		Register();
		Engine.Reset(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-host"));
		Engine.trace = true;
		Application.LoadLevel(args[0]);
		Engine.Step(2);
		string line;
		// Blank lines and lines starting with # are skipped without an echo. Every other line is
		// echoed with "> " before it runs. A line that fails prints a host message and reading
		// goes on, so the exit code stays 0.
		while ((line = Console.In.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Do(line)) Console.WriteLine("host: cannot do '" + line + "'");
		}
		Engine.Step(1);
		Engine.Quit();
		return 0;
	}

	// One input line: wait, tap, press, release, key, axis, button, click, type, touch, show.
	public static bool Do(string line) {
		// Splits only at the first space, so the rest keeps its inner spaces: for example "axis
		// Mouse X 0.5" gives the verb "axis" and the rest "Mouse X 0.5".
		var parts = line.Split(new[] { ' ' }, 2);
		string verb = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (verb) {
			// Numbers are parsed with the invariant culture, so "0.5" reads the same under any
			// locale. An unparsable number throws instead of returning false.
			case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return true;
			case "tap": {
				var go = GameObject.Find(rest);
				if (go == null) return false;
				Engine.Tap(go); return true;
			}
			case "press": {
				var go = GameObject.Find(rest);
				if (go == null) return false;
				Engine.Press(go); Engine.Step(1); return true;
			}
			case "release": Engine.Release(); Engine.Step(1); return true;
			// The key name is matched ignoring case, so "key escape" gives KeyCode.Escape.
			case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Engine.Step(2); return true;
			case "button": Engine.Button(rest); Engine.Step(2); return true;
			case "axis": {
				// The split is at the last space: "Mouse X 0.5" gives the axis "Mouse X" and the
				// value 0.5.
				int at = rest.LastIndexOf(' ');
				Engine.Axis(rest.Substring(0, at), float.Parse(rest.Substring(at + 1), CultureInfo.InvariantCulture));
				Engine.Step(1); return true;
			}
			case "click": Engine.Click(rest); Engine.Step(1); return true;
			case "type": Engine.Type(rest); Engine.Step(1); return true;
			case "touch": {
				var names = rest.Split(' ');
				GameObject a = GameObject.Find(names[0]), b = names.Length > 1 ? GameObject.Find(names[1]) : null;
				// Touch needs two names that both resolve; with only one name, b is null and the
				// line fails.
				if (a == null || b == null) return false;
				Engine.Touch(a, b); Engine.Step(1); return true;
			}
			// Always succeeds. An unknown target is reported as "show: no ..." rather than as a
			// failed line.
			case "show": Console.WriteLine(Show(rest)); return true;
		}
		return false;
	}

	// What an object holds (tag, active, position, renderer, text, volume), or a static field as Type.field.
	public static string Show(string what) {
		// A GameObject name takes priority over the Type.field form.
		var go = GameObject.Find(what);
		if (go != null) {
			var r = go.GetComponent<Renderer>();
			var t = go.GetComponent<TextMesh>();
			var a = go.GetComponent<AudioSource>();
			return "show: " + what + " tag=" + go.tag + " active=" + go.activeSelf + " position=" + go.transform.position +
				(r != null ? " color=" + r.material.color + " enabled=" + r.enabled + " texture=" + (r.material.mainTexture != null ? r.material.mainTexture.name : "none") : "") +
				(t != null ? " text=" + t.text + " alpha=" + t.color.a.ToString("F2") : "") + (a != null ? " volume=" + a.volume.ToString("F2") : "");
		}
		// The text splits at the last dot, so the type part can itself contain dots. The type is
		// looked up only in the assembly that holds core.
		int dot = what.LastIndexOf('.');
		var type = dot < 0 ? null : typeof(core).Assembly.GetType(what.Substring(0, dot));
		// Only static members are found, public or not. A property is looked up only when no field
		// of that name exists.
		var field = type == null ? null : type.GetField(what.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		var prop = type == null || field != null ? null : type.GetProperty(what.Substring(dot + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
		if (field == null && prop == null) return "show: no " + what;
		return "show: " + what + " = " + (field != null ? field.GetValue(null) : prop.GetValue(null));
	}
}
