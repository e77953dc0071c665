/*
 * Shows a sardine count with its icon, both popping in from zero scale after a delay, then
 * repeatedly launches copies of the icon toward a destination transform. display sets the text,
 * starts the pop tweens and stores the destination, then schedules displaySardinesAnimation every
 * 0.1 s. Each tick spawns a flying copy only while the counter reports more than zero.
 */
using UnityEngine;

public class SardineRecap : MonoBehaviour 
{
    public IncrementalText sardineTxt;
    public exSprite sardineSprite;

    // Use this for initialization
    void Awake () 
    {
        // Both stay hidden until display is called.
        sardineTxt.renderer.enabled = false;
        sardineSprite.renderer.enabled = false;    
    }

    /// <summary>
    /// Display the specified pValue.
    /// </summary>
    /// <param name="pValue">P value.</param>
    /// <param name="pDelay">P delay.</param>
    public void display(int pValue, float pDelay, float pSardineAnimationDelay, Transform pTransformDestination)
    {

        // The value is in place before the pop tweens start.
        sardineTxt.setTextDirect(pValue);

        iTween.ScaleFrom(sardineTxt.gameObject, iTween.Hash("x", 0,
                                                            "y", 0,
                                                            "time", 0.3f,
                                                            "delay", pDelay,
                                                            "easetype", "easeOutBounce"));

        iTween.ScaleFrom(sardineSprite.gameObject, iTween.Hash("x", 0,
                                                               "y", 0,
                                                               "time", 0.3f,
                                                               "delay", pDelay,
                                                               "easetype", "easeOutBounce"));

        sardineTxt.renderer.enabled = true;
        sardineSprite.renderer.enabled = true;
        // This must be stored before the repeating call starts, because each tick reads it.
        transformDest = pTransformDestination;
        
        // The first tick comes at pDelay plus pSardineAnimationDelay, e.g. 0.5 + 1 gives 1.5 s,
        // then every 0.1 s; nothing in this class cancels it.
        InvokeRepeating("displaySardinesAnimation", pDelay + pSardineAnimationDelay, 0.1f);
    }

    private Transform transformDest;

    /// <summary>
    /// Displays the sardines animation.
    /// </summary>
    private void displaySardinesAnimation()
    {
        if (sardineTxt.isSuperiorToZero())
        {
            exSprite avatarBonusSon = (exSprite)GameObject.Instantiate(sardineSprite, sardineSprite.transform.position, Quaternion.identity);

            Vector3[] path = new Vector3[2];
            // The copy curves through a point 150 units right of and 350 units above the
            // destination before landing on it, both points at a z offset of -50.
            path[0] = new Vector3(transformDest.position.x + 150, transformDest.position.y + 350, -50);
            path[1] = new Vector3(transformDest.position.x, transformDest.position.y, transformDest.position.z - 50);
            iTween.MoveTo(avatarBonusSon.gameObject, iTween.Hash("x", transformDest.position.x,
                                                                 "y", transformDest.position.y,
                                                                 "z", 50,
                                                                 "time", 1f,
                                                                 "path", path,
                                                                 "easetype", "easeOutCirc"));

            iTween.ScaleTo(avatarBonusSon.gameObject, iTween.Hash("x", 0,
                                                                  "y", 0,
                                                                  "time", 3f,
                                                                  "delay", 0.2f));

            iTween.PunchRotation(avatarBonusSon.gameObject, iTween.Hash("z", 300f, 
                                                                        "time", 1f, 
                                                                        "delay", 0f));

            // Every tick that spawns a copy calls setText(0) on the counter.
            sardineTxt.setText(0);
            // The copy is destroyed after 1 s, before its 3 s shrink completes.
            Destroy(avatarBonusSon.gameObject, 1f);
        }
    }
}
