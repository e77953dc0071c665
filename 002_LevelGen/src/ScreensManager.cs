/*
 * Drives the menu flow: it turns taps and horizontal drags into button actions and gallery
 * scrolling, and swaps screen prefabs under a shared HUD. Update tells a short tap from a drag,
 * raycasts to a Button and hands it to handleButtonDetection. That method matches the button by
 * name, updates PlayerInfo and calls changeScene. changeScene destroys the current screen, and
 * after the same 0.1 second delay waitAndLoad instantiates the next one and sets up the HUD, or
 * loads the game scene. While currentPopup or the PopupManager's popup is set, only the close,
 * remove-progress and Google confirm buttons are handled.
 */
using UnityEngine;
using System.Collections;
using System;
using Facebook;
using System.Collections.Generic;
using Facebook.MiniJSON;
using SimpleJSON;
using Soomla.Store;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Screens manager.
/// </summary>
public class ScreensManager : MonoBehaviour {
	// Different Screens
	public Transform titleScreenPrefab;
	/// <summary>
	/// Screen prefabs instantiated by waitAndLoad; the one created last is held in currentScreen.
	/// </summary>
	public LevelSelection levelScreenPrefab;
	public TuesdayLevelSelection tuesdaylevelScreenPrefab;
	public TuesdaySeasonLevelSelectionGallery tuesdaySeasonlevelScreenPrefab;
	public Transform difficultySelection;
	public Transform optionsScreen;
	public Transform seasonSelection;
	public GallerySelection gallerySelection;
	/// <summary>
	/// Shared header and navigation; each screen change resets its colour, texts and background.
	/// </summary>
	public HUDMenu hud;
	public PopupManager popupManager;
	public Transform screenshotFeedBack;

	public AudioClip audioClipButton;
	/// <summary>
	/// Found in Start and used by the Facebook callbacks to show cancel, error or success texts.
	/// </summary>
	private MessageView messageView;

	/// <summary>
	/// Speech bubble from the cat avatar; while it is non-null, drags, the Android back key and
	/// normal buttons are ignored.
	/// </summary>
	private Transform currentPopup;
	/// <summary>
	/// Screen instance shown now; its name drives changeToPreviousScene and the Back button.
	/// </summary>
	private Transform currentScreen;

	/// <summary>
	/// World x at the press, then updated every drag frame, so moveGallery always gets the step
	/// since the previous frame.
	/// </summary>
	private float xTouchInit;
	private bool actionDown;

	/// <summary>
	/// Set by the gallery's moveBy result so a drag does not also count as a tap on a level button;
	/// cleared on release after the tap has been checked.
	/// </summary>
	private bool galleryHaveMoved;

	private AudioSource soundSource;

	/// <summary>
	/// Time of the press, used to accept only taps shorter than 0.3 seconds.
	/// </summary>
	private float touchTimer;

	// Use this for initialization
	void Start () {
		// Added at runtime so button clicks play without an AudioSource set up in the scene.
		soundSource = gameObject.AddComponent<AudioSource> ();
		soundSource.playOnAwake = false;

		popupManager = FindObjectOfType<PopupManager>();
		messageView = FindObjectOfType<MessageView>();

		// Tutorial state 3 forces difficulty 0 and gallery 1, shows the next tutorial line and
		// advances the state so it shows once.
		if (PlayerInfo.Instance.getTutorialState() == 3) {
			PlayerInfo.Instance.currentDifficulty = 0;
			PlayerInfo.Instance.currentGallery = 1;
			// Stored as currentPopup so input stays blocked until the bubble is closed.
			currentPopup = hud.topHeader.catavatar.speak(PlayerInfo.Instance.getCurrentTutorialString(), 0f, new Vector3(-230f, hud.topHeader.catavatar.transform.position.y, -50f)).transform;
			PlayerInfo.Instance.incrementeTutorialState();
		}

		// Sardines earned elsewhere are handed to the header once, then zeroed so a later Start
		// does not add them again.
		if(PlayerInfo.Instance.sardineToAddTmp > 0){
			hud.topHeader.addSardine(PlayerInfo.Instance.sardineToAddTmp);
			PlayerInfo.Instance.sardineToAddTmp = 0;
		}
	}

	// Update is called once per frame
	void Update () {
		// A press starts a possible tap or drag at the touch's world x.
		if (Input.GetButtonDown ("Fire1")) {
			actionDown = true;
			xTouchInit = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			touchTimer = Time.time;
		}

		// Release is handled before the drag block below, and actionDown is cleared here, so no
		// drag step runs on the release frame.
		if (Input.GetButtonUp ("Fire1")) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out hit, 100.0f)) {
				Button button = hit.transform.GetComponent<Button>();
				// Presses held 0.3 seconds or longer are treated as drags and trigger no button.
				if(button != null && Time.time - touchTimer < 0.3f){
					handleButtonDetection(button);
				}
			}

			actionDown = false;
			// Lets the gallery settle using the movement since the last drag frame.
			releaseGallery(Camera.main.ScreenToWorldPoint(Input.mousePosition).x - xTouchInit);
			xTouchInit = 0.0f;

			galleryHaveMoved = false;
		}

		// Android back key acts like the Back button, but only when no speech bubble is open.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp (KeyCode.Escape) && currentPopup == null) {
			changeToPreviousScene();
		}

		if (actionDown && currentPopup == null) {
			float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			// On the press frame Time.time equals touchTimer, so scrolling starts on the next
			// frame.
			if(Time.time > touchTimer){
				moveGallery(x - xTouchInit);
				xTouchInit = x;
			}
		}
	}

	/// <summary>
	/// Screens can register themselves so Back and the gallery drag helpers find them.
	/// </summary>
	public void setCurrentScreen(Transform pCurrentScreen){
		currentScreen = pCurrentScreen;
	}

	public Transform getCurrentScreen(){
		return currentScreen;
	}

	public void setCurrentPopup(Transform pCurrentPopup){
		currentPopup = pCurrentPopup;
	}

	/// <summary>
	/// The old screen is destroyed 0.1 seconds later, the same delay waitAndLoad waits before
	/// building the new one.
	/// </summary>
	public void changeScene(string pSceneName){
		if (currentScreen != null) {
			Destroy (currentScreen.gameObject, 0.1f);
		}

		StartCoroutine (waitAndLoad (pSceneName));
	}

	private IEnumerator waitAndLoad(string pSceneName){
		yield return new WaitForSeconds(0.1f);
		// Names are matched by substring, so order matters: TuesdayLevelSelection and
		// TuesdaySeasonLevelSelection both contain LevelSelection and must be tested first.
		if(pSceneName.Contains("TuesdayLevelSelection")){
			TuesdayLevelSelection levelScreen = (TuesdayLevelSelection)Instantiate(tuesdaylevelScreenPrefab);
			currentScreen = levelScreen.transform;
			hud.displayNavigation();
			hud.hideTopHeader();
			hud.setBackground(true);
			if(PlayerInfo.Instance.isDuringTuesdaySeason()){
				hud.changeColor(Constants.COLOR_OLD_SEASON);
			} else{
				hud.changeColor(Color.white);
			}
		} else if(pSceneName.Contains("TuesdaySeasonLevelSelection")){
			// Leaving a redone season level clears the redo flag and the saved season progress
			// before the season gallery is shown.
			if(PlayerInfo.Instance.isDuringRedoneSeasonLevel){
				PlayerInfo.Instance.reinitDuringRedoneSeason();
				// Do not store the level progress
				PlayerInfo.Instance.resetContinueTuesdaySeasonLevel();
			}
			TuesdaySeasonLevelSelectionGallery levelScreen = (TuesdaySeasonLevelSelectionGallery)Instantiate(tuesdaySeasonlevelScreenPrefab);
			currentScreen = levelScreen.transform;
			hud.displayNavigation();
			hud.setBackground(true);
			// The season number is lowered by one to index the season_year string array.
			hud.setTexts(LanguageManager.Instance.getStringArray("season_year[]", PlayerInfo.Instance.getCurrentSeason()-1), string.Empty);
			hud.changeColor(Constants.COLOR_OLD_SEASON);
		} else if(pSceneName.Contains("LevelSelection")){
			LevelSelection levelScreen = (LevelSelection)Instantiate(levelScreenPrefab);
			currentScreen = levelScreen.transform;
			hud.displayNavigation();
			hud.setBackground(true);
			// The difficulty index doubles as the HUD colour index.
			hud.changeColor((int)PlayerInfo.Instance.currentDifficulty);
			hud.setTexts(LanguageManager.Instance.getStringArray("title_difficulty[]", PlayerInfo.Instance.currentDifficulty), LanguageManager.Instance.getString("gallery") +" "+PlayerInfo.Instance.currentGallery);
		} else if(pSceneName.Contains("GallerySelection")){
			GallerySelection screen = (GallerySelection)Instantiate(gallerySelection);
			currentScreen = screen.transform;
			hud.displayNavigation();
			hud.setBackground(true);
			hud.changeColor((int)PlayerInfo.Instance.currentDifficulty);
			hud.setTexts(LanguageManager.Instance.getStringArray("title_difficulty[]", PlayerInfo.Instance.currentDifficulty), string.Empty);
		} else if(pSceneName.Contains("DifficultySelection")){
			Transform screen = (Transform)Instantiate(difficultySelection);
			currentScreen = screen.transform;
			hud.displayNavigation();
			hud.setBackground(true);
			hud.changeColor(new Color(1.0f, 1.0f, 1.0f));
			hud.setTexts(string.Empty, string.Empty);
		} else if(pSceneName.Contains("SeasonSelection")){
			Transform screen = (Transform)Instantiate(seasonSelection);
			currentScreen = screen.transform;
			hud.displayNavigation();
			hud.setBackground(true);
			hud.changeColor(Constants.COLOR_OLD_SEASON);
			hud.setTexts(string.Empty, string.Empty);
		}else if(pSceneName.Contains("OptionsScreen")){
			Transform screen = (Transform)Instantiate(optionsScreen);
			currentScreen = screen.transform;
			hud.displayNavigation();
			hud.setBackground(true);
			hud.changeColor(new Color(1.0f, 1.0f, 1.0f));
			hud.setTexts(LanguageManager.Instance.getString("options"), string.Empty);
		} else if(pSceneName.Contains("GameScene")){
			// Music is paused only when the main camera carries TuesdayCamera, then the whole game
			// scene replaces this one.
			if(Camera.main.GetComponent<TuesdayCamera>() != null){
				Camera.main.GetComponent<TuesdayCamera>().musicManager.pauseMusic();
			}
			Application.LoadLevel("GameScene");
		} else if(pSceneName.Contains("TitleScene")){
			Transform screen = (Transform)Instantiate(titleScreenPrefab);
			currentScreen = screen;
			hud.hideNavigation();
			hud.setBackground(true);
			hud.changeColor(Color.white);
			// Back on the title, the season is cleared with -1, the same value btTuesday sets.
			PlayerInfo.Instance.setCurrentSeason(-1);
		}
	}

	public void gotoPreviousScene(){
	}

	private void handleButtonDetection(Button pButton){
		// clickAction runs only when no speech bubble is open, because of short-circuit
		// evaluation; if any test fails, control goes to the popup-only branches further down.
		if(currentPopup == null && pButton.clickAction() && popupManager != null && popupManager.getCurrentPopup() == null){
			soundSource.clip = audioClipButton;
			soundSource.Play();
			
			// Must stay ahead of the generic Level test, since both this name and
			// buttonRestartSeasonLevel also contain Level.
			if(pButton.name.Contains("btTuesdaySeasonLevel") && !galleryHaveMoved){
				PlayerInfo.Instance.setCurrentSeasonWeek(pButton.GetComponent<ButtonTuesdaySeasonLevel>().idLevel);
				changeScene("TuesdayLevelSelection");
			} else if(pButton.name.Contains("buttonRestartSeasonLevel")){
				PlayerInfo.Instance.activeDuringRedoneSeason();
				changeScene("TuesdayLevelSelection");
			} else if(pButton.name.Contains("Level") && !galleryHaveMoved){
				// Clean continue level, if one was in progress
				if(PlayerInfo.Instance.isDuringTuesdaySeason() && PlayerInfo.Instance.currentLevel != pButton.GetComponent<Level>().levelId){
					// Starting a different level during a season drops the saved season slots, so
					// a stale grid is not resumed.
					PlayerInfo.Instance.setContinueTuesdaySeasonLevelSlots(string.Empty);
				}
				PlayerInfo.Instance.currentLevel = pButton.GetComponent<Level>().levelId;
				changeScene("GameScene");
			} else if(pButton.name.Contains("Play")){
				PlayerInfo.Instance.isCurrentLevelIsTuesday = false;
				PlayerInfo.Instance.isContinueTuesdaySeasonLevel = false;
				// Tutorial states 1 and 2 double as level ids, so Play launches level 1 or 2
				// directly.
				if(PlayerInfo.Instance.getTutorialState() == 1 || PlayerInfo.Instance.getTutorialState() == 2){
					PlayerInfo.Instance.currentLevel = PlayerInfo.Instance.getTutorialState();
					changeScene("GameScene");
				} else if(PlayerInfo.Instance.getContinueLevelId() >= 0){
					PlayerInfo.Instance.isCurrentLevelIsTuesday = false;
					PlayerInfo.Instance.currentGallery = (short) PlayerInfo.Instance.getGalleryFromLevelId(PlayerInfo.Instance.getContinueLevelId());
					PlayerInfo.Instance.currentDifficulty = (short) PlayerInfo.Instance.getDifficultyFromLevelId(PlayerInfo.Instance.getContinueLevelId());
					PlayerInfo.Instance.isContinueLevel = true;
					changeScene("GameScene");
				} else {
					changeScene("DifficultySelection");
				}
			} else if(pButton.name.Contains("btEasy")){
				// Difficulties 0 to 4 map to Easy, Medium, Hard, Extreme and Bonus1; the button's
				// label colour tints the gallery.
				PlayerInfo.Instance.currentDifficulty = 0;
				PlayerInfo.Instance.galleryColor = pButton.label.GetComponent<PaintMessage>().background.color;
				changeScene("GallerySelection");
			} else if(pButton.name.Contains("btMedium")){
				PlayerInfo.Instance.currentDifficulty = 1;
				PlayerInfo.Instance.galleryColor = pButton.label.GetComponent<PaintMessage>().background.color;
				changeScene("GallerySelection");
			} else if(pButton.name.Contains("btHard")){
				PlayerInfo.Instance.currentDifficulty = 2;
				PlayerInfo.Instance.galleryColor = pButton.label.GetComponent<PaintMessage>().background.color;
				changeScene("GallerySelection");
			} else if(pButton.name.Contains("btExtreme")){
				PlayerInfo.Instance.currentDifficulty = 3;
				PlayerInfo.Instance.galleryColor = pButton.label.GetComponent<PaintMessage>().background.color;
				changeScene("GallerySelection");
			} else if(pButton.name.Contains("btBonus1")){
				PlayerInfo.Instance.currentDifficulty = 4;
				PlayerInfo.Instance.galleryColor = pButton.label.GetComponent<PaintMessage>().background.color;
				changeScene("GallerySelection");
			} else if(pButton.name.Contains("btRandom")){
				ButtonRandomLevel buttonRandom = pButton.GetComponent<ButtonRandomLevel>();
				if(buttonRandom!=null){
					launchRandomLevel(buttonRandom.difficulty);
				}
			} else if(pButton.name == "continueNormalRemoveBt"){
				popupManager.displayPopupRemoveProgressLevel(false);
			} else if(pButton.name == "continueTuesdayRemoveBt"){
				popupManager.displayPopupRemoveProgressLevel(true);
			} else if(pButton.name == "continueSeasonTuesdayRemoveBt"){
				popupManager.displayPopupRemoveProgressLevelSeason();
			} else if(pButton.name.Contains("btGallery")){
				PlayerInfo.Instance.currentGallery = (short)pButton.GetComponent<ButtonGallery>().galleryId;
				changeScene("LevelSelection");
			} else if(pButton.name.Contains("btContinue")){
				PlayerInfo.Instance.isCurrentLevelIsTuesday = false;
				PlayerInfo.Instance.isContinueTuesdaySeasonLevel = false;
				PlayerInfo.Instance.currentGallery = (short) PlayerInfo.Instance.getGalleryFromLevelId(PlayerInfo.Instance.getContinueLevelId());
				PlayerInfo.Instance.currentDifficulty = (short) PlayerInfo.Instance.getDifficultyFromLevelId(PlayerInfo.Instance.getContinueLevelId());
				PlayerInfo.Instance.isContinueLevel = true;
				changeScene("GameScene");
			} else if(pButton.name == "btDeleteContinue"){
				PlayerInfo.Instance.resetContinueLevel();
				PlayerInfo.Instance.resetContinueTuesdaysLevel();
				PlayerInfo.Instance.resetContinueTuesdaySeasonLevel();
			} else if(pButton.name == "btTuesday"){
				PlayerInfo.Instance.setCurrentSeason(-1);
				PlayerInfo.Instance.isContinueTuesdaySeasonLevel = false;
				changeScene("TuesdayLevelSelection");
			} else if(pButton.name == "btTuesdaySeason"){
				if(PlayerInfo.Instance.getContinueTuesdaySeasonLevelId() >= 0){
					PlayerInfo.Instance.isCurrentLevelIsTuesday = true;
					PlayerInfo.Instance.isContinueTuesdaySeasonLevel = true;
					PlayerInfo.Instance.setCurrentSeason( PlayerInfo.Instance.getContinueTuesdaySeasonSeason());
					PlayerInfo.Instance.setCurrentSeasonWeek( PlayerInfo.Instance.getContinueTuesdaySeasonWeek());
					PlayerInfo.Instance.currentLevel = (short) PlayerInfo.Instance.getContinueTuesdaySeasonLevelId();
					changeScene("GameScene");
				} else{
					changeScene("SeasonSelection");
				}
			} else if(pButton.name.Contains("btSeason")){
				PlayerInfo.Instance.setCurrentSeason(pButton.GetComponent<ButtonMenuTuesdaySeason>().year);
				changeScene("TuesdaySeasonLevelSelection");
			} else if(pButton.name.Contains("btBack")){
				// On the title screen Back opens options instead of quitting the app.
				if(currentScreen!=null && currentScreen.name.Contains("Title")){
					changeScene("OptionsScreen");
				} else{
					changeToPreviousScene();
				}
			} else if(pButton.name.Contains("btClosePopup")){
				popupManager.closePopup();
			} else if(pButton.name.Contains("btGooglePopup")){
				popupManager.displayPopupGooglePlay();
			} else if(pButton.name.Contains("btWebSite")){
				Application.OpenURL("http://www.studio.example");
			} else if(pButton.name.Contains("btTwitter")){
				Application.OpenURL("https://twitter.com/ExampleStudio");
			} else if(pButton.name.Contains("btFacebook")){
				Application.OpenURL("https://www.facebook.com/examplestudio");
			} else if(pButton.name.Contains("btRestore")){
				SoomlaStore.RestoreTransactions();
			} else if(pButton.name.Contains("btCredit")){
				popupManager.displayPopupCredit();
			} else if(pButton.name.Contains("btTuto")){
				currentPopup = hud.topHeader.catavatar.speak(PlayerInfo.Instance.getAllTutorialString(), 0f, new Vector3(-230f, 100.0f, -50.0f)).transform;
			} else if(pButton.name.Contains("buttonPostFacebook")){
				if (!FB.IsLoggedIn) {
					// After login, the callback goes on to the screenshot whatever the login
					// result holds, as long as a result object is returned.
					FB.Login("email, publish_actions", loginBeforeScreenShotsCallBack);
				} else{
					StartCoroutine(takeScreenshotToFacebook(LanguageManager.Instance.getString("facebook_tuesday_message")));
				}
			} else if(pButton.name.Contains("btShare")){
				if (!FB.IsLoggedIn) {
					FB.Login("email, publish_actions", loginBeforeShareCallBack);
				} else{
					shareToFacebook();
				}
			} else if(pButton.name.Contains("btAchievement")){
				if (!Social.localUser.authenticated){
					// If the user is not signed in, they are authenticated first; the UI opens
					// only on success, and the popup is closed after one second either way.
					Social.localUser.Authenticate ((bool success) => {
						if (success){
							Social.ShowAchievementsUI();
						}
						popupManager.closePopup(1.0f);
					});
				} else{
					Social.ShowAchievementsUI();
				}
			} else if(pButton.name.Contains("btHighscores")){
				if (!Social.localUser.authenticated){
					Social.localUser.Authenticate ((bool success) => {
						if (success){
							Social.ShowLeaderboardUI();
						}
						popupManager.closePopup(1.0f);
					});
				} else{
					Social.ShowLeaderboardUI();
				}
			} else if(pButton.name.Contains("btPremium")){
				StoreInventory.BuyItem (PicrossAssets.NO_ADDS.ItemId);
			}
		}else if(pButton.name.Contains("btClosePopup")){
			if(currentPopup != null){
				Destroy(currentPopup.gameObject);
			}
			popupManager.closePopup();
		} else if(pButton.name.Contains("btRemoveProgressOk")){
			TitleScreen titleScreen = currentScreen.GetComponent<TitleScreen>();
			// The popup's flags select which continue slot to clear, with the season slot tested
			// first; the title screen's sprite and label are reset only if it is the current
			// screen.
			if(popupManager.popupRemoveProgressLevelIsTuesdaySeason){
				PlayerInfo.Instance.resetContinueTuesdaySeasonLevel();
				if(titleScreen != null){
					titleScreen.seasontuesdayContinueSprite.GetComponent<Renderer>().enabled = false;
					titleScreen.btSeason.label.text = LanguageManager.Instance.getString("menu_season");
				}
			} else if(popupManager.popupRemoveProgressLevelIsTuesday){
				PlayerInfo.Instance.resetContinueTuesdaysLevel();
				if(titleScreen != null){
					titleScreen.tuesdayContinueSprite.GetComponent<Renderer>().enabled = false;
					titleScreen.btTuesday.label.text = LanguageManager.Instance.getString("menu_tuesday");
				}
			} else{
				PlayerInfo.Instance.resetContinueLevel();
				if(titleScreen != null){
					titleScreen.continueSprite.GetComponent<Renderer>().enabled = false;
					titleScreen.btPlay.label.text = LanguageManager.Instance.getString("menu_play");
				}
			}
			
			popupManager.closePopup();
		} else if(pButton.name.Contains("btGoogleOk")){
			// The Google popup closes first; a wait popup then stays until the sign-in callback
			// closes it one second later.
			popupManager.closePopup();
			if(!Social.localUser.authenticated){
				Social.localUser.Authenticate ((bool success) => {
					popupManager.closePopup(1.0f);
				});
				popupManager.displayPopupWait();
			}
		}
	}

	/// <summary>
	/// Picks a random 1-based level id within a difficulty; Range excludes its upper bound and the
	/// +1 shifts the range. With d = 2 and both constant products 50, Range(100, 150) gives 100 to
	/// 149, so ids run 101 to 150.
	/// </summary>
	private void launchRandomLevel(int pDifficulty){
		int firstLvlOfDifficulty = pDifficulty*Constants.NUMBER_OF_LEVEL_PER_DIFFICULTY;
		int levelToPlay = UnityEngine.Random.Range (firstLvlOfDifficulty, firstLvlOfDifficulty+Constants.NUMBER_OF_GALLERY_PER_DIFFICULTY*Constants.NUMBER_OF_LEVEL_PER_GALLERY) + 1;
		PlayerInfo.Instance.currentLevel = (short)levelToPlay;
		PlayerInfo.Instance.currentGallery = (short)PlayerInfo.Instance.getGalleryFromLevelId(levelToPlay);
		PlayerInfo.Instance.currentDifficulty = (short)PlayerInfo.Instance.getDifficultyFromLevelId(levelToPlay);
		changeScene("GameScene");
	}

	/// <summary>
	/// Continues to the screenshot whenever a result object is returned, without reading its
	/// contents.
	/// </summary>
	void loginBeforeScreenShotsCallBack(FBResult result) {
		if (result != null) {
			StartCoroutine(takeScreenshotToFacebook(LanguageManager.Instance.getString("facebook_tuesday_message")));
		}
	}

	/// <summary>
	/// Waits for the end of the frame so the rendered image is complete before ReadPixels copies
	/// the full screen into an RGB texture without mipmaps.
	/// </summary>
	public IEnumerator takeScreenshotToFacebook(string pText) {
		yield return new WaitForEndOfFrame();
		
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		// The texture is only needed for the PNG bytes, so it is freed right after encoding.
		Destroy(tex);
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("message", pText);
		wwwForm.AddField("link", "http://apps.facebook.com/"+FB.AppId);
		wwwForm.AddBinaryData("image", screenshot, "HungryCatPicross.png");

		// Posts the image as a multipart form to the user's photos; the screenshot popup is shown
		// at once, before the upload answers.
		FB.API("me/photos", HttpMethod.POST, takeScreenshotToFacebookCallback, wwwForm);
		popupManager.displayScreenShot();
	}

	void takeScreenshotToFacebookCallback(FBResult result) {
		if (result != null) {
			// The reply is checked by key: cancelled, then error, and anything else counts as
			// success and plays the feedback animation.
			JSONNode node = JSON.Parse(result.Text);
			if(node["cancelled"] != null){
				messageView.display(LanguageManager.Instance.getString("cancel"));
			} else if(node["error"] != null){
				messageView.display(LanguageManager.Instance.getString("error"));
			} else{
				screenshotFeedBack.gameObject.SetActive(true);
				// Squashes the feedback object to zero height over half a second.
				iTween.ScaleTo(screenshotFeedBack.gameObject, iTween.Hash("y", 0.0f, "time", 0.5f));
				messageView.display(LanguageManager.Instance.getString("photo_sent"));
			}
		}
	}

	void loginBeforeShareCallBack(FBResult result) {
		if (result != null) {
			shareToFacebook();
		}
	}
	
	/// <summary>
	/// Opens a friend request dialog with only a message, leaving recipients, filters and data
	/// empty.
	/// </summary>
	public void shareToFacebook () {
		FB.AppRequest (
			LanguageManager.Instance.getString("share_with_friends"),
			null,
			null,
			null,
			null,
			string.Empty,
			string.Empty,
			appRequestShareCallback
			);
	}
	
	void appRequestShareCallback (FBResult result) {
		if (result != null) {
			JSONNode node = JSON.Parse(result.Text);
			if(node["cancelled"] != null){
				messageView.display(LanguageManager.Instance.getString("cancel"));
			} else if(node["error"] != null){
				messageView.display(LanguageManager.Instance.getString("error"));
			} else if(node["request"] != null){
				messageView.display(LanguageManager.Instance.getString("share_done"));
			}
		}
	}

	/// <summary>
	/// Maps the current screen name to its parent screen; currentScreen must be set, and the Title
	/// test comes last because it quits the app.
	/// </summary>
	void changeToPreviousScene(){
		if(currentScreen.name.Contains("TuesdayLevelSelection")){
			PlayerInfo.Instance.currentLevel = -1;
			if(PlayerInfo.Instance.isDuringTuesdaySeason()){
				changeScene("TuesdaySeasonLevelSelection");
			} else{
				changeScene("TitleScene");
			}
		} else if(currentScreen.name.Contains("TuesdaySeasonLevelSelection")){
			changeScene("SeasonSelection");
		} else if(currentScreen.name.Contains("SeasonSelection")){
			changeScene("TitleScene");
		} else if(currentScreen.name.Contains("LevelSelection")){
			changeScene("GallerySelection");
		} else if(currentScreen.name.Contains("GallerySelection")){
			changeScene("DifficultySelection");
		} else if(currentScreen.name.Contains("DifficultySelection")){
			changeScene("TitleScene");
		} else if(currentScreen.name.Contains("Option")){
			changeScene("TitleScene");
		} else if(currentScreen.name.Contains("Title")){
			Application.Quit();
		} 
	}

	void moveGallery(float pX){
		if(currentScreen != null){
			LevelSelection levelSelection = currentScreen.GetComponent<LevelSelection>();
			if(levelSelection != null){
				// Holds the result of the most recent moveBy call, which the next release uses to
				// suppress a level tap.
				galleryHaveMoved = levelSelection.moveBy(pX);
			} else{
				TuesdaySeasonLevelSelectionGallery levelGallery = currentScreen.GetComponent<TuesdaySeasonLevelSelectionGallery>();
				if(levelGallery != null){
					galleryHaveMoved = levelGallery.moveBy(pX);
				}
			}
		}
	}

	/// <summary>
	/// Sends the final drag step to whichever gallery type the current screen has; other screens
	/// ignore it.
	/// </summary>
	void releaseGallery(float pX){
		if(currentScreen != null){
			LevelSelection levelSelection = currentScreen.GetComponent<LevelSelection>();
			if(levelSelection != null){
				levelSelection.releaseBy(pX);
			} else{
				TuesdaySeasonLevelSelectionGallery levelGallery = currentScreen.GetComponent<TuesdaySeasonLevelSelectionGallery>();
				if(levelGallery != null){
					levelGallery.releaseBy(pX);
				}
			}
		}
	}

	/// <summary>
	/// For an orthographic camera this is half the visible height in world units.
	/// </summary>
	public static float getCameraSize(){
		return Camera.main.orthographicSize;
	}

	/// <summary>
	/// Integer division happens before the result becomes a float, so a width of 1081 gives -540.
	/// </summary>
	public static float getXLeftBorder(){
		return -Screen.width/2;
	}

	public static float getXRightBorder(){
		return Screen.width/2;
	}

	public static float getYTopBorder(){
		return Camera.main.orthographicSize;
	}
}
