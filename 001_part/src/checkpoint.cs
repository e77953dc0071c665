/*
 * Trigger on one lap waypoint. It advances the shared static checkpoint index in lapCounterPlayer
 * only when the player touches the waypoint that index expects. Passing waypoint 0 counts a lap
 * and records lap times.
 */
using UnityEngine;

public class checkpoint : MonoBehaviour {
	public Transform playerTransform;
	public int porttinumero;
	public lapTimeTextStatic lapText;
	public float currentLapTime;

	void Start () {
		if(playerTransform == null)
			playerTransform = GameObject.FindWithTag("Player").transform;		
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Player")
			ActivateUusKoodi();
	}

	void ActivateUusKoodi() {
		if(playerTransform.GetComponent<lapCounterPlayer>() == null) return;
		// Any other waypoint is ignored, so the waypoints must be passed in array order.
		if(transform == playerTransform.GetComponent<lapCounterPlayer>().waypoints[lapCounterPlayer.currentCheckpoint].transform) {
			// On the last waypoint the index wraps to 0, so the next lap is counted when waypoint
			// 0 is touched.
			if(lapCounterPlayer.currentCheckpoint+1 < playerTransform.GetComponent<lapCounterPlayer>().waypoints.Length) {
				if(lapCounterPlayer.currentCheckpoint == 0) {
					lapCounterPlayer.currentLap++;
					// Lap times are recorded only once the incremented lap count is positive.
					if(lapCounterPlayer.currentLap > 0) {
						Score.Lap(1);
						currentLapTime = Score.lapTime;
						lapText.FormatTime(currentLapTime);
						// The first recorded lap seeds both keys. After that, lap_time keeps the
						// minimum and SlowestLap keeps the maximum; for example, laps of 30, 28
						// and 35 leave 28 and 35.
						if(!PlayerPrefs.HasKey("SlowestLap")) PlayerPrefs.SetFloat("SlowestLap",currentLapTime);
						if(!PlayerPrefs.HasKey("lap_time")) PlayerPrefs.SetFloat("lap_time",currentLapTime);
						if(currentLapTime >= PlayerPrefs.GetFloat("lap_time")) { }
						else PlayerPrefs.SetFloat("lap_time",currentLapTime);
						if(currentLapTime > PlayerPrefs.GetFloat("SlowestLap"))
							PlayerPrefs.SetFloat("SlowestLap",currentLapTime);					
						Score.lapTime = 0;
					}
				}
				lapCounterPlayer.currentCheckpoint++;
			}
			else lapCounterPlayer.currentCheckpoint = 0;
			// Runs after the index changes, so green marks the next expected waypoint.
			Colors();
			if (GetComponent<AudioSource>())
				GetComponent<AudioSource>().Play();
		}
	}

	void Colors() {
		foreach (Transform waypoint in playerTransform.GetComponent<lapCounterPlayer>().waypoints)
			waypoint.GetComponent<Renderer>().material.color = Color.red;
		playerTransform.GetComponent<lapCounterPlayer>().waypoints[lapCounterPlayer.currentCheckpoint].GetComponent<Renderer>().material.color = Color.green;
	}
}
