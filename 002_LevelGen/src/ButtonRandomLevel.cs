using UnityEngine;

/*
 * Class ButtonRandomLevel
 *
 * Class for the 3 random buttons at the top of the difficutly screen
 * */
public class ButtonRandomLevel : MonoBehaviour {
	/*
	 * Attribute difficulty.
	 *
	 * Value corresponding to choosen difficulty
	 * */
	public int difficulty;

	/*
	 * Method Start
	 *
	 * entering animation
	 * */
	void Start () {
		// Each tween draws its own random delay, so the slide and the spin start out of step.
		iTween.MoveFrom(gameObject, iTween.Hash("x", 1000f, "time", 1f, "delay", Random.Range(0f, 0.5f)));
		iTween.RotateFrom(gameObject, iTween.Hash("z", 180f, "time", 1f, "delay", Random.Range(0f, 0.5f)));
		// Shown only once every level in every gallery of this difficulty is done.
		gameObject.SetActive(PlayerInfo.Instance.getNumberOfLevelForThisDifficulty(difficulty) >= Constants.NUMBER_OF_LEVEL_PER_GALLERY * Constants.NUMBER_OF_GALLERY_PER_DIFFICULTY);
	}

	public void displayTouchAnim() {
	}
}
