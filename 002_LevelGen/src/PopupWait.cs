using UnityEngine;

public class PopupWait : MonoBehaviour {

    /// <summary>
    /// Text set through setText.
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
