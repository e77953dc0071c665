/*
 * Sets the static left and right steering flags each frame. While the mouse or touch is held, a
 * raycast from the camera decides by collider name. Otherwise joystick axes decide when they pass
 * the 0.4 threshold.
 */
using UnityEngine;

public class getButtons : MonoBehaviour {
	[System.NonSerialized]
	public static bool left;
	[System.NonSerialized]
	public static bool right;
	public Camera cam;
	private float treshold = 0.4f;
	private float timer;
	private bool timerDone;
	

	
	void Start () {
		if(!cam)
			cam = GetComponent<Camera>();
	
	}
	
	void Update () {
		if(timer > 0) timer -= Time.deltaTime;
		if(timer <= 0) timerDone = true;
		else timerDone = false;
		if(Input.GetMouseButton(0)) {
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			// A ray that hits nothing, or hits any other collider, leaves both flags as they were.
			if(Physics.Raycast(ray, out hit)) {
				if(hit.collider.name == "buttonRight") {
					right = true;
					left = false;
				}
				else if(hit.collider.name == "buttonLeft") {
					left = true;
					right = false;
				}
			}
		}
		else {
			// The 12th axis only steers right and the 13th only steers left, both when positive.
			// If no axis passes the threshold, both flags are cleared.
			if(Input.GetAxis("Horizontal") > treshold
			|| Input.GetAxis("1_5th axis") > treshold
			|| Input.GetAxis("1_12th axis") > treshold
			|| Input.GetAxis("1_X axis") > treshold) {
				right = true;
				left = false;
			}
			else if(Input.GetAxis("Horizontal") < -treshold
			|| Input.GetAxis("1_5th axis") < -treshold
			|| Input.GetAxis("1_13th axis") > treshold
			|| Input.GetAxis("1_X axis") < -treshold) {
				left = true;
				right = false;
			}
			else {
				left = false;
				right = false;
			}
		}
	}
}
