/*
 * Keeps the renderer visible only while "NameEntered" is absent, rechecking every frame so it
 * hides once set.
 */
using UnityEngine;
using System;

[Serializable]
public class namePrompt : MonoBehaviour {
  
  public virtual void Start () {
  GetComponent<Renderer>().enabled = false;
  }
  
  public virtual void Update () {
  if(!PlayerPrefs.HasKey("NameEntered")) {
  GetComponent<Renderer>().enabled = true;
  }else{
  GetComponent<Renderer>().enabled = false;
  }
  }
}
