/*
 * A Button variant that only adds a public year field.
 */
using UnityEngine;

public class ButtonMenuTuesdaySeason : Button {

	public int year;

	public ButtonMenuTuesdaySeason() {

	}
}
