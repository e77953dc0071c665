using UnityEngine;

/// <summary>
/// Tints each child gallery button's paint message with the colour of the current difficulty.
/// </summary>
public class GallerySelection : MonoBehaviour {

	// Use this for initialization
	void Start () {
		foreach(Transform child in transform) {
			if (child.GetComponent<ButtonGallery>() != null) {
				child.GetComponent<ButtonGallery>().paintMessage.color = Constants.DIFFICULTY_COLOR[PlayerInfo.Instance.currentDifficulty];
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	 
	}
}
