/*
 * Reveals one result line made of a star, its label and a check mark, all hidden in Awake until
 * display runs. A true result pops the star with an elastic scale and a small rotation, shows the
 * check and plays the attached sound. A false result blacks out the star and keeps the check
 * hidden.
 */
using UnityEngine;

public class StarRecap : MonoBehaviour 
{
    public exSprite star;
    public exSpriteFont label;
    public exSprite check;


    // Use this for initialization
    void Awake () 
    {

        star.renderer.enabled = false;
        label.renderer.enabled = false;
        check.renderer.enabled = false;
    }


    public void display(bool pValue, float pDelay, string pLabel)
    {        
        // Failed entries get a plain pop and no sound.
        if (!pValue)
        {
            star.color = Color.black;
            iTween.ScaleFrom(star.gameObject, iTween.Hash("x", 0,
                                                          "y", 0,
                                                          "time", 0.5f,
                                                          "delay", pDelay));
            check.renderer.enabled = false;
        }
        else
        {
            iTween.ScaleFrom(star.gameObject, iTween.Hash("x", 0,
                                                          "y", 0,
                                                          "time", 0.5f,
                                                          "delay", pDelay,
                                                          "easeType", "easeOutElastic"));

            iTween.RotateFrom(star.gameObject, iTween.Hash("z", 20,
                                                          "time", 0.2f,
                                                          "delay", pDelay,
                                                          "easeType", "easeInElastic"));

            iTween.ScaleFrom(check.gameObject, iTween.Hash("x", 0,
                                                          "y", 0,
                                                          "time", 0.5f,
                                                          "delay", pDelay,
                                                          "easeType", "easeOutElastic"));

            check.renderer.enabled = true;
            // The sound starts when the star's tweens do.
            GetComponent<AudioSource>().PlayDelayed(pDelay);
            // The pitch equals the delay, so a star revealed at 1.2 s plays at pitch 1.2 and later
            // stars in a staggered row sound higher.
            GetComponent<AudioSource>().pitch = pDelay;
        }

        star.renderer.enabled = true;
        // On both branches, the label pops in over 0.1 s after the same delay.
        iTween.ScaleFrom(label.gameObject, iTween.Hash("x", 0,
                                                      "y", 0,
                                                      "time", 0.1f,
                                                      "delay", pDelay));

        label.text = pLabel;
        label.renderer.enabled = true;
    }
}
