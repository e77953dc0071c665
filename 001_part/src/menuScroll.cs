/*
 * Slides a menu along z between the positions in targets, with mones as the current index.
 * Joystick axes and buttons 4 and 5 call Backward and Forward. Both refuse while a slide runs or
 * within 0.4 s of the last step. Update eases z toward target and snaps it once closer than
 * minDist. The index goes to Score.alkuMenu, so Awake can restore it through Aloituspaikka unless
 * aloitaNollasta is set.
 */
using UnityEngine;
using System;

[Serializable]
public class menuScroll : MonoBehaviour {
  public float speed = 6f;
  public float minDist = 1f;
  public float target;
  public float[] targets;
  public int mones;
  public int aloitusnumero = 1;
 float clickdelay;
 bool clickLock;
 public bool aloitaNollasta;
 public GameObject[] startButtons;
 public bool moving;
  float xAxis;
    float fifthAxis;
    
 public virtual void Awake() {
 mones = aloitusnumero;
 if(!aloitaNollasta) {
 Aloituspaikka(Score.alkuMenu);
 }

 
 }
 
  public virtual void Update() {
    
    xAxis = Input.GetAxis("1_X axis");
     fifthAxis = Input.GetAxis("1_5th axis");
     bool goLeft = false;
     bool goRight = false;
    
    if(xAxis < 0 || fifthAxis < 0) {
     goLeft = true;
    }else if(xAxis > 0 || fifthAxis > 0) {
      goRight = true;
    }
    
    
    
    if(clickdelay > 0){
      clickLock = true;
      clickdelay -= Time.deltaTime;
    }else{
      clickLock = false;
      }
    // Left wins when the two axes disagree, since goLeft is tested first.
    if(goLeft || Input.GetButtonDown("joystick 1 button 4"))
    Backward();
    else if(goRight || Input.GetButtonDown("joystick 1 button 5") || xAxis > 0 || fifthAxis > 0)
    Forward();
    
    if(Input.GetButtonDown("joystick 1 button 10") || Input.GetButtonDown("joystick 1 button 0"))
    StartGame();
   if(moving)
    transform.position = new Vector3(0,0,Mathf.Lerp(transform.position.z, target, Time.deltaTime * speed));
    
    if(Mathf.Abs(transform.position.z - target) < minDist) {
      var posi = transform.position;
      posi.z = target;
      transform.position = posi;
      moving = false;
    }
  }
  
  
  public virtual void Forward() {
    if(moving)
    return;
    if(clickLock)
    return;
    moving = true;
    clickdelay = 0.4f;
    mones ++;
     // Wraps past the last entry to aloitusnumero rather than 0: with five targets and
     // aloitusnumero 1, index 4 steps to 1.
     if(mones >= targets.Length)
    mones = aloitusnumero;
       target = targets[mones];
       Score.alkuMenu = mones;
  }
  
   public virtual void Backward() {
   if(moving)
    return;
   if(clickLock)
    return;
   moving = true;
    clickdelay = 0.4f;
     mones --;
     // Clamps at 0 instead of wrapping.
     if(mones < 0)
     mones = 0;
 
   target = targets[mones];
   Score.alkuMenu = mones;
  }
  
  public virtual void StartGame() {
    if(clickLock)
    return;
    // Indices 0 and 1 have no start button; index 2 clicks startButtons[0].
    if(mones > 1) {
      startButtons[mones - 2].SendMessage("Click");
    }
  }
  
  public virtual void Aloituspaikka(int numero) {
  
  mones = numero;
   // Clamps the saved index into the range of targets and jumps there at once, with no slide.
   if(mones < 0) {
      mones = 0;

   }else if(mones >= targets.Length) {
     mones = targets.Length - 1 ;
    }
 


  
   target = targets[mones];
      var posi = transform.position;
      posi.z = target;
      transform.position = posi;
  }
}
