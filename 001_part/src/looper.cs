/*
 * Sends a NavMeshAgent toward an end transform and puts the object back at the start whenever it
 * comes within one unit of the end. SetRoute must run first, because it sets both targets and
 * passes them to carAI.
 */
using UnityEngine;
using System;

[Serializable]
public class looper : MonoBehaviour {
  public NavMeshAgent navMeshComponent;
  public Transform startTarget;
 public Transform endTarget;
  public civilianAInavmesh carAI;
	public virtual void Update() {
  if(navMeshComponent.remainingDistance < 1) {
    TakaisinAlkuun();
  }
	}

  public virtual void SetRoute(Transform alku, Transform loppu) {
  startTarget = alku;
  // TakaisinAlkuun uses startTarget as the position to respawn at.
  endTarget = loppu;
  carAI.startpoint = alku;
  carAI.endpoint = loppu;
  navMeshComponent.destination = loppu.position;
  transform.LookAt(loppu);
  }

  public virtual void TakaisinAlkuun(){
	transform.position = startTarget.position;
  }
}
