/*
 * Holds a TextMesh slot and a level name, set to "Mall" in the constructor with a private key
 * string; it has no behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class loadNamesHere : MonoBehaviour {
  public TextMesh tm;
string templb;
public string levelname;
	public loadNamesHere() {
  this.levelname = "Mall";
templb = "lb_mall_time";
	}
}
