/*
 * A difficulty menu button that, on Start, fills its optional stars and paintings labels with
 * PlayerInfo totals for difficultyId.
 */
using UnityEngine;

public class ButtonDifficulty : Button {
	
	public exSpriteFont starsTxt;
	public exSpriteFont paintingTxt;

	public int difficultyId; 

	public ButtonDifficulty() {
		
	}

	void Start() {
		if (starsTxt != null) {
			starsTxt.text = PlayerInfo.Instance.getNumberOfStarsForThisDifficulty(difficultyId).ToString();
		}
		
		if (paintingTxt != null) {
			paintingTxt.text = PlayerInfo.Instance.getNumberOfLevelForThisDifficulty(difficultyId).ToString();
		}
	}
}
