/*
 * A puzzle number label. setText parses the text and shows it, and checkIsAGroup treats values
 * above 100 as grouped, showing the value minus 100 alongside groupSprite. setCheck animates the
 * label shrinking away or returning.
 */
using UnityEngine;

public class Number : MonoBehaviour {
	private bool check;
	private exSpriteFont font;
	
	private bool isGrouped = false;
	private short number;
	public exSprite groupSprite;

	void Awake() {
		check = false;
		font = GetComponent<exSpriteFont>();
	}
	
	public void setCheck(bool pIsChecked) {
		check = pIsChecked;
		if (pIsChecked) {
			iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easeType", "easeInBack")); 
			iTween.PunchRotation(gameObject, iTween.Hash("y", 640f, "time", 0.4f, "easeType", "easeOutCirc")); 
			// hide runs after the 0.5 s shrink and checks the state again, so unchecking within
			// that time leaves the label visible.
			Invoke("hide", 0.5f);
		}
		else {
			iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "easeType", "easeInBack")); 
			transform.renderer.enabled = true;
			transform.rotation = Quaternion.identity;
		}

		if (!check && isGrouped){
			groupSprite.renderer.enabled = true;
		}
	}
	
	public bool isChecked() {
		return check;
	}

	public void setText(string pText) {
		// The text must parse as an int; the cast to short wraps any value outside the short
		// range.
		number = (short) int.Parse(pText);

		if (font == null) {
			font =  GetComponent<exSpriteFont>();
		}

		groupSprite.renderer.enabled = false;
		
		font.text = pText;
	}

	public void checkIsAGroup() {
		// For example, 103 shows as 3 with the group marker, while 100 is not grouped.
		if (number > 100) {
			font.text = (number-100).ToString();
			groupSprite.renderer.enabled = true;
			isGrouped = true;
		}
	}

	public bool isAGroup() {
		return isGrouped;
	}

	public void hide() {
		if (isChecked()) {
			font.renderer.enabled = false;
			groupSprite.renderer.enabled = false;
		}
	}

	public int getNumber() {
		return number;
	}

	public int getDisplayValue() {
		if (number > 100) {
			return number-100;
		}
		return number;
	}

	public void setColor(Color pColor) {
		font.botColor = pColor;
		font.topColor = pColor;
	}

	public string getText() {
		return font.text;
	}
}
