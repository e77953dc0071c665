/*
 * Reveals a painted banner after a delay. The background stretches horizontally from zero to full
 * width, then the text and any extra transforms become visible. Start hides everything and tints
 * the background and the text outline from one colour; Update drives the reveal from an
 * accumulated time.
 */
using UnityEngine;

public class PaintMessage : MonoBehaviour 
{
    public Color color = Color.white;
    public exSprite background;
    public float delay;
    public bool mustBeDisplayed = true;
    public PaintDrop paintDropPrefab;
    public bool HFlip;
    public float duration = -1;
    /// <summary>
    /// Length of the stretch phase that follows delay.
    /// </summary>
    private float apparitionTime = 0.1f;
    public Transform[] transformToDisplay;

    private float time;
    private float hFlipMultiplicator = 1;

    // Use this for initialization
    void Start () 
    {
        renderer.enabled = false;
        background.renderer.enabled = false;
        background.color = color;
        transform.GetComponent<exSpriteFont>().outlineColor = new Color(color.r - 0.1f, color.g - 0.1f, color.b - 0.1f);
        background.scale = new Vector2(0, 1);

        if (duration != -1)
        {
            // With duration 2 and delay 1 the object is destroyed 3.6 s after Start; a duration of
            // -1 keeps it.
            Destroy(gameObject, delay + duration + apparitionTime + 0.5f);
        }

        if (HFlip)
        {
            hFlipMultiplicator = -1f;
        }

        setTransformToDisplay(false);
    }

    /// <summary>
    /// Sets the transforms to display.
    /// </summary>
    /// <param name="pValue">If set to <c>true</c> p value.</param>
    private void setTransformToDisplay(bool pValue)
    {
        if (transformToDisplay != null && transformToDisplay.Length > 0)
        {
            int lSize = transformToDisplay.Length;
            for (int i = 0; i < lSize; i++)
            {
                transformToDisplay[i].renderer.enabled = pValue;
            }
        }
    }
    
    // Update is called once per frame
    void Update () 
    {
        if (mustBeDisplayed && time > delay)
        {
            background.renderer.enabled = true;
            if (time < apparitionTime + delay)
            {
                // Grows from zero to full width over the grow time that follows the delay.
                background.scale = new Vector2(hFlipMultiplicator * ((time - delay) / apparitionTime), 1);
            }
            else if (background.scale.x != 1f && !HFlip || background.scale.x != -1f && HFlip)
            {
                // This runs once, because after the snap the scale equals 1 or -1 and the test
                // above fails.
                background.scale = new Vector2(hFlipMultiplicator * 1f, 1f);
                renderer.enabled = true;
                setTransformToDisplay(true);
            }
        }

        time += Time.deltaTime;
    }
}
