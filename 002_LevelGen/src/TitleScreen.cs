/*
 * Drives the title screen. Start shows the weekly and season buttons according to tutorial
 * progress and marks buttons that can resume a saved level. It then either forwards straight to a
 * level-selection scene or reveals the screen, starts the weekly-week check and caches ads. Update
 * starts a looping warning animation once the weekly countdown reaches zero days while the
 * week-completed check is hidden. A separate coroutine can capture the screen and post it as a
 * photo.
 */
using System.Collections;
using Facebook;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using ChartboostSDK;
using UnityEngine;

public class TitleScreen : MonoBehaviour {
	public Button btTuesday;
	public Button btPlay;
	public Button btSeason;
	public MoreGames moreGames;

	public exSprite tuesdayCheckSprite;
	public exSprite tuesdayContinueSprite;
	public exSprite seasontuesdayContinueSprite;
	public exSprite continueSprite;
	public TuesdayTimeLeft tuesdayTimeLeft;

	public CatAvatar catAvatar;
	public exSpriteFont timeLeft;

	public void hideButtons(){
		TransformUtils.setDisplay (btTuesday.transform, false);
		TransformUtils.setDisplay (btPlay.transform, false);
	}

	public void showButtons(){
		TransformUtils.setDisplay (btTuesday.transform, true);
		TransformUtils.setDisplay (btPlay.transform, true);
	}

	private ScreensManager screenManager;
	
	/// <summary>
	/// Awake runs before Start, so the frame rate cap and the sound setting are applied before any
	/// screen setup.
	/// </summary>
	void Awake(){
		Application.targetFrameRate=30;
		
		PlayerInfo.Instance.mustDisableSound();
	}

	/// <summary>
	/// Waiting for the end of the frame lets ReadPixels copy the fully rendered frame. The whole
	/// screen goes into an RGB24 texture, is encoded as PNG and is posted as multipart form data to
	/// the photos endpoint.
	/// </summary>
	private IEnumerator TakeScreenshot()
	{
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		tex.ReadPixels( new Rect(0, 0, width, height ), 0, 0 );
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		
		var wwwForm = new WWWForm();
		wwwForm.AddField("message", "Message de test");
		wwwForm.AddBinaryData("image", screenshot, "HungryCatPicross.png");
		
		FB.API("me/photos", Facebook.HttpMethod.POST, null, wwwForm);
	}

	/// <summary>
	/// Runs only when logged in and posts the current sardine total as the score; the response is
	/// only logged.
	/// </summary>
	private void newFaceBookScore(){
		if (FB.IsLoggedIn)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict["score"] = PlayerInfo.Instance.getSardines().ToString();
			FB.API("/me/scores", Facebook.HttpMethod.POST, r => { Debug.Log("Result: " + r.Text); }, dict);
		}
	}

	private void onChallengeClicked()
	{		
	}

	private void appRequestCallback(FBResult result)
	{		
	}

	void Start () {
		btTuesday.gameObject.SetActive (false);
		btSeason.gameObject.SetActive (false);
		// Tutorial state 6 or more unlocks the weekly and season buttons; otherwise the play
		// button takes the weekly button's place.
		if (PlayerInfo.Instance.getTutorialState () >= 6) {
			btTuesday.gameObject.SetActive (true);
			btSeason.gameObject.SetActive (true);
		}else{
			btPlay.transform.position = btTuesday.transform.position;
		}

		tuesdayCheckSprite.renderer.enabled = false;
		continueSprite.renderer.enabled = false;
		tuesdayContinueSprite.renderer.enabled = false;
		seasontuesdayContinueSprite.renderer.enabled = false;
		
		// The screen is parked at x = 1000 and only brought back to x = 0 in the else branch, so
		// when the scene is forwarded to a level selection the title never appears.
		transform.position=new Vector3(1000,transform.position.y,0);
		
		screenManager = FindObjectOfType<ScreensManager>();
		screenManager.setCurrentScreen(transform);
		screenManager.hud.setBackground (false);
		// The flag is cleared before changing scene so the next visit to the title shows it
		// normally; isCurrentLevelIsTuesday picks the weekly or the normal selection.
		if (PlayerInfo.Instance.loadSelectionLevelFromGameScene) {
			PlayerInfo.Instance.loadSelectionLevelFromGameScene=false;
			if(PlayerInfo.Instance.isCurrentLevelIsTuesday){
				screenManager.changeScene("TuesdayLevelSelection");
			}else{
				screenManager.changeScene("LevelSelection");
			}
		} else {
			catAvatar.distract();
			transform.position=new Vector3(0,transform.position.y,0);
			screenManager.hud.setBackground (true);
			// A continue id of 0 or more means a saved level exists; a negative id means there is
			// nothing to resume.
			if(PlayerInfo.Instance.getContinueLevelId () >= 0){
				continueSprite.renderer.enabled = true;
				btPlay.label.text=LanguageManager.Instance.getString("continue");
			}
			if(PlayerInfo.Instance.getContinueTuesdayLevelId () >= 0){
				tuesdayContinueSprite.renderer.enabled = true;
				btTuesday.label.text=LanguageManager.Instance.getString("continue_tuesday");
			}
			if(PlayerInfo.Instance.getContinueTuesdaySeasonLevelId () >= 0){
				seasontuesdayContinueSprite.renderer.enabled = true;
				btSeason.label.text=LanguageManager.Instance.getString("continue");
			}
			StartCoroutine(checkTuesdayWeek());
			if(moreGames.gameObject.activeSelf){
				StartCoroutine(moreGames.getLanbeLor());
			}
			// The time-left label grows from zero width over 0.5 s after a 1 s delay.
			iTween.ScaleFrom(timeLeft.gameObject,iTween.Hash("x",0f,"time",0.5f,"delay",1f));
			timeLeft.renderer.enabled=true;
			
			if(PlayerInfo.Instance.shouldDisplayAds()){
				Chartboost.cacheInterstitial(CBLocation.Default);
				PlayerInfo.Instance.loadAd();
			}
		}
	}

	/// <summary>
	/// Fetches the current week number as text. A different week hides the completion check, and
	/// the same week with every weekly level finished shows it. On a network error or a non-integer
	/// reply the sprite is left as it was.
	/// </summary>
	public IEnumerator checkTuesdayWeek (){
		bool error = false;
		WWW www = new WWW (Constants.URL_TUESDAY_WEEK);
		yield return www;
		if (www.error != null) {
			error=true;
		} else {
			int weekNumber;
			if(int.TryParse(www.text,out weekNumber)){
				if(weekNumber != PlayerInfo.Instance.getCurrentWeek()){
					//nouvelle semaine tuesday
					tuesdayCheckSprite.renderer.enabled=false;
				}else{
					if (PlayerInfo.Instance.allTuesdayLevelFinished ()) {
						//semaine OK
						tuesdayCheckSprite.renderer.enabled=true;
					}
				}
			}else{
				error=true;
			}
		}
	}
	
	/// <summary>
	/// Set once the warning tween starts, so the looping punch-scale is created a single time
	/// rather than again on every frame.
	/// </summary>
	private bool warningEnabled;
	void Update () {
		if (
			    !warningEnabled 
			&&  !tuesdayCheckSprite.renderer.enabled  
			&&  tuesdayTimeLeft.getDayLeft() == 0) {
			//anim
			warningEnabled=true;
			iTween.PunchScale(tuesdayTimeLeft.gameObject,iTween.Hash("y",2f,"time",0.5f,"delay",2f,"loopType","loop"));
		}
	}
}
