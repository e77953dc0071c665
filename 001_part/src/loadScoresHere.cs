/*
 * Holds a TextMesh slot and a level name set to "Mall" in the constructor, plus a private key
 * string; no behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class loadScoresHere : MonoBehaviour {
  public TextMesh tm;
string templb;
public string levelname;
	public loadScoresHere() {
  this.levelname = "Mall";
templb = "lb_mall_time";
	}
}
