using UnityEngine;

public class PopupWait : MonoBehaviour {

    /// <summary>
    /// Text set through setText; the field name is used as it stands.
    /// </summary>
    public exSpriteFont decription;

    // Use this for initialization
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    public void setText(string pText)
    {
        decription.text = pText;
    }
}
