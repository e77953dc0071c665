using UnityEngine;

/*
 * Class NavigationButtons
 *
 * Retry an next buttons in recap menu
 **/
public class NavigationButtons : MonoBehaviour {

	public Button btRetry;
	public Button btNext;
	
	/*
	 * Method Start
	 *
	 * Hide buttons which must be hide first
	 **/
	void Start () {
		setRender(btRetry, false);
		setRender(btNext, false);
	}
	
	void Update () {
		
	}

	/*
	 * Method showRecapButtons
	 * 
	 * Entering animations for retry an next buttons
	 **/
	public void showRecapButtons() {
		// Moves the whole group to Y 0 while the buttons are made visible at the same moment.
		iTween.MoveTo(gameObject, iTween.Hash("Y", 0, "time", .5f, "easeType", "easeOutSin"));
		setRender(btRetry, true);
		setRender(btNext, true);
	}
	
	/*
	 * Method setRender
	 * <b>private</b>
	 * 
	 * @param : Button pButton
	 * 			bool pEnable
	 * 
	 * set the renderer of button entered in attribute with given boolean and renderer of each children
	 **/
	private void setRender(Button pButton, bool pEnable) {
		pButton.renderer.enabled = pEnable;
		// Only direct children are covered, and each one needs a renderer.
		foreach (Transform child in pButton.transform) {
			child.renderer.enabled = pEnable;
		}
	}
}
