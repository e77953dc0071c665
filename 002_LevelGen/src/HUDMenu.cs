/*
 * A shared menu HUD. Start hides the premium button when ads are off, shows the options sprite in
 * place of back, shifts bottomButtons by the camera's bottom offset and scales them in. It then
 * enables achievements and highscores only when the player is signed in or cloud save is off.
 * changeColor sets a target that Update eases the background toward, while displayNavigation and
 * hideNavigation swap the back sprite along with the top header.
 */
using UnityEngine;

/*
 * Class HUDMenu
 *
 * Basic HUD for all menu (except in game). Contains back button and a topHeader for compatibles screens.
 **/
public class HUDMenu: MonoBehaviour
{
	public Button buttonBack;
	public Button premiumButton;
	public TopHeader topHeader;
		
	public exSprite backgrounnd;
	public Transform bottomButtons;
		
	/// <summary>
	/// The colour the background eases toward in Update; it starts as white.
	/// </summary>
	private Color backgroundTargetColor;
		
		
	public Button googlePlayButton;
	public Button achievementButton;
	public Button highscoreButton;
		
	/*
	 * Method Awake
	 *
	 * Set background color
	 **/
	private void Awake ()
	{
		backgroundTargetColor = new Color (1, 1, 1);
	}
		
	private void Start ()
	{
			
		if (!PlayerInfo.Instance.shouldDisplayAds ()) {
			hidePremiumButton ();
		}
		buttonBack.transform.position = new Vector3 (TuesdayCamera.getXLeftBorder () + 50, buttonBack.transform.position.y, buttonBack.transform.position.z);
		hideNavigation ();

		backgroundTargetColor = new Color (1, 1, 1);
		#region bottomButtons position
		// Adds the camera offset to the current y, so every call moves the bar again;
		// removeAdJustBought applies the same shift once more.
		bottomButtons.position = new Vector3 (0, bottomButtons.position.y + Camera.main.GetComponent<TuesdayCamera> ().getYBottomDecal (), bottomButtons.position.z);
		iTween.ScaleFrom (bottomButtons.gameObject, iTween.Hash ("x", 0, "time", 0.5f, "delay", 1f));
		#endregion
			
		checkDisplayGooglPlay ();
	}
		
	//check if player is logged in Google Play
	public void checkDisplayGooglPlay ()
	{
		// When the player is signed in or cloud save is disabled, the sign-in button is destroyed
		// and both score buttons become visible and tappable. Otherwise the score buttons are
		// hidden and their colliders are turned off so taps do not reach them.
		if (Social.localUser.authenticated || !Constants.CLOUD_SAVE_ACTIVE) {
			Destroy (googlePlayButton.gameObject);
			TransformUtils.setDisplay (achievementButton.transform, true);
			achievementButton.collider.enabled = true;		
			TransformUtils.setDisplay (highscoreButton.transform, true);
			highscoreButton.collider.enabled = true;
		} else {
			TransformUtils.setDisplay (achievementButton.transform, false);
			achievementButton.collider.enabled = false;			
			TransformUtils.setDisplay (highscoreButton.transform, false);
			highscoreButton.collider.enabled = false;
		}
	}
		
		
	private void hidePremiumButton ()
	{
		// Does nothing when no premium button is assigned.
		if (premiumButton != null) {
			TransformUtils.setDisplay (premiumButton.transform, false);
			premiumButton.setActive (false);
		}
	}
		
	public void removeAdJustBought ()
	{
		hidePremiumButton ();
		bottomButtons.position = new Vector3 (0, bottomButtons.position.y + Camera.main.GetComponent<TuesdayCamera> ().getYBottomDecal (), bottomButtons.position.z);
	}
		
	/*
	 * Method displayNavigation
	 * 
	 * For all screens wich need navigation bar
	 **/
	public void displayNavigation ()
	{
		//back button
		exSprite sprite = buttonBack.GetComponent<exSprite> ();
		sprite.SetSprite (sprite.atlas, sprite.atlas.GetIndexByName ("buttonBack"), false);
			
		topHeader.display ();
	}

	/*
	 * Method hideNavigation
	 * 
	 * Hide the navigation bar
	 **/
	public void hideNavigation ()
	{
		//back button
		exSprite sprite = buttonBack.GetComponent<exSprite> ();
		// Changing the atlas entry is what makes the same button read as options or back.
		sprite.SetSprite (sprite.atlas, sprite.atlas.GetIndexByName ("buttonOption"), false);
			
		topHeader.hide ();
		// Places the button's centre half a sprite width in from the left screen border.
		buttonBack.transform.position = new Vector3 (TuesdayCamera.getXLeftBorder () + sprite.width / 2, buttonBack.transform.position.y, buttonBack.transform.position.z);
	}
		
	/*
	 * Method hideTopHeader
	 * 
	 * Hide the top header.Just for the home screen
	 **/
	public void hideTopHeader ()
	{
		topHeader.hide ();
	}
		
	/*
	 * Method setBackground
	 * 
	 * Show or hide the background
	 **/
	public void setBackground (bool pDisplayValue)
	{
		backgrounnd.renderer.enabled = pDisplayValue;
	}
		
	/*
	 * Method changeColor
	 *
	 * @param : Color pColor
	 * */
	public void changeColor (Color pColor)
	{
		topHeader.changeColor (pColor);
		// Lightens each channel by 0.2; for example, (0.5, 0.3, 0.1) becomes (0.7, 0.5, 0.3).
		backgroundTargetColor = new Color (pColor.r + 0.2f, pColor.g + 0.2f, pColor.b + 0.2f);
	}
		
	/*
	 * Method changeColor
	 * 
	 * @param : int pColorId
	 * */
	public void changeColor (int pColorId)
	{
		// pColorId must be a valid index into Constants.DIFFICULTY_COLOR; the same 0.2 lightening
		// is applied.
		topHeader.changeColor (Constants.DIFFICULTY_COLOR [pColorId]);
		backgroundTargetColor = new Color (Constants.DIFFICULTY_COLOR [pColorId].r + 0.2f, Constants.DIFFICULTY_COLOR [pColorId].g + 0.2f, Constants.DIFFICULTY_COLOR [pColorId].b + 0.2f);
	}
		
	public void setTexts (string pTitle, string pSubTitle, string pStarsTxt, string pPaintingTxt)
	{
		topHeader.setTexts (pTitle, pSubTitle, pStarsTxt, pPaintingTxt);
	}
		
	public void setTexts (string pTitle, string pSubTitle)
	{
		topHeader.setTexts (pTitle, pSubTitle);
	}
		

	private void Update ()
	{
		if (backgroundTargetColor != backgrounnd.color) {
			// Moves halfway to the target each frame, so a channel going from 0 to 1 reads 0.5,
			// 0.75, 0.875; updating stops once the colours compare equal.
			backgrounnd.color = Color.Lerp (backgrounnd.color, backgroundTargetColor, 0.5f);
		}
	}
	
}
