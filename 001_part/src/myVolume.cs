/*
 * Makes the AudioSource ignore listener volume and applies the saved "MusicVolume", which
 * SetVolume re-reads; a missing key leaves volume unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class myVolume : MonoBehaviour {

	
  public virtual void Start() {
  if(GetComponent<AudioSource>())
    GetComponent<AudioSource>().ignoreListenerVolume = true;
  SetVolume();
  }


  public virtual void SetVolume() {
  if(GetComponent<AudioSource>())
  if(PlayerPrefs.HasKey("MusicVolume")){
    GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("MusicVolume");
  }
  }
}
