/*
 * On start, spins the sardine sprite 720 degrees about y for 1.5 s after a 1.5 s pause.
 */
using UnityEngine;

public class PopupTuesdayFinished : MonoBehaviour 
{
    public exSprite sardineSprite;

    void Start()
    {
        iTween.PunchRotation(sardineSprite.gameObject, iTween.Hash("y", 720f, 
                                                                   "time", 1.5f, 
                                                                   "delay", 1.5f, 
                                                                   "easeType", "easeOutCirc"));
    }
}
