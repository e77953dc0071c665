/*
 * Makes an object knockable: light objects react to any collision, heavy ones only to
 * "Tank"-tagged ones, each bump adding a Rigidbody, an upward push and one hitpoint lost.
 */
using UnityEngine;
using System;

[Serializable]
public class kaatuvainen : MonoBehaviour {
  public bool heavy;
  public int hitpoints = 3;
  public virtual void OnCollisionEnter(Collision collision) {
  if(!heavy) { Bump();} else {
  if (collision.gameObject.tag == "Tank")
    Bump();
  }
  }

  public virtual void Bump() {
  if(Score.gameOver) {
    return;
  }
  if (!gameObject.GetComponent<Rigidbody>()) {
    gameObject.AddComponent(typeof(Rigidbody));
  }
 
  gameObject.GetComponent<Rigidbody>().mass = 100;
 
  gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * 10);
  --hitpoints ;
  // With the default 3 hitpoints, the third bump retags the object "Explodable".
  if(hitpoints <= 0) {
    gameObject.tag = "Explodable";
  }
 
}

}
