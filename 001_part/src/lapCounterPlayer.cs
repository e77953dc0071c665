/*
 * Collects the "Checkpoint"-tagged objects into waypoints ordered by each one's porttinumero. On
 * start it resets the shared lap counters and Score lap fields, colours every waypoint red and the
 * first one green.
 */
using UnityEngine;
using System;

[Serializable]
public class lapCounterPlayer : MonoBehaviour {
  public Transform[] waypoints;
  [NonSerialized]
  public static int currentLap = -1;
  [NonSerialized]
  public static int currentCheckpoint;
  public int currentWaypoint;
 
  public int lap;
  public GameObject[] seekWaypoints;
  private float closeDist = 8.0f;
 
  public virtual void Awake () {
    
    seekWaypoints = GameObject.FindGameObjectsWithTag("Checkpoint");
    
    waypoints = new Transform[seekWaypoints.Length];

    for(int i = 0; i < seekWaypoints.Length; i++){
      // Stops at the first object lacking a checkpoint component, leaving remaining slots
      // unfilled; porttinumero values must be 0 to count-1 without repeats, or the index overflows
      // or slots stay empty.
      if(seekWaypoints[i].GetComponent<checkpoint>() == null) {return;}
      int myPos = seekWaypoints[i].GetComponent<checkpoint>().porttinumero;
      waypoints[myPos] = seekWaypoints[i].transform;
      
    }
    
   
 
  }
  public virtual void Start () {
	  
	  currentCheckpoint = 0;
	  currentLap = -1;
	  Score.lapTime = 0;
    lap = 0;
    Score.lapCount = 0;
    
    // Every slot must be filled by now, since a null entry has no Renderer to colour.
    foreach(Transform w in waypoints) {
      w.GetComponent<Renderer>().material.color = Color.red;
    }
    
    waypoints[0].GetComponent<Renderer>().material.color = Color.green;
	}
}
