/*
 * Builds the 3x3 grid of weekly puzzle pieces and rewards finished ones. During a season, Start
 * reads each piece's XML from bundled resources for the current season week. Otherwise
 * getTuesdayWeek asks for the week number: a new week downloads all nine XMLs into PlayerInfo
 * before displayLevels runs, while the same week either jumps to the game scene to resume or
 * displays the cached XML. displayLevels places the pieces, hides unfinished ones, animates the
 * piece just completed, awards sardines and a completion bonus. Update reloads the scene when the
 * timer asks and toggles the added-sardines label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using Facebook.MiniJSON;
using ChartboostSDK;
using ex2D;

public class TuesdayLevelSelection : MonoBehaviour {
	public Button levelButtonPrefab;
	public exSpriteBorder paintedBorder;
	public exSpriteFont titleLabel;
	public exSpriteFont tuesdayTimeLabel;

	public TuesdayTimeLeft tuesdayTimeLeft;

	public Transform popupTuesdayFinished;
	public Transform popupNewTuesday;

	public IncrementalText sardines;
	public IncrementalText sardinesAdded;

	public Button buttonFacebook;
	public Button buttonRestartSeasonLevel;
	
	public Transform screenshotFeedBack;
	private float paintFrameWidth;
	private float paintFrameHeight;
	private const int nbRow = 3;
	private const int nbColumn = 3;

	private ScreensManager screenManager;

	private float paddingX;
	private float paddingY;

	/// <summary>
	/// Offset of the top-left piece inside this object; displayLevels lays out and frames the grid
	/// from here.
	/// </summary>
	void Start () {
		paddingX=-200;
		paddingY=370;

		// Marks play as weekly, which the title screen reads to return to this scene after a game.
		PlayerInfo.Instance.isCurrentLevelIsTuesday = true;
		
		// Outside a season the grid waits on the network; inside one the countdown is hidden and
		// the title shows the season week number.
		if (!PlayerInfo.Instance.isDuringTuesdaySeason()) {
					StartCoroutine (getTuesdayWeek ());
			} else {
				tuesdayTimeLabel.renderer.enabled=false;
				tuesdayTimeLeft.renderer.enabled=false;
				titleLabel.text = LanguageManager.Instance.getString ("week") + " " + PlayerInfo.Instance.getCurrentSeasonWeek();
				displayLevels ();
			}
		sardinesAdded.transform.renderer.enabled = false;
		sardinesAdded.displayPlus = true;
		sardines.setTextDirect (PlayerInfo.Instance.getSardines());
	}

	/// <summary>
	/// Awake runs before Start, so both buttons are hidden until displayLevels finds all nine
	/// pieces finished.
	/// </summary>
	void Awake(){
		buttonFacebook.gameObject.SetActive (false);
		buttonRestartSeasonLevel.gameObject.SetActive (false);
		if (PlayerInfo.Instance.shouldDisplayInterstitielAds ()) {
			PlayerInfo.Instance.reinitAdTimer();
			Chartboost.showInterstitial (CBLocation.Default);
		}
	}

	/// <summary>
	/// Resolves the parent's ScreensManager on first call and reuses the cached one afterwards.
	/// </summary>
	private ScreensManager getScreenManager(){
		if (screenManager == null) {
			screenManager = transform.parent.GetComponent<ScreensManager> ();
		}
		return screenManager;
	}

	private void displayLevels(){
		int cntLevelFinished = 0;
		string xmlFile;
		bool mustRevealPiece=false;
		string levelResource;
		// Filled only during a season; the season branch further down is the only reader.
		bool[] levelFinished = null;
		if(PlayerInfo.Instance.isDuringTuesdaySeason()){
			levelFinished =	PlayerInfo.Instance.getSeasonLevelFinishForWeek ((short)PlayerInfo.Instance.getCurrentSeasonWeek ());
		}
		for(int i=0;i<nbRow*nbColumn;i++){
			Button bt = (Button)Instantiate(levelButtonPrefab);
			bt.name="TuesdayLevel";
			bt.GetComponent<Level>().levelId=(short)(i+1);
			bt.transform.parent=gameObject.transform;

			if(PlayerInfo.Instance.isDuringTuesdaySeason ()){
									// The week is padded to two digits, so season 2, week 7, piece
									// i = 3 loads Levels/Season2/Tlevel_07_4.
									levelResource = "Levels/Season"+PlayerInfo.Instance.getCurrentSeason()+"/Tlevel_" + (PlayerInfo.Instance.getCurrentSeasonWeek () < 10 ? "0" : string.Empty) + PlayerInfo.Instance.getCurrentSeasonWeek ()  + "_" + (i + 1);
									TextAsset textXml = (TextAsset)Resources.Load (levelResource, typeof(TextAsset));
									XmlDocument xml = new XmlDocument();
									
									if (textXml != null) {
											xml.LoadXml (textXml.text);
											bt.GetComponent<Level> ().initThumbnailTuesdayImage (xml);
									} else {
											// A missing resource ends the method at once, so
											// earlier buttons stay and the border and completion
											// steps are skipped.
											return;
									}
				
			}else{
				// getAllLevels stores "Error" for a slot before downloading it, so that text marks
				// a failed download. Resetting the stored week to 0 makes a later week check see a
				// change and download again, unless the server itself reports week 0.
				xmlFile=PlayerInfo.Instance.getTuesdayXml(i);
				if(xmlFile != null && xmlFile.Contains("Error")){
					PlayerInfo.Instance.setCurrentWeek(0);
					titleLabel.text = LanguageManager.Instance.getString ("error_connection_tuesday");
					return;
				}
				bt.GetComponent<Level>().initThumbnailTuesdayImage(xmlFile);
			}
			exSprite sprite = bt.GetComponent<Level>().GetComponent<exSprite>();
			sprite.SetSprite(sprite.atlas, sprite.atlas.GetIndexByName("tuesdayFrame"), false);
			// Each cell is the sprite plus 16 units horizontally and 44 vertically of spacing.
			paintFrameWidth = sprite.width + 16f;
			paintFrameHeight = sprite.height + 44f;

			// Column is i % 3 and row is i / 3. For i = 5: column 2, row 1, so x = 2 * width +
			// paddingX + sprite.width / 2 and y = paddingY - height. z = -i gives every piece its
			// own depth.
			bt.transform.localPosition=new Vector3((i%nbColumn)*paintFrameWidth+paddingX + sprite.width/2,(-(i/nbRow))*paintFrameHeight + paddingY,-i);
			bool levelFinishHere=false;
			if (PlayerInfo.Instance.isDuringTuesdaySeason()){
				if(levelFinished[i]){
					levelFinishHere=true;
				}
			}else{
				if(PlayerInfo.Instance.isTuesdayLevelFinished(i)){
					levelFinishHere=true;
				}
			}
			// Unfinished pieces are hidden and raised 20 units; finished pieces keep their image
			// while the button's own renderer is turned off.
			if(!levelFinishHere){
				bt.GetComponent<Level>().hide();
				bt.transform.localPosition=new Vector3(bt.transform.localPosition.x,bt.transform.localPosition.y+20,bt.transform.localPosition.z);
			}else{
				bt.renderer.enabled=false;
				// currentLevel is 1-based, hence the -1. Clearing revealLevel makes the spin and
				// reward play only on the first return after finishing that piece.
				if(PlayerInfo.Instance.revealLevel && PlayerInfo.Instance.currentLevel-1 == i){		
					mustRevealPiece=true;
					PlayerInfo.Instance.revealLevel=false;
					iTween.PunchRotation(bt.gameObject,iTween.Hash("y",720f,"time",1.5f,"easeType","easeOutCirc"));
					// Replaying an already done season level gives no sardines, but the pending
					// amount is cleared in both cases.
					if(!PlayerInfo.Instance.isDuringRedoneSeasonLevel){
						sardinesAdded.setTextDirect(PlayerInfo.Instance.sardineToAddTmp);
						iTween.PunchScale(sardinesAdded.gameObject,new Vector3(-1f,-1f,0f),0.5f);
						sardinesAdded.transform.renderer.enabled=true;
						PlayerInfo.Instance.addSardines(PlayerInfo.Instance.sardineToAddTmp);
						StartCoroutine(waitAndIncreaseSardine());
					}
					PlayerInfo.Instance.sardineToAddTmp=0;
				}
				cntLevelFinished++;
			}
		}
		//puzzle border
		paintedBorder.transform.position = new Vector3(paddingX -8f -18, paddingY + 28f +28,1.0f);
		// The border spans three cells plus a 22-unit margin on each side horizontally and a
		// 35-unit margin vertically.
		paintedBorder.width = paintFrameWidth * nbColumn + 22 * 2;
		paintedBorder.height = paintFrameHeight * nbRow + 35 * 2;

		// Reached only when all nine pieces are finished.
		if (cntLevelFinished == nbRow * nbColumn) {

			if(Constants.SOCIAL_SHARE_ACTIVE){
				buttonFacebook.gameObject.SetActive(true);
				buttonFacebook.transform.position = new Vector3(paintedBorder.transform.position.x + paintedBorder.width,paintedBorder.transform.position.y - paintedBorder.height- 42,0);
			}

			if(!PlayerInfo.Instance.isDuringTuesdaySeason()){
				titleLabel.text=LanguageManager.Instance.getString("tuesday_over");
				tuesdayTimeLabel.text=LanguageManager.Instance.getString("time_next_picture");
			}else{
				buttonRestartSeasonLevel.gameObject.SetActive(true);
				buttonRestartSeasonLevel.transform.position = new Vector3(0,paintedBorder.transform.position.y - paintedBorder.height- 42,0);
			}
			// mustRevealPiece is true only when the last piece was finished just now, so the bonus
			// is paid once and not on every later visit: 3000 for a season week, 10000 plus the
			// finished popup for a regular week.
			if(mustRevealPiece && !PlayerInfo.Instance.isDuringRedoneSeasonLevel){
				PlayerInfo.Instance.revealLevel=false;
				if(PlayerInfo.Instance.isDuringTuesdaySeason()){
					//finir une tuesday season => +3000
					sardinesAdded.setTextDirect(3000);
					iTween.PunchScale(sardinesAdded.gameObject,new Vector3(-1f,-1f,0f),0.5f);
					sardinesAdded.transform.renderer.enabled=true;
					PlayerInfo.Instance.addSardines(3000);
					StartCoroutine(waitAndIncreaseSardine());
				}else{
					//finir une tuesday classique => +10000
					sardinesAdded.setTextDirect(10000);
					iTween.PunchScale(sardinesAdded.gameObject,new Vector3(-1f,-1f,0f),0.5f);
					sardinesAdded.transform.renderer.enabled=true;
					PlayerInfo.Instance.addSardines(10000);
					StartCoroutine(waitAndIncreaseSardine());
		
					TuesdayCamera camera = Camera.main.GetComponent<TuesdayCamera>();
					if(camera != null){
						camera.screenManager.setCurrentPopup(camera.displayPopup(popupTuesdayFinished,1)); // 1=>centré
					}
				}

			}			
		}
	}

	/// <summary>
	/// After 2 seconds the main counter animates to the new stored total and the added label counts
	/// down to 0; Update hides that label once it is no longer above zero.
	/// </summary>
	IEnumerator waitAndIncreaseSardine(){
		yield return new WaitForSeconds(2);
		sardines.setText(PlayerInfo.Instance.getSardines());
		sardinesAdded.setText(0);
	}

	void Update () {
		// When the countdown asks for a refresh, reloading this scene runs the whole week check
		// again.
		if(tuesdayTimeLeft.mustRecallTimer()){
			ScreensManager screensManager = FindObjectOfType<ScreensManager>();
			screensManager.changeScene("TuesdayLevelSelection");
		}

		if (sardinesAdded.isSuperiorToZero()) {
						sardinesAdded.transform.renderer.enabled = true;
				} else {
						sardinesAdded.transform.renderer.enabled = false;
				}
	}

	/// <summary>
	/// Downloads the nine pieces of a given week one after another and stops at the first network
	/// error or reply containing "Error". Any failure shows the connection message and resets the
	/// stored week instead of displaying.
	/// </summary>
	public IEnumerator getAllLevels (int pWeek) {
		bool error = false;
		
		for (int i=0; i<nbRow*nbColumn;i++) {
			WWW www = new WWW (Constants.URL_TUESDAY_BY_WEEK+"?id="+(i+1)+"&weekid="+pWeek);
			yield return www;
			if (www.error != null) {
				error=true;
				break;
			} else {
				if(www.text != null && www.text.Contains("Error")){
					error=true;
					break;
				}
				PlayerInfo.Instance.setTuesdayXml(i,www.text);
			}
		}

		if (!error) {
			displayLevels ();
		} else {
			titleLabel.text = LanguageManager.Instance.getString("error_connection_tuesday");
			PlayerInfo.Instance.setCurrentWeek(0);
		}
		
	}

	/// <summary>
	/// Each slot is set to "Error" before its request, so a failed download leaves the marker that
	/// displayLevels checks. Unlike the week variant, it keeps going after a failure.
	/// </summary>
	public IEnumerator getAllLevels () {
		bool error = false;
		
		for (int i=0; i<nbRow*nbColumn;i++) {
			PlayerInfo.Instance.setTuesdayXml(i,"Error");
			WWW www = new WWW (Constants.URL_TUESDAY+"?id="+(i+1));
			yield return www;
			if (www.error != null) {
				error=true;
			} else {
				PlayerInfo.Instance.setTuesdayXml(i,www.text);
			}
		}

		if (!error) {
			displayLevels ();
		} else {
			titleLabel.text = LanguageManager.Instance.getString("error_connection_tuesday");
			PlayerInfo.Instance.setCurrentWeek(0);
		}
		
	}

	/// <summary>
	/// A network error or a non-numeric reply still calls displayLevels with whatever XML is
	/// cached.
	/// </summary>
	public IEnumerator getTuesdayWeek (){
		bool error = false;

		WWW www = new WWW (Constants.URL_TUESDAY_WEEK);
		yield return www;
		if (www.error != null) {
			error=true;
			displayLevels();
		} else {
			int weekNumber;
			if(int.TryParse(www.text,out weekNumber)){
				if(weekNumber != PlayerInfo.Instance.getCurrentWeek()){
					//nouvelle semaine tuesday
					TuesdayCamera camera = Camera.main.GetComponent<TuesdayCamera>();
					if(camera != null){
						camera.screenManager.setCurrentPopup(camera.displayPopup(popupNewTuesday,0));
					}
					// The coroutine runs up to its first download and yields, so the new week and
					// the reset score are stored before the downloads finish.
					StartCoroutine(getAllLevels());
					PlayerInfo.Instance.setCurrentWeek(weekNumber);
					PlayerInfo.Instance.reinitCurrentTuesdayScore();
				}else{
					// In the same week, a saved weekly level that was not just left sends the
					// player straight back into the game scene, in continue mode.
					if(PlayerInfo.Instance.getContinueTuesdayLevelId () >= 0
					   && !PlayerInfo.Instance.comeFromTuesdayGameScene){
						//si le joueur doit continuer prende sa partie quand on est dasn la meme semaine
						PlayerInfo.Instance.comeFromTuesdayGameScene=false;
						PlayerInfo.Instance.isCurrentLevelIsTuesday = true;
						PlayerInfo.Instance.isContinueTuesdayLevel=true;

						TuesdayCamera camera = Camera.main.GetComponent<TuesdayCamera>();
						if(camera != null){
						camera.screenManager.changeScene("GameScene");
						}
					}else{
						PlayerInfo.Instance.comeFromTuesdayGameScene=false;
						displayLevels();
					}
				}
			}else{
				error=true;
				displayLevels();
			}
		}
	}
}
