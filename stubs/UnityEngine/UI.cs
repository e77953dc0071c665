// Stand-in for the Unity engine's uGUI pieces the runner calls (UnityEngine.UI Text, Image, Button,
// Graphic; CanvasGroup, RectTransform; UnityEngine.Events): they hold their values, Text traces what it
// shows, and a Button is pressed by a tap on its collider.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return RectTransform.Of(gameObject); } }
	}

	public class Image : Graphic { }

	public class Text : Graphic {
		string shown = string.Empty;
		public string text {
			get { return shown; }
			set {
				if (value == shown) return;
				shown = value;
				Engine.Log("text: " + gameObject.name + ": " + value);
			}
		}
	}

	public class Button : MonoBehaviour {
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;

		// Pressed when the mouse (or a touch) is released over its collider and its canvas lets input through.
		void Update() {
			if (!Input.GetMouseButtonUp(0) || !interactable || Camera.main == null) return;
			CanvasGroup g = transform.root.GetComponent<CanvasGroup>();
			if (g != null && !g.interactable) return;
			RaycastHit hit;
			if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider.gameObject == gameObject)
				onClick.Invoke();
		}
	}
}

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true;
	}

	// A UI object's Transform; anchoredPosition is its local x and y.
	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		// Gives g a RectTransform in place of its Transform (as a UI object has), keeping its place
		// in the hierarchy.
		internal static RectTransform Of(GameObject g) {
			RectTransform r = g.transform as RectTransform;
			if (r != null) return r;
			Transform t = g.transform;
			r = new RectTransform { go = g, localPosition = t.localPosition, localRotation = t.localRotation, localScale = t.localScale };
			r.parentT = t.parentT;
			if (t.parentT != null) t.parentT.children[t.parentT.children.IndexOf(t)] = r;
			r.children = t.children;
			foreach (Transform c in r.children) c.parentT = r;
			g.components[0] = r;
			return r;
		}
	}
}
