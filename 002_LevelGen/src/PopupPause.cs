using UnityEngine;

public class PopupPause : MonoBehaviour {

    public Transform activeColorButton;
    public Transform checkSprite;

    // Use this for initialization
    void Start () 
    {
        // Black is treated as "no colour chosen", so the camera keeps its colour.
        if (PlayerInfo.Instance.activeBgColor != Color.black)
        {
            foreach (Transform child in transform)
            {
                // Matches by exact colour on children named btBg; the check mark moves to the
                // matching button.
                if (child.name.Contains("btBg") && child.GetComponent<exSprite>().color == PlayerInfo.Instance.activeBgColor)
                {
                    checkSprite.position = new Vector3(child.position.x, child.position.y, checkSprite.position.z);
                    Camera.main.backgroundColor = PlayerInfo.Instance.activeBgColor;
                }
            }
        }
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    /// <summary>
    /// Moves the check mark.
    /// </summary>
    /// <param name="pX">P x.</param>
    /// <param name="pY">P y.</param>
    public void moveCheckMark(float pX, float pY)
    {
        checkSprite.position = new Vector3(pX, pY, checkSprite.position.z);
    }
}
