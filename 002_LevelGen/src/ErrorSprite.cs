using UnityEngine;

/// <summary>
/// Error marker that starts hidden; visibility is the renderer's enabled flag.
/// </summary>
public class ErrorSprite : MonoBehaviour
{
    // Use this for initialization
    void Awake () 
    {
        hide();
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    /// <summary>
    /// Hide the error sprite.
    /// </summary>
    public void hide()
    {
        // Only the renderer is toggled, so the object and its scripts stay active.
        transform.renderer.enabled = false;
    }

    /// <summary>
    /// Display the error sprite.
    /// </summary>
    public void display()
    {
        transform.renderer.enabled = true;
        // The punch gives feedback each time display() is called, even if already visible.
        iTween.PunchScale(gameObject, new Vector3(1.0f, 1f, 0f), 0.3f);
    }
    /// <summary>
    /// Determines whether the error sprite is displayed.
    /// </summary>
    /// <returns>true if it is displayed false otherwise.</returns>
    public bool isDisplayed()
    {
        return transform.renderer.enabled;
    }
}
