/*
 * Shows the saved "RecordName" in a TextMesh every frame, creating it empty at start if absent.
 */
using UnityEngine;
using System;

[Serializable]
public class myNameIs : MonoBehaviour {
  public TextMesh teksti;
 
	public virtual void Start () {
    if(!teksti) {
      teksti = GetComponent<TextMesh>();
    }
    
    if(!PlayerPrefs.HasKey("RecordName")) {PlayerPrefs.SetString("RecordName","");}
	}
	
  public virtual void Update () {
  if(!PlayerPrefs.HasKey("RecordName")) {
  return;}
  teksti.text = "" + PlayerPrefs.GetString("RecordName");
  }
}
