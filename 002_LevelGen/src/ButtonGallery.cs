/*
 * A gallery menu button that, on Start, titles itself with the localized gallery name and fills in
 * star and painting counts for the current difficulty. Gallery 1 is never locked here; later
 * galleries lock unless the previous gallery is fully completed or a debug flag is set.
 */
using UnityEngine;

public class ButtonGallery : Button {
	
	public exSpriteFont starsTxt;
	public exSpriteFont paintingTxt;
	public int galleryId; 
	public PaintMessage paintMessage;

	public ButtonGallery() {

	}

	void Start() {
		if (label != null) {
			label.renderer.enabled = false;
		}

		paintMessage.GetComponent<exSpriteFont>().text = LanguageManager.Instance.getString("gallery")+" "+ galleryId.ToString(); 

		if (starsTxt != null) {
			starsTxt.text = PlayerInfo.Instance.getNumberOfStarsForThisGallery(PlayerInfo.Instance.currentDifficulty, galleryId).ToString();
		}

		if (paintingTxt != null) {
			paintingTxt.text = PlayerInfo.Instance.getNumberOfLevelForThisGallery(PlayerInfo.Instance.currentDifficulty, galleryId).ToString();
		}

		// For example, gallery 3 locks while gallery 2 has fewer finished levels than
		// NUMBER_OF_LEVEL_PER_GALLERY.
		if (galleryId > 1 && !Constants.DEBUG_ALL_LEVELS_VISIBLE && !Constants.DEBUG_ALL_GALLERIES_UNLOCKED && PlayerInfo.Instance.getNumberOfLevelForThisGallery(PlayerInfo.Instance.currentDifficulty, galleryId-1) != Constants.NUMBER_OF_LEVEL_PER_GALLERY) {
			paintMessage.mustBeDisplayed = false;
			paintMessage.color = Color.black;
			paintMessage.background.color = Color.black;
			isEnable = false;
			if (label != null) {
				label.text = LanguageManager.Instance.getString("gallery_locked");
				label.renderer.enabled = true;
			}
		}
			
		if (isEnable) {
			// Only enabled buttons remove their exSprite component and turn the GameObject's
			// renderer back on.
			Destroy(GetComponent<exSprite>());
			transform.renderer.enabled = true;
		}
	}
}
