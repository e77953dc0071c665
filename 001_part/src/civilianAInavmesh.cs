using UnityEngine;
using System;

/// <summary>
/// Drives the car's NavMeshAgent from startpoint to endpoint and back again.
/// </summary>
[Serializable]
public class civilianAInavmesh : MonoBehaviour {
	public Transform startpoint;
	public Transform endpoint;
	private NavMeshAgent agent;

	public virtual void Update() {
		if(!agent) agent = GetComponent<NavMeshAgent>();
		if(!agent || !startpoint || !endpoint) return;
		if(agent.remainingDistance < 1) {
			Transform t = startpoint;
			startpoint = endpoint;
			endpoint = t;
		}
		agent.destination = endpoint.position;
	}
}
