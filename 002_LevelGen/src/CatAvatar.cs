/*
 * Drives a cat character's face and body. Each mood method records a state, cross-fades a named
 * clip on the attached Animation and swaps the mouth and eye sprites from an atlas. A thinking
 * flag survives mood changes and decides which pose idle shows. Speech moves the parent object to
 * a position and spawns a text bubble there, and the parent's starting position is kept so it can
 * be tweened back.
 */
using UnityEngine;
using System.Collections;

public class CatAvatar : MonoBehaviour 
{
    public exSprite catMouth;
    public exSprite catEyeRight;
    public exSprite catEyeLeft;
    public exSprite catHat;
    public BubbleText bubblePrefab;
    public ParticleSystem particuleHypothese;
    public ParticleSystem particuleZZZZ;

    /// <summary>
    /// Current mood, read by distract, sleep, awake and waitForIdle to decide whether a call does
    /// anything.
    /// </summary>
    private STATES state;
    /// <summary>
    /// Set by beThinking and cleared by cancelThinking; it outlives other moods, so idle and awake
    /// fall back to the thinking pose while it is set.
    /// </summary>
    private bool hypothese;

    private enum STATES
    {
        idle,
        sleep,
        happy,
        angry,
        distract,
    }

    // Gestion de l'animation
    private exAtlas atlas;
    private new Animation animation;

    /// <summary>
    /// World position of the parent at Start, which reinitPosition tweens back to.
    /// </summary>
    private Vector3 initialPosition;

    private void Start ()
    {
        // Records the parent rather than this object, because speak and reinitPosition move the
        // parent.
        initialPosition = transform.parent.position;
    }
    // Use this for initialization
    private void Awake () 
    {
        // Cached from the mouth sprite; the mood methods look up sprite indices by name in it.
        atlas = catMouth.atlas;
        animation = GetComponent <Animation>();
        // Both particle systems start stopped; sleep and beThinking start them, and awake and
        // cancelThinking stop them.
        if (particuleHypothese != null)
        {
            particuleHypothese.Stop();
        }
        if (particuleZZZZ != null)
        {
            particuleZZZZ.Stop();
        }
    }

    /// <summary>
    /// Define the new state for cat avatar
    /// </summary>
    /// <param name="pState">new state.</param>
    private void setState(STATES pState)
    {
        state = pState;
    }

    /// <summary>
    /// Plays one of the cat's animations.
    /// </summary>
    /// <param name="pAnim">animation to play.</param>
    private void playAnimation(string pAnim)
    {
        animation.CrossFade (pAnim);
    }

    /// <summary>
    /// Reinits the position of the cat.
    /// </summary>
    public void reinitPosition()
    {
        // Moves the parent back over 0.5 s after a 0.25 s pause, undoing the move made by speak.
        iTween.MoveTo(transform.parent.gameObject, iTween.Hash(
                                               "x", initialPosition.x, 
                                               "y", initialPosition.y, 
                                               "z", initialPosition.z, 
                                               "time", 0.5f,
                                               "delay", 0.25f));
    }

    /// <summary>
    /// Reinits the position of the cat with delay
    /// </summary>
    /// <param name="pDelay">P delay.</param>
    public IEnumerator reinitPosition(float pDelay)
    {
        // Only waits when run through StartCoroutine; a direct call just builds the enumerator and
        // moves nothing.
        yield return new WaitForSeconds(pDelay);
        reinitPosition();
    }

    /// <summary>
    /// Speak the specified pString.
    /// </summary>
    /// <param name="pString">P string.</param>
    /// <param name="pDuration">P duration.</param>
    public BubbleText speak(string [] pString, float pDuration)
    {
        if (pDuration == 0) // pour une demo
        {
            return speak(pString, pDuration, new Vector3(-230f, 300f, -50f));
        }
        else
        {
            // A non-zero duration keeps the cat where it is, since the target is its own current
            // parent position.
            return speak(pString, pDuration, transform.parent.position);
        }

    }
    public BubbleText speak(string [] pString, float pDuration, Vector3 pPosition)
    {
        // The parent tweens over 0.5 s while the bubble appears at once at its final height.
        iTween.MoveTo(transform.parent.gameObject, pPosition, 0.5f);
        BubbleText tmpBubble = (BubbleText)Instantiate(bubblePrefab);
        // The bubble keeps the prefab's x and z and sits 90 units below the target height, e.g. a
        // target y of 300 gives a bubble y of 210.
        tmpBubble.transform.position = new Vector3(tmpBubble.transform.position.x, pPosition.y - 90 , tmpBubble.transform.position.z);
        tmpBubble.init(pString, pDuration);

        return tmpBubble;
    }

    public BubbleText speak(string pString, float pDuration,Vector3 pPosition)
    {
        return speak(new string[] {pString}, pDuration, pPosition);
    }

    public BubbleText speak(string pString, float pDuration)
    {
        return speak(new string[] {pString}, pDuration);
    }

    public void changeHatColor(ref Color pColor)
    {
        // Without a hat this call does nothing.
        if (catHat != null)
        {
            catHat.color = pColor;
            // Stopping earlier tweens first keeps repeated colour changes from stacking punches on
            // the hat's scale.
            iTween.Stop(catHat.gameObject);
            iTween.PunchScale(catHat.gameObject, iTween.Hash("x", -0.2f, "y", -0.2f, "time", 0.4f));
        }

    }

    /// <summary>
    /// The cat is distracted
    /// </summary>
    public void distract()
    {
        // Repeat calls while distracted are ignored, so the 3 s timer is not restarted.
        if (state != STATES.distract)
        {
            setState(STATES.distract);
            playAnimation("CatAnimation distract1");
            catMouth.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catMouth_happy"));
            catEyeLeft.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye_happy"));
            catEyeRight.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye_happy"));
            // Returns to idle after 3 s, unless another mood has replaced distract in the
            // meantime.
            StartCoroutine(waitForIdle(3));
        }
    }

    /// <summary>
    /// Hit this instance.
    /// </summary>
    public void hit()
    {
    }

    /// <summary>
    /// The cat sleeps.
    /// </summary>
    public void sleep()
    {
        // Sleep does not override the happy or angry poses, and a cat that is already asleep does
        // not restart the clip or particles.
        if (state != STATES.happy && state != STATES.angry && state != STATES.sleep)
        {
            particuleZZZZ.Play();
            setState(STATES.sleep);
            playAnimation("CatAnimation sleep");

            catMouth.SetSprite(atlas, atlas.GetIndexByName("catMouth_sleep"));
            catEyeLeft.SetSprite(atlas, atlas.GetIndexByName("catEye_sleep"));
            catEyeRight.SetSprite(atlas, atlas.GetIndexByName("catEye_sleep"));
        }
    }

    private IEnumerator waitForIdle(float pTime)
    {
        yield return new WaitForSeconds(pTime);
        if (state == STATES.distract)
        {
            idle();
        }
    }


    /// <summary>
    /// The cat is watching.
    /// </summary>
    public void idle()
    {
        setState(STATES.idle);
        // While thinking, idle plays the thinking clip with the sleep mouth sprite instead of the
        // plain watching face.
        if (!hypothese)
        {
            playAnimation("CatAnimation test");
            catMouth.SetSprite(atlas, atlas.GetIndexByName("catMouth"));
            catEyeLeft.SetSprite(atlas, atlas.GetIndexByName("catEye"));
            catEyeRight.SetSprite(atlas, atlas.GetIndexByName("catEye"));
        }
        else
        {
            playAnimation("CatAnimation hypothese");
            catMouth.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catMouth_sleep"));
            catEyeLeft.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye"));
            catEyeRight.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye"));
        }
    }

    /// <summary>
    /// The cat is happy.
    /// </summary>
    public void beHappy()
    {
        setState(STATES.happy);
        playAnimation("CatAnimation happy");
        catMouth.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catMouth_happy"));
        catEyeLeft.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye"));
        catEyeRight.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye"));
    }

    /// <summary>
    /// The cat is angry.
    /// </summary>
    public void beAngry()
    {
        setState(STATES.angry);
        playAnimation("CatAnimation unhappy");
        catMouth.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catMouth_angry"));
        catEyeLeft.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye"));
        catEyeRight.SetSprite(catMouth.atlas, catMouth.atlas.GetIndexByName("catEye"));
    }

    public void beThinking()
    {
        // The flag is set before idle runs so that idle takes the thinking branch.
        hypothese = true;
        particuleHypothese.Play();
        idle();
    }

    public void cancelThinking()
    {
        hypothese = false;
        particuleHypothese.Stop();
        idle();
    }

    public void awake()
    {
        // Only a sleeping cat reacts; thinking resumes through beThinking, which restarts its
        // particles.
        if (state == STATES.sleep)
        {
            particuleZZZZ.Stop();
            if (hypothese)
            {
                beThinking();
            }
            else
            {
                idle();
            }
        }
    }

    /// <summary>
    /// Gets the bubble text character size. La taille des caractere est variable
    /// </summary>
    /// <returns>The bubble text character size.</returns>
    public int getBubbleTextCharacSize()
    {
        // Integer division, so a line height of 48 gives 16.
        return bubblePrefab.textInBubble.GetComponent<exSpriteFont>().fontInfo.lineHeight / 3;
    }

	// Update is called once per frame
	void Update () 
    {
	}
}
