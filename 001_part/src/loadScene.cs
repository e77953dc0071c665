/*
 * The coroutine Start waits delay seconds, 1.6 by default, then loads the scene named whereTo.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class loadScene : MonoBehaviour {
  
  public string whereTo = "title";
  public float delay = 1.6f;


	public virtual IEnumerator Start () {
    yield return new WaitForSeconds(delay);
    Application.LoadLevel(whereTo);
	}
}
