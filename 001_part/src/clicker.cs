using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class clicker : MonoBehaviour {
  /// <summary>
  /// On the camera: a tap on a collider sends Click to its object (menuButton, nappi).
  /// </summary>
  public virtual void Update () {
  RaycastHit hit;
  if(Input.GetMouseButtonDown(0) && Physics.Raycast(GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), out hit)) {
    hit.collider.gameObject.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
  }
  }
}
