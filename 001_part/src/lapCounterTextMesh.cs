/*
 * Shows "LAP #" plus Score.lapCount in a TextMesh, refreshed every 0.4 s after a 2 s delay.
 */
using UnityEngine;
using System;

[Serializable]
public class lapCounterTextMesh : MonoBehaviour {
  public TextMesh teksti;
  public virtual void Start () {
    if(!teksti) {
      teksti = GetComponent<TextMesh>();
    }
   
    if(teksti) {
    teksti.text = "LAP #0";
    }
    InvokeRepeating("LapCount",2,0.4f);
  }
  public virtual void LapCount () {
  if(teksti) {
  teksti.text = "LAP #" + Score.lapCount;
  }
  
  }
}
