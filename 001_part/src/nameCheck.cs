/*
 * Seeds a missing "RecordName" from "PlayerName" if saved, otherwise a default label, then writes
 * preferences to disk.
 */
using UnityEngine;
using System;

[Serializable]
public class nameCheck : MonoBehaviour {
public virtual void Awake() {
		if(!PlayerPrefs.HasKey("RecordName")) {
			if(PlayerPrefs.HasKey("PlayerName")) {
				PlayerPrefs.SetString("RecordName",PlayerPrefs.GetString("PlayerName"));
			}else{
				PlayerPrefs.SetString("RecordName","Player name");
			}
		}
		PlayerPrefs.Save();
	}
}
