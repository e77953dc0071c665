/*
 * Keeps a static handle to the scene's capture component, so other code can request a capture
 * through InstantCapture, which sets a flag and queues a callback. Awake builds a width-by-height
 * rectangle centred on the screen and registers the instance, so InstantCapture needs Awake to
 * have run.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScreenshotMaker : MonoBehaviour
{
    public int width, height;
    public KeyCode key;
    private bool pressedF = false;
    private static ScreenshotMaker current;

    private Rect rend;
    void Awake()
    {
        rend = new Rect((Screen.width / 2) - (width / 2),
                        (Screen.height / 2) - (height / 2),                      
                        width, height);
        current = this;
    }

    public static void InstantCapture(Action onEndCapture)
    {
        current.pressedF = true;
        current.onEndCapture += onEndCapture;
    }


    private delegate void CapturedScreenshot(bool captured);

    private event Action onEndCapture;
    private event CapturedScreenshot onTryCapture;

    public void TakeScreenshot()
    {
        if (onTryCapture != null)
        {
            onTryCapture(true);
        }
        StartCoroutine(AnimScreenshot());
    }

    /// <summary>
    /// Invokes the queued callbacks, then clears them so each one runs a single time.
    /// </summary>
    private void DeclareEndCapture()
    {
        if (onEndCapture != null)
        {
            onEndCapture();
            onEndCapture = null;
        }
    }

    IEnumerator AnimScreenshot()
    {
        yield break;
    }


    void OnGUI()
    {
        GUI.depth = 100;
    }
}
