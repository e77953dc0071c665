/*
 * Draws an on-screen test button that asks Google Play to reset all achievements, then logs that
 * the cached achievement data only updates on a later interaction.
 */
using UnityEngine;

public class debugResetAchievements : MonoBehaviour {
	
	void ResetAllAchievements() {

		GooglePlayManager.instance.ResetAllAchievements();
		Debug.Log("Reset Complete, but since this is feature for testing only, achievement data cache will be updated after next interaction with acheivment");
	}
	
	void OnGUI () {

		// The button sits at x 10, y 90, sized 200 by 40 pixels, and returns true only on the
		// frame it is clicked.
		if(GUI.Button(new Rect(10, 90, 200, 40), "ResetAllAchievements")) {
			ResetAllAchievements();
		}
	}
}
