// Stand-in for the Unity engine: the host's input and contact events (part of the host-facing Engine class).
using System.Linq;

namespace UnityEngine {
	public static partial class Engine {
		// Press over the object's collider, held for a tenth of a second as a finger does, then release.
		public static void Tap(GameObject go) { Press(go); Run(0.1f); Release(); Frame(); }

		// Holds the mouse button (and a touch) over the object's collider until Release.
		public static void Press(GameObject go) {
			Vector3 p = Vector3.zero;
			var cam = Camera.main;
			if (cam != null && go != null) {
				var c3 = go.GetComponentInChildren<Collider>();
				var c2 = go.GetComponentInChildren<Collider2D>();
				Vector3 at = c3 != null ? c3.bounds.center : c2 != null ? c2.bounds.center : go.transform.position;
				p = cam.WorldToScreenPoint(at);
			}
			Input.mousePosition = new Vector3(p.x, p.y, 0);
			Input.Hold("mouse:0", true); Input.Hold("button:Fire1", true);
			Input.touch = new Touch { phase = TouchPhase.Began, position = p, tapCount = 1 };
		}
		public static void Release() {
			Input.Hold("mouse:0", false); Input.Hold("button:Fire1", false);
			if (Input.touch.HasValue) { var t = Input.touch.Value; t.phase = TouchPhase.Ended; Input.touch = t; }
		}
		public static void Key(KeyCode k) { Input.Press("key:" + k); }
		public static void Button(string name) { Input.Press("button:" + name); }
		public static void Axis(string name, float value) { Input.SetAxis(name, value); }
		public static void Click(string label) { GUI.Click(label); }
		public static void Type(string text) { GUI.pendingTyped = text; }

		// The contact the stand-in does not simulate: trigger and collision messages to both objects.
		public static void Touch(GameObject a, GameObject b) {
			Contact(a, b); Contact(b, a);
		}
		static void Contact(GameObject to, GameObject from) {
			var c3 = from.GetComponentInChildren<Collider>();
			var c2 = from.GetComponentInChildren<Collider2D>();
			if (c3 != null) {
				to.SendMessage("OnTriggerEnter", c3, SendMessageOptions.DontRequireReceiver);
				to.SendMessage("OnCollisionEnter", new Collision { collider = c3 }, SendMessageOptions.DontRequireReceiver);
			}
			if (c2 != null) {
				to.SendMessage("OnTriggerEnter2D", c2, SendMessageOptions.DontRequireReceiver);
				to.SendMessage("OnCollisionEnter2D", new Collision2D { collider = c2 }, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
