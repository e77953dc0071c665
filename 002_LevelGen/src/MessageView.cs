using UnityEngine;

/// <summary>
/// Short message shown on screen for a few seconds, such as what came back from a share.
/// </summary>
public class MessageView : MonoBehaviour {

	public exSpriteFont label;
	public float duration = 2f;

	void Awake() {
		label.renderer.enabled = false;
	}

	public void display(string pText) {
		label.text = pText;
		label.renderer.enabled = true;
		// A new message restarts the countdown of the one it replaces.
		CancelInvoke("hide");
		Invoke("hide", duration);
	}

	void hide() {
		label.renderer.enabled = false;
	}
}
