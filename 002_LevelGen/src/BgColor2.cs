using UnityEngine;

public class BgColor2 : MonoBehaviour {

	public exSpriteBorder spriteBorder;
	public CatAvatar catAvatar;

	private exSprite sprite;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<exSprite>();	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The background, its border and the cat's hat are always recoloured together.
	/// </summary>
	public void changeColor( Color pColor ) {
		sprite.color = pColor;
		spriteBorder.color = pColor;
		// The colour is passed by reference, so changeHatColor can change the caller's copy.
		catAvatar.changeHatColor(ref pColor);
	}

}
