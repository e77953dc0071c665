using UnityEngine;

public class testiAchievee : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Runs once per component instance, when it first becomes active.
		GooglePlayManager.instance.UnlockAchievement("achievement_zombie_splasher_100");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
