/*
 * On Click, plays the button's sound, flashes its text grey for 0.1 s, then sends "Forward" or
 * "Backward" to target. Clicks are dropped while Score.lukko is set or clickLock holds; Update
 * counts clickDelay down and clears the lock.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class menuButton : MonoBehaviour {
  public GameObject target;
  public bool forwardButton = true;
  public Color[] colors;
  public TextMesh thisText;
  public float clickDelay = 0.4f;
  float initDelay = 0.4f;
 bool clickLock;
 
	public virtual void Start () {
	Score.Lukitse(false);
			// Keeps the inspector delay, because clickDelay itself is counted down to zero.
			initDelay = clickDelay;
		if(!target) {
			target = GameObject.Find("target");
		}
		if(!thisText) {
			thisText = GetComponent<TextMesh>();
		}
		// Overwrites inspector colours: slot 0 is the pressed grey, slot 1 the text's starting
		// colour restored after the flash.
		colors = new Color[2];
		colors[0] = new Color(0.7f,0.7f,0.7f,0.5f);
		colors[1] = thisText.color;
	}
	
  public virtual void Update () {
  if(clickLock) {
    if(clickDelay > 0) {
      clickDelay -= Time.deltaTime;
    }else{
      clickLock = false;
    }
  }
  }
  
  public virtual IEnumerator Click()
  {
if(Score.lukko)
yield break;
    if(clickLock)
    yield break;
    clickLock = true;
    clickDelay = initDelay;
    if(GetComponent<AudioSource>())
    GetComponent<AudioSource>().Play();
    thisText.color = colors[0];
    yield return new WaitForSeconds(0.1f);
    thisText.color = colors[1];
    if(forwardButton)
    target.SendMessage("Forward");
    else
    target.SendMessage("Backward");
	}
}
