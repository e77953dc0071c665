/*
 * Sets its AudioSource volume from saved preferences every frame, starting from silence. Music
 * sources ignore the listener volume and follow "MusicVolume" when it exists. Effect sources are
 * either full or silent, and are silent when "SFXVolume" is 0 or missing. With both flags set, the
 * effects rule runs last and wins.
 */
using UnityEngine;
using System;

[Serializable]
public class muteFix : MonoBehaviour {
  public bool music;
  public bool sfx = true;
  private AudioSource myAudio; 
 
	public virtual void Awake () {
  myAudio = GetComponent<AudioSource>();
  myAudio.volume = 0;
  if(music)
  myAudio.ignoreListenerVolume = true;
	}
	
  public virtual void Update() {
    
    if(music)
    if(PlayerPrefs.HasKey("MusicVolume")) {
      myAudio.volume = PlayerPrefs.GetFloat("MusicVolume");
    }
    if(sfx)
    if(PlayerPrefs.GetFloat("SFXVolume") > 0) {
        myAudio.volume = 1f;
      } else myAudio.volume = 0;
  
  }
}
