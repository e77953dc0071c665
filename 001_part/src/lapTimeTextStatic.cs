/*
 * Shows a lap time as minutes:seconds.hundredths in a TextMesh that starts invisible. FormatTime
 * builds the string, Show sets it and restores full alpha, and Update then fades it out over
 * duration seconds.
 */
using UnityEngine;
using System;

[Serializable]
public class lapTimeTextStatic : MonoBehaviour {
  public TextMesh tm;
  public string format = "F1";
  private string niceTime;
  public float duration = 1.5f;
  private float alpha;
 
  public virtual void Start () {
    if(!tm) {
      tm = GetComponent<TextMesh>();
      
    }
    alpha = 0;
    Color startColor = tm.color;
    startColor.a = alpha;
    tm.color = startColor;
    
  }
  public virtual void Update () {
  if(alpha <= 0){
    return;
  }
  alpha -= Time.deltaTime / duration;
  Color fadeColor = tm.color;
  fadeColor.a = alpha;
  tm.color = fadeColor;
  }

  public virtual void FormatTime (float aika) {
 // Works in whole hundredths: 75.456 s rounds to 7546, giving seconds "75" and hundredths "46"; 75
 // s then splits into 1 minute 15, shown "01:15.46".
 int klo = (int)Mathf.Round((aika * 100));
 string klo2 = klo.ToString("F0");
// Keeps the last two characters as hundredths: 0.04 s gives "04", an empty seconds part that fails
// TryParse, so intSeconds stays 0 and the result is "00:00.04".
if(klo2.Length <= 1)
klo2 = "0" + klo2;
string hundredths;
string seconds;
string minutes;

   seconds = klo2.Substring(0,klo2.Length-2);
   int intSeconds;
   if (int.TryParse(seconds,out intSeconds)) {
    intSeconds= int.Parse(seconds);
   }
   var wholeMinutes = Mathf.Floor(intSeconds/60);
   intSeconds = intSeconds % 60;
   //convert back to string
    seconds = string.Empty + intSeconds;
    //display with leading zero
    if(intSeconds < 10)
    seconds = "0" + intSeconds;
     minutes = string.Empty + wholeMinutes;
   //display with leading zero
   if(wholeMinutes < 10)
   minutes = "0" + wholeMinutes;
   hundredths = klo2.Substring(klo2.Length - 2);
  niceTime = minutes + ":" + seconds + "." + hundredths;
  Show(niceTime);
  }
  
  public virtual void Show   (string teksti) {
  if(tm) {
    tm.text = teksti;
  }
  alpha = 1;
  
  }
}
