using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class startButton : MonoBehaviour {
  public string level;

  /// <summary>
  /// menuScroll sends Click to the start button of the entry in view: its level loads.
  /// </summary>
  public virtual void Click () {
    Application.LoadLevel(level);
  }
}
