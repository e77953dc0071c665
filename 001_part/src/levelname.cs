/*
 * Writes the current scene's name in upper case into a TextMesh at start, replacing mf's default.
 */
using UnityEngine;
using System;

[Serializable]
public class levelname : MonoBehaviour {
  public TextMesh tm;
  public String mf = "mall";
 
	public virtual void Start () {
  
  if(!tm) {
  tm = GetComponent<TextMesh>();
  }
  mf = Application.loadedLevelName;
  mf = mf.ToUpper();
  tm.text = mf;
	}
}
