using UnityEngine;

/// <summary>
/// Paint drop.
/// A paint drop sprite.
/// </summary>
public class PaintDrop : MonoBehaviour {

#region variables

    /// <summary>
    /// The sprite.
    /// </summary>
    private exSprite sprite;

    /// <summary>
    /// The delay.
    /// </summary>
    private float delay;
    public ParticleSystem particle;

    #endregion

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start () 
    {
        sprite = GetComponent<exSprite>();

    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update () 
    {
        // Counts seconds since Start; fading begins after half a second.
        delay += Time.deltaTime;

        // make disappears the drop.
        if (delay > 0.5f)
        {
            // Alpha drops 0.02 per frame, so the fade speed depends on frame rate; the object is
            // destroyed after 1 s anyway.
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - 0.02f);
        }
    }

    /// <summary>
    /// Init the specified pColor and particle.
    /// </summary>
    /// <param name="pColor">P color.</param>
    public void init(Color pColor)
    {
        // Fetched again here because init can run before Start.
        sprite = GetComponent<exSprite>();
        // Colour is lightened by 0.1 per channel and drawn at 0.9 alpha; the particles keep the
        // exact colour.
        sprite.color = new Color(pColor.r + 0.1f, pColor.g + 0.1f, pColor.b + 0.1f, 0.9f);
        particle.startColor = pColor; 

        // set a random scale when instantiate.
        float lScale = Random.Range(0.5f, 1.5f);
        sprite.scale = new Vector2(lScale, lScale);
        iTween.ScaleTo(gameObject,
                       iTween.Hash("x", 1.08f, "y", 1.08f,
                                   "time", 1f));
        // destroy this instance after 1s.
        Destroy(gameObject, 1f);
    }
}
