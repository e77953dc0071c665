/*
 * Draws a centred text field for the player name and saves the cleaned name to PlayerPrefs
 * "PlayerName" every frame. Start sizes the layout and picks a GUI skin from the screen
 * resolution.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class changeNamePrompt : MonoBehaviour {
	public int buttonWidth = 120;
	public int buttonHeight = 100;
	public int margin = 10;
	public GUISkin GUISmall;
	public GUISkin GUIMedium;
	public GUISkin GUILarge;
	GUISkin myGUI = null;
	public string playerName;
	public string password;
	public int minScreenWidth = 800;
	public int minScreenHeight = 480;
		
	void Start () {
		myGUI = GUISmall;
		// The width is always 75% of the screen; for example, 800 pixels gives 600.
		buttonWidth = (int)(Screen.width*0.75f);
		
		// Don't scale up if it's below minimum size
		if (Screen.width >= minScreenWidth && Screen.height >= minScreenHeight) {
			margin = (int)(0.067f * Screen.height);
			buttonHeight = (int)(0.15f * Screen.height);
			if (Screen.width >= 1024 && Screen.height >= 768) {
				myGUI = GUIMedium;
			}
			// This is checked after the medium test, so screens that pass both end up with
			// GUILarge.
			if (Screen.width >= 2048 && Screen.height >= 1536) {
				myGUI = GUILarge;
			}
		}
		if (!PlayerPrefs.HasKey("PlayerName")) {
			PlayerPrefs.SetString("PlayerName", "Player Name");
		}
	}

	void OnGUI () {
		GUI.skin = myGUI;
		
		GUI.Label (new Rect (Screen.width / 2 - buttonWidth / 2, 0, buttonWidth, margin), "Change name to:");
		playerName = PlayerPrefs.GetString("PlayerName");
		// The text is read back from PlayerPrefs each frame and limited to 12 characters.
		playerName = GUI.TextField(new Rect (Screen.width / 2 - buttonWidth / 2, margin, buttonWidth, buttonHeight), playerName, 12);
		playerName = playerName.ToUpper();
		
		playerName = playerName.Replace("Ä", "A");
		playerName = playerName.Replace("Ö", "O");
		playerName = playerName.Replace("Å", "A");
		// After upper-casing and folding Ä, Ö and Å, any remaining character outside A–Z, digits,
		// underscore and space becomes an underscore. For example, "jö-1" becomes "JO_1".
		playerName = Regex.Replace(playerName, "[^A-Z0-9_ ]", "_");
		PlayerPrefs.SetString("PlayerName", playerName);
	}
}
