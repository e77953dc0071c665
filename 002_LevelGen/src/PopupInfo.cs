/*
 * Holds the title and description text of an information popup.
 */
using UnityEngine;

public class PopupInfo : MonoBehaviour {

    public exSpriteFont title;
    public exSpriteFont description;
}
