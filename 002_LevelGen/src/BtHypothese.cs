/*
 * A toggle button whose changeActiveColor shows the atlas sprite spriteName+"On" while active and
 * spriteName otherwise.
 */
using UnityEngine;

public class BtHypothese : Button {

	public string spriteName;

	public BtHypothese() {

	}

	protected override void changeActiveColor() {
		exSprite sprite = GetComponent<exSprite>();
		if (isActive) {
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName + "On"), false);
		}
		else {
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName(spriteName), false);
		}
	}
}
