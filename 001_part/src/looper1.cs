/*
 * Shuttles a NavMeshAgent between endTarget and startTarget. Each frame it flips change when the
 * agent is within 5 units of its current destination (squared distance under 25), then picks the
 * destination from change.
 */
using UnityEngine;
using System;

[Serializable]
public class looper1 : MonoBehaviour {
  public NavMeshAgent navMeshComponent;
  public Transform startTarget;
 public Transform endTarget;
 public bool change;
 private float dist;
	public virtual void Update() {
  if(change == false) {
    dist = (navMeshComponent.destination - transform.position).sqrMagnitude;
    if(dist < 25) {change = true;}
  }else{
    dist = (navMeshComponent.destination - transform.position).sqrMagnitude;
    if(dist < 25) {change = false;}
  }
  if(change)
  navMeshComponent.destination = startTarget.position;
  else
  navMeshComponent.destination = endTarget.position;
	}
}
