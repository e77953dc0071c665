/*
 * Carousel counterpart of the lap checkpoint. It advances the static carouselCounterPlayer index
 * only when the expected waypoint is touched, wrapping to 0 after the last one. Each pass of
 * waypoint 0 increments the lap count and shows it through the lap text.
 */
using UnityEngine;

public class checkpointCarousel : MonoBehaviour {
	public Transform playerTransform;
	public carouselCountTextStatic lapText;
	public int currentLapNumber;

	void Start () {
		if(playerTransform == null)
			playerTransform = GameObject.FindWithTag("Player").transform;
		print("loydetty: "+playerTransform.gameObject.name);
		currentLapNumber = 0;
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Player")
			ActivateUusKoodi();
	}

	void ActivateUusKoodi() {
		if(playerTransform.GetComponent<carouselCounterPlayer>() == null) return;
		if(transform == playerTransform.GetComponent<carouselCounterPlayer>().waypoints[carouselCounterPlayer.currentCheckpoint].transform) {
			if(carouselCounterPlayer.currentCheckpoint+1 < playerTransform.GetComponent<carouselCounterPlayer>().waypoints.Length) {
				if(carouselCounterPlayer.currentCheckpoint == 0) {
					carouselCounterPlayer.currentLap++;
					if(carouselCounterPlayer.currentLap > 0) {
						lapText.FormatTime(carouselCounterPlayer.currentLap);
						// "carouselCount" is written only from lap 5 on, and each later lap
						// overwrites it with the current count.
						if(carouselCounterPlayer.currentLap > 4) {
							PlayerPrefs.SetInt("carouselCount",carouselCounterPlayer.currentLap);
						}
					}
				}
				carouselCounterPlayer.currentCheckpoint++;
			}
			else carouselCounterPlayer.currentCheckpoint = 0;
		}
	}

	/// <summary>
	/// Paints every waypoint red and the one at the current index green.
	/// </summary>
	void Colors() {
		foreach (Transform waypoint in playerTransform.GetComponent<carouselCounterPlayer>().waypoints)
			waypoint.GetComponent<Renderer>().material.color = Color.red;
		playerTransform.GetComponent<carouselCounterPlayer>().waypoints[carouselCounterPlayer.currentCheckpoint].GetComponent<Renderer>().material.color = Color.green;
	}
}
