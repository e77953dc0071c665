/*
 * Pressing Escape loads the whereTo scene, "title" by default, unless Purchase.isPaused is set.
 */
using UnityEngine;

public class escapeFromSelectionScreen : MonoBehaviour {
	public string whereTo = "title";
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			print("escape pressed");
			if(Purchase.isPaused) return;
			Application.LoadLevel(whereTo);
		}
	}
}
