/*
 * Shows or hides a check mark by tweening its sprite's vertical scale, and keeps the checked state
 * for isChecked.
 */
using UnityEngine;

public class ButtonCheckBox : MonoBehaviour {

	public exSprite checkSprite;

	private bool boxChecked = false;

	// Use this for initialization
	void Start () {
	
	}

	public void setChecked( bool pValue ) {
		boxChecked = pValue;
		if ( boxChecked ) {
			iTween.ScaleTo(checkSprite.gameObject, 
               iTween.Hash("y", 1.0f, 
                           "time", 0.4f,
                          "easeType", "easeOutElastic"));
		}
		else {
			// Unchecking uses a 0.01 second tween, so the mark vanishes at once.
			iTween.ScaleTo(checkSprite.gameObject, 
               iTween.Hash("y", 0.0f,
                           "time", 0.01f));
		}
	}

	public bool isChecked() {
		return boxChecked;
	}

}
