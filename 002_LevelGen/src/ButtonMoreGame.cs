/*
 * A Button variant holding a url field; its Start is empty.
 */
using UnityEngine;

public class ButtonMoreGame : Button {

	public string url;

	public ButtonMoreGame() {

	}

	void Start() {

	}
}
