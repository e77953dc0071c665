/*
 * A colour palette button. Awake caches its own exSprite and, when color is not -1, hides it until
 * init supplies the colour and index and shows it again. changeActiveColor swaps between the
 * spriteName and spriteName+"On" atlas entries and picks targetColor. While the button is active,
 * Update applies that colour and passes it to the parent's BgColor2.
 */
using UnityEngine;

public class BtColor : Button {

	public int color;
	public string spriteName;
	public exSprite colorSprite;
	public exSprite pencil;

	private exSprite sprite;

	private Color targetColor;
	private Color defaultColor;


	public BtColor() {

	}

	public void init(Color pColor, int pColorIndex) {
		color = pColorIndex;
		defaultColor = pColor;
		transform.renderer.enabled = true;

		if (colorSprite != null) {
			colorSprite.transform.renderer.enabled = true;
			colorSprite.color = pColor;
		}
		else {
			sprite.color = Color.black;
		}

		if (sprite != null) {
			targetColor = Color.white;
			// Index 0 takes the swatch colour as its target at once; other indices keep white
			// until they are activated.
			if (pColorIndex == 0) {
				colorize();
			}
		}

		if (pencil != null) {
			pencil.transform.renderer.enabled = true;
		}
	}

	void Awake() {
		sprite = GetComponent<exSprite>();

		if (color != -1) {
			transform.renderer.enabled = false;
			
			if (colorSprite != null) {
				colorSprite.transform.renderer.enabled = false;
			}
		}
	}

	void Start () {
	
	}

	public void hide() {
		transform.renderer.enabled = false;

		if (colorSprite != null) {
			colorSprite.transform.renderer.enabled = false;
		}

		if (pencil != null) {
			pencil.transform.renderer.enabled = false;
		}
	}

	void colorize() {
		if (colorSprite != null) {
			targetColor = colorSprite.color;
		}
	}

	protected override void changeActiveColor() {
		if (isActive) {
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName + "On"), false);
			if (colorSprite != null) {
				colorize();
			}
			else {
				targetColor = Color.black;
			}
		}
		else {
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName), false);
			sprite.color = Color.white;
			targetColor = sprite.color;
		}
	}


	void Update () {
		if (isActive) {
			if (targetColor != sprite.color || defaultColor == Color.white) {
				exSprite parentSprite = transform.parent.GetComponent<exSprite> ();
				// A lerp factor of 1 returns targetColor itself, so the colour is applied within
				// one frame. The white-default check keeps pushing the colour to the parent every
				// frame, even when it has not changed.
				sprite.color = Color.Lerp (sprite.color, targetColor, 1f);
				parentSprite.GetComponent<BgColor2>().changeColor(sprite.color);
			}
		}
	}
}
