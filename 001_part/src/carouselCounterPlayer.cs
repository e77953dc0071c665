using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// The carousel's lap counter on the player. The carousel gates carry no number, so the waypoints
/// are the gates in the order the scene gives them, unless set in the inspector.
/// </summary>
[Serializable]
public class carouselCounterPlayer : MonoBehaviour {
	public Transform[] waypoints;
	[NonSerialized]
	public static int currentLap = -1;
	[NonSerialized]
	public static int currentCheckpoint;

	public virtual void Awake() {
		if(waypoints == null || waypoints.Length == 0)
			waypoints = FindObjectsOfType<checkpointCarousel>().Select(c => c.transform).ToArray();
	}

	/// <summary>
	/// Resets the shared static lap state, because statics survive scene reloads.
	/// </summary>
	public virtual void Start() {
		currentCheckpoint = 0;
		currentLap = -1;
	}
}
