/*
 * Drives a Rigidbody along one local axis, checking z first, then y, then x. Once the object's
 * world coordinate on that axis reaches maxDist, Looper puts it back at its start position and
 * stops it. After a wait it plays the AudioSource, if present, and releases the object. The hold
 * flag keeps Update from pushing the body during that wait.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class linearMovementNPC1 : MonoBehaviour {
  public float moveSpeed = 10f;
  public Vector3 startPos;
  public float maxDist = 300;
  public float delay = 2.8f;
  public bool x;
  public bool y;
  public bool z = true;
  public bool hold;
	public virtual void Start () {
  startPos = transform.position;
		hold = true;
   GetComponent<Rigidbody>().velocity = Vector3.zero;
		StartCoroutine(Looper());
	}
	
  public virtual void Update () {
  if(hold)
  return;
  if(z){
    GetComponent<Rigidbody>().velocity = transform.forward * moveSpeed;
    if(transform.position.z >= maxDist) {
      StartCoroutine(Looper());
    }
    return;
  }
    if(y){
    GetComponent<Rigidbody>().velocity = transform.up * moveSpeed;
    if(transform.position.y >= maxDist) {
      StartCoroutine(Looper());
    }
    return;
  }
    if(x){
    GetComponent<Rigidbody>().velocity = transform.right * moveSpeed;
    if(transform.position.x >= maxDist) {
      StartCoroutine(Looper());
    }
    return;
  }
  }
  
    /// <summary>
    /// Sets hold before yielding, so after the reset Update returns early and starts no second
    /// Looper; at the default delay of 2.8 the wait is a random 1.8 to 3.8 s.
    /// </summary>
    public virtual IEnumerator Looper() {
      transform.position = startPos;
      hold = true;
      GetComponent<Rigidbody>().velocity = Vector3.zero;
      yield return new WaitForSeconds(UnityEngine.Random.Range(delay - 1,delay + 1));
      if(GetComponent<AudioSource>()) {
        GetComponent<AudioSource>().Play();
      }
      hold = false;
      
    }
}
