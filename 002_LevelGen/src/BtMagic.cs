/*
 * A button showing the player's magic brush count from PlayerInfo. The count is reread whenever
 * the active state is redrawn, and a plus icon replaces the label when the count reads zero.
 */
using UnityEngine;

public class BtMagic : Button {

	public string spriteName;

	private float yLabelPosInit;
	public SpriteRenderer plusSprite;

	public BtMagic() {

	}

	void Awake() {
		plusSprite.gameObject.SetActive(false);
	}

	void Start() {
		label.text = PlayerInfo.Instance.getMagicPaintBrushNumber().ToString();
		yLabelPosInit = label.transform.position.y;

		updatePlusDisplay();
	}

	protected override void changeActiveColor() {
		exSprite sprite = GetComponent<exSprite>();
		label.text = PlayerInfo.Instance.getMagicPaintBrushNumber().ToString();
		if (isActive) {
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName + "On"), false);
		}
		else {
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName), false);
		}

		updatePlusDisplay();
	}

	void updatePlusDisplay() {
		// Compares the displayed text, so label.text must be refreshed from PlayerInfo first, as
		// Start and changeActiveColor both do.
		if (label.text == "0") {
			plusSprite.gameObject.SetActive(true);
			label.gameObject.SetActive(false);
		}
		else {
			plusSprite.gameObject.SetActive(false);
			label.gameObject.SetActive(true);
		}
	}
}
