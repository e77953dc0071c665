/*
 * Pressing Escape quits the application unless Purchase.isPaused is set.
 */
using UnityEngine;

public class escape : MonoBehaviour {
	
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) && !Purchase.isPaused) Application.Quit();
	}
}
