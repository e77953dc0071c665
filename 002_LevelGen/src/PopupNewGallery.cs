/*
 * On start, awards 5000 sardines through the main camera's header and one magic paint brush to the
 * player. It then spins the brush and sardine sprites through 720 degrees about y for 1.5 s after
 * a 1.5 s pause.
 */
using UnityEngine;

public class PopupNewGallery : MonoBehaviour 
{
    public exSprite magicBrushSprite;
    public exSprite sardineSprite;

    // Use this for initialization
    void Start () 
    {
        // The award runs each time this component starts.
        Camera.main.GetComponent<TuesdayCamera>().screenManager.hud.topHeader.addSardine(5000);
        PlayerInfo.Instance.addMagicPaintBrush();

        iTween.PunchRotation(magicBrushSprite.gameObject, iTween.Hash("y", 720f, 
                                                                      "time", 1.5f, 
                                                                      "delay", 1.5f, 
                                                                      "easeType", "easeOutCirc"));

        iTween.PunchRotation(sardineSprite.gameObject, iTween.Hash("y", 720f, 
                                                                   "time", 1.5f, 
                                                                   "delay", 1.5f, 
                                                                   "easeType", "easeOutCirc"));
    }
}
