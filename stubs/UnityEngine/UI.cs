// Stand-in for the Unity engine's uGUI pieces the runner calls (UnityEngine.UI Text, Button, Graphic;
// CanvasGroup, RectTransform; UnityEngine.Events): they hold their values, Text traces what it shows.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
	}
}

namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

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

		// A tap on the button's collider presses it, when its canvas lets input through.
		void OnMouseUpAsButton() {
			CanvasGroup g = transform.root.GetComponent<CanvasGroup>();
			if (interactable && (g == null || g.interactable)) onClick.Invoke();
		}
	}
}

namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true;
	}
}
