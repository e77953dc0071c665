/*
 * Resets Score.alkuMenu to 0, which menuScroll reads to choose its opening position.
 */
using UnityEngine;
using System;

[Serializable]
public class kustomize : MonoBehaviour {
 
 


	public virtual void Start () {
	Score.alkuMenu = 0;
	}
}
