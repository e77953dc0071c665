/*
 * Runs one puzzle session. On start it restores a saved in-progress board (season, regular or
 * tuesday) or loads a fresh level, then sets up tutorial hints and decorative paws. Update tracks
 * press and release of the primary button and dispatches UI buttons on release. FixedUpdate
 * advances the timer and, while the button is held, paints or erases each new slot under the
 * pointer through handleSlotTouch. The shared pause flag gates the timer, painting and button
 * handling, and popups set and clear it. Victory runs through waitForVictory and displayVictory,
 * and quitting or closing the app stores or clears the board through saveCurrentBoard so that
 * Start can resume it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Facebook;
using Soomla.Store;

public class Game : MonoBehaviour {
	
	public exSpriteFont timerTxt;
	public Board board;
	public Transform victoryPrefab;
	public PopupManager popupManager;
	public PaintDrop paintDropPrefab;
	public CatAvatar catAvatar;
	public Transform buttonsBg;
	public exSpriteBorder paintingFrame;
	public Transform ui;
	public Button buttonContinue;
	public BtHypothese buttonHypothese;
	public Button buttonMagic;
	public StarRecap starRecapPrefab;
	public SardineRecap sardineRecapPrefab;
	public exSprite catPaw;
	public exSpriteBorder bgButton2;
	public Button btFacebook;
    public Transform screenshotFeedBack;
    public PopupManager popupManagerPrefab;

    public AudioClip audioPlitch;
    public AudioClip audioErase;
    public AudioClip audioMagic;
    public AudioClip audioJingle;

	/// <summary>
	/// Set on press and cleared on release; FixedUpdate only raycasts for slots while this is true.
	/// </summary>
	private bool touchAction;
	/// <summary>
	/// Last slot handled during the current drag, so a slot is not toggled again on every fixed
	/// step while the pointer stays on it.
	/// </summary>
	private Slot currentSlot = null;
	private Slot firstSlot = null;
	private bool actionDown = false;
	/// <summary>
	/// Toolbar button currently shown as active, either a color button or the magic button; it is
	/// deactivated when another one is chosen.
	/// </summary>
	private Button oldBtColor;
	private bool editorMode = false;
	/// <summary>
	/// Index into board.matColors used for painting; -1 (set by selectCross) means eraser mode,
	/// where touches delete instead of paint.
	/// </summary>
	private int currentColorIndex = 0;
	/// <summary>
	/// Shared gate: while true the timer stops, drops and slot touches are ignored, and released
	/// buttons go to buttonDownDetectionDuringPause.
	/// </summary>
	private bool pause = false;
	/// <summary>
	/// Elapsed seconds, restored from continue saves and truncated to int for saves, scores and
	/// display.
	/// </summary>
	private float timeFromStart = 0.0f;
	private bool gameIsOver=false;
	private bool isInHypotheseMode=false;
    /// <summary>
    /// Seconds since the last press; past 20 the cat is put to sleep.
    /// </summary>
    private float idleTime = 0.0f;
    private bool isInMagicMode = false;
    /// <summary>
    /// Set once a magic brush is used on a slot; passed to Constants.getScore at victory.
    /// </summary>
    private bool hasUsedMagicMode = false;
	/// <summary>
	/// True from entering hypothesis mode until the first slot is painted in it. That slot gets the
	/// first-hypothesis mark, and leaving the mode while this is still true cancels without a
	/// confirmation popup.
	/// </summary>
	private bool firstHypotheseMode=false;
	private AudioSource soundSource;
    private MessageView messageView;

	// Use this for initialization
	void Start () {

        // Scene lookups, so any popupManager assigned in the inspector is replaced by the one
        // found in the scene.
        messageView = FindObjectOfType(typeof(MessageView)) as MessageView;
        popupManager = FindObjectOfType(typeof(PopupManager)) as PopupManager;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // A single runtime audio source is shared by all effects, so a new sound cuts off the
        // previous one.
        soundSource = gameObject.AddComponent<AudioSource>();
        soundSource.playOnAwake = false;

		// Selects the first color button and places the toolbar before any board is loaded.
		init ();
		if(!Constants.SOCIAL_SHARE_ACTIVE){
			btFacebook.gameObject.SetActive(false);
		}

        // Restore branches are tested in order: season save, then regular save only when the
        // current level is not tuesday, then tuesday save only when it is, then currentLevel, then
        // level 1. Each restoring branch clears its save so a later start does not reload it.
        if (PlayerInfo.Instance.isContinueTuesdaySeasonLevel && PlayerInfo.Instance.getContinueTuesdaySeasonLevelId() >= 0 && PlayerInfo.Instance.isContinueTuesdaySeasonLevel) {
			PlayerInfo.Instance.setCurrentSeason(PlayerInfo.Instance.getContinueTuesdaySeasonSeason());
			PlayerInfo.Instance.setCurrentSeasonWeek(PlayerInfo.Instance.getContinueTuesdaySeasonWeek());
            board.loadBoard(PlayerInfo.Instance.getContinueTuesdaySeasonLevelId());
            board.fillSlotsWithString(PlayerInfo.Instance.getContinueTuesdaySeasonLevelSlots());
			board.checkNumbersAndErrors();
			// The timer resumes from the saved seconds instead of zero.
			timeFromStart = PlayerInfo.Instance.getContinueTuesdaySeasonLevelTime();
            PlayerInfo.Instance.currentLevel = (short)PlayerInfo.Instance.getContinueTuesdaySeasonLevelId();
            PlayerInfo.Instance.resetContinueTuesdaySeasonLevel();
        }
        else if(PlayerInfo.Instance.isContinueLevel && PlayerInfo.Instance.getContinueLevelId()>=0 && !PlayerInfo.Instance.isCurrentLevelIsTuesday){
            // Slots are read before loadBoard. An empty board (no lines or columns) or a
            // UnityException sends the player back to the menu and clears the save.
            try{
                string slots = PlayerInfo.Instance.getContinueLevelSlots();
                board.loadBoard(PlayerInfo.Instance.getContinueLevelId());
                timeFromStart = PlayerInfo.Instance.getContinueLevelTime();
                PlayerInfo.Instance.currentLevel = (short)PlayerInfo.Instance.getContinueLevelId();
                PlayerInfo.Instance.resetContinueLevel();
                if(board.numberOfLines <= 0 || board.numberOfColumns <= 0)
                {
                    board.backToMenuAndClearContinueSave();
                }
                else
                {
                    board.fillSlotsWithString(slots);
                    board.checkNumbersAndErrors();
                }
            }catch(UnityException){
                board.backToMenuAndClearContinueSave();
            }
        }
        else if (PlayerInfo.Instance.isContinueTuesdayLevel && PlayerInfo.Instance.getContinueTuesdayLevelId() >= 0 && PlayerInfo.Instance.isCurrentLevelIsTuesday) {
			board.loadBoard(PlayerInfo.Instance.getContinueTuesdayLevelId());
            board.fillSlotsWithString(PlayerInfo.Instance.getContinueTuesdayLevelSlots());
			board.checkNumbersAndErrors();
			timeFromStart = PlayerInfo.Instance.getContinueTuesdayLevelTime();
            PlayerInfo.Instance.currentLevel = (short)PlayerInfo.Instance.getContinueTuesdayLevelId();
            PlayerInfo.Instance.resetContinueTuesdaysLevel();
        }
		else if (PlayerInfo.Instance.currentLevel > 0) {
			board.loadBoard(PlayerInfo.Instance.currentLevel);
		}
		else{
			board.loadBoard(1);
		}

        // Tutorial states 1 and 2 speak on any board; state 4 only on boards with at least 10
        // lines and state 5 only with at least 10 columns. The game stays paused, and the pulsing
        // tween on the featured button loops until resume pauses it.
        if (PlayerInfo.Instance.getTutorialState() == 1 || PlayerInfo.Instance.getTutorialState() == 2 || 
		   (PlayerInfo.Instance.getTutorialState() == 4 && board.numberOfLines >= 10)|| 
		   (PlayerInfo.Instance.getTutorialState() == 5 && board.numberOfColumns >= 10)) 
		{
			catAvatar.speak(PlayerInfo.Instance.getCurrentTutorialString(), 0.0f);
			pause = true;
			if(PlayerInfo.Instance.getTutorialState() == 4){
				iTween.PunchScale(buttonHypothese.gameObject, iTween.Hash("x", -0.8f, "y", -0.8f, "time", 0.5f, "delay", 0.5f, "loopType", "loop"));
			}
			else if(PlayerInfo.Instance.getTutorialState() == 5){
				iTween.PunchScale(buttonMagic.gameObject, iTween.Hash("x", -0.8f, "y", -0.8f, "time", 0.5f, "delay", 0.5f, "loopType", "loop"));
			}
		}

		// Below tutorial state 6, magic is hidden unless the state is at least 5 and there are at
		// least 10 columns. Hypothesis is hidden too in that case when the state is below 4 or
		// there are fewer than 10 lines. Example: state 4 with 12 lines and 8 columns hides magic
		// but keeps hypothesis visible.
		if(PlayerInfo.Instance.getTutorialState() < 6){
			if(PlayerInfo.Instance.getTutorialState() < 5 || board.numberOfColumns < 10) {
				TransformUtils.setDisplay(buttonMagic.transform, false);
				if(PlayerInfo.Instance.getTutorialState() < 4 || board.numberOfLines < 10) {
					buttonHypothese.renderer.enabled = false;
				}
			}
		}

		board.btColors[0].transform.parent.GetComponent<exSprite>().color = board.matColors[0];

		//instantiation des pattes
		for(int i = 0; i < board.numberOfLines; i++){
			exSprite paw=(exSprite)GameObject.Instantiate(catPaw);
			float xPosition;
			if(i%2 == 0){
				// Random x from the left screen extent up to the board's left edge, offset by the
				// scaled gradient height.
				xPosition = Random.Range(-Screen.width, board.transform.position.x - board.gradientPrefab.GetComponent<exSprite>().height * board.transform.localScale.x);
			}
			else{
				// Random x from the board's scaled right edge up to the screen width.
				xPosition = Random.Range(board.transform.position.x + board.getWidth() * board.transform.localScale.x , Screen.width);	
			}
			if(i%3 == 0){
				paw.SetSprite(paw.atlas, paw.atlas.GetIndexByName("colorSpot"), false);
			}
			paw.transform.position = new Vector3(xPosition, Random.Range(-Camera.main.orthographicSize, Camera.main.orthographicSize), 50.0f);
			int matColorIndex = Random.Range(0, board.numberOfColorMax);
			paw.color = new Color(board.matColors[matColorIndex].r, board.matColors[matColorIndex].g, board.matColors[matColorIndex].b, 0.1f);
			iTween.RotateTo(paw.gameObject, iTween.Hash("z", Random.Range(-90.0f, 90.0f), "time", 0.1f));
			float scale = Random.Range(0.5f, 1.5f);
			iTween.ScaleTo(paw.gameObject, iTween.Hash("x", scale, "y", scale, "time", 0.1f));
		}
		if(!PlayerInfo.Instance.isCurrentLevelIsTuesday)
		{
			int finalId = PlayerInfo.Instance.currentLevel % Constants.NUMBER_OF_LEVEL_PER_GALLERY - 1;
			if(finalId == -1){
				finalId = 19;
			}
		}
	}

	private void init(){

		// Clears the pending sardine reward left from a previous session.
		PlayerInfo.Instance.sardineToAddTmp = 0;
		// Index 0 is skipped here and activated below, and null entries in btColors are tolerated.
		for(int i=1; i<board.btColors.Length; i++){
			if(board.btColors[i] != null){
				board.btColors[i].setActive(false);
			}
		}
		board.btColors[0].setActive(true);
		oldBtColor = board.btColors[0];
		changeColor(board.btColors[0].color);
		// Places the button bar half its height above the camera's bottom border, so it sits flush
		// on the bottom edge.
		buttonsBg.transform.position = new Vector3(0.0f, Camera.main.GetComponent<TuesdayCamera>().getYBottomBorder()+buttonsBg.GetComponent<exSprite>().height/2, 0.0f);
		// The painting frame stays hidden until displayVictory shows it.
		paintingFrame.renderer.enabled = false;
	}

	// Update is called once per frame
	void Update () {
		// A press starts a drag, wakes the cat and resets the idle timer.
		if (Input.GetButtonDown("Fire1")) { 
			touchAction = true;
			catAvatar.awake();
			idleTime = 0.0f;
		}
		// On release the drag ends and the slot memory is cleared, so the next drag can touch the
		// same slot again.
		if (Input.GetButtonUp("Fire1")) { 
			touchAction = false;
			currentSlot = null;
			firstSlot = null;

			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Buttons react on release, not on press. While paused, the popup dispatcher handles
			// them instead of the in-game one.
			if (Physics.Raycast(ray,out hit,100f)) {
				if (hit.transform.tag == "button") {
					if(pause){
						buttonDownDetectionDuringPause(hit.transform.GetComponent<Button>());
					}
					else{
						buttonDownDetection(hit.transform.GetComponent<Button>());
					}
				}
			}
			else if (currentColorIndex!=-1) {
				Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				createDrops(cursorPosition.x, cursorPosition.y, board.matColors[currentColorIndex]);
			}
		}
		// idleTime stops growing once it is past 20, so sleep is called every frame until the next
		// press resets it.
		if(idleTime > 20.0f){
			catAvatar.sleep();
		}
		else{
			idleTime += Time.deltaTime;
		}

        // Escape quits only when no popup or pause is active.
        if (Input.GetKeyUp(KeyCode.Escape) && !pause) {
            quitGame();
        }
	}
	
	void FixedUpdate(){
		// Timer advances by the fixed step while not paused; the label shows whole seconds.
		if(!pause && timeFromStart+1.0f >= (timeFromStart+Time.fixedDeltaTime)){
			timeFromStart += Time.fixedDeltaTime;
			timerTxt.text = TextUtilsTQ.getStringTimer((int)timeFromStart);
		}
		if(touchAction){
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray,out hit,100f)) {
				// Slots stop reacting once the game is over.
				if(hit.transform.tag == "slot" && !gameIsOver )
                {
					Slot tmpSlot = hit.transform.GetComponent<Slot>();
					if (firstSlot == null) {
						firstSlot = tmpSlot;
					}
					// A slot is handled only when the pointer enters a different slot than the
					// last one. Going A, B, A in one drag therefore toggles A twice, but resting
					// on A toggles it once.
					if (currentSlot == null || currentSlot != tmpSlot) {
						if (currentColorIndex >= 0) {
							createDrops(ray.origin.x, ray.origin.y, board.matColors[currentColorIndex]);
						}
						handleSlotTouch(tmpSlot);
						currentSlot = tmpSlot;
					}
				}
			}
		}
	}

	private void createDrops(float pX, float pY, Color pColor){
		if(!pause){
			// Drop spawns at z -15 with a random integer tilt; createDrops does nothing while
			// paused.
			PaintDrop drop = (PaintDrop) Instantiate(paintDropPrefab, new Vector3(pX, pY, -15.0f), Quaternion.Euler(0.0f, 0.0f, Random.Range(-45, 45)));
			drop.init(pColor);
		}
	}

	/// <summary>
	/// Exactly one of three actions runs: a magic brush, painting when a color is selected, or
	/// erasing in eraser mode. board.checkThisSlot runs afterwards even if none of them changed the
	/// slot.
	/// </summary>
	private void handleSlotTouch(Slot pSlot){
		if(!pause)
        {
			catAvatar.distract();
			// Magic works for one slot only: it consumes a brush, leaves magic mode and reselects
			// the current color button.
			if(isInMagicMode)
            {
				hasUsedMagicMode=true;
                board.useMagicPencil(pSlot, isInHypotheseMode);
                PlayerInfo.Instance.useOneMagicPaintBrushNumber();
                isInMagicMode = false;
                oldBtColor.setActive(false);
                selectCurrentButtonFromCurrentColor();
                soundSource.clip = audioMagic;
                soundSource.Play();
                soundSource.pitch = 1.0f;
			}
            else if (currentColorIndex != -1)
            {
                // Painting overwrites a filled slot only when the recolor option is on; otherwise
                // only empty slots (index -1) are painted.
                if (PlayerInfo.Instance.isRecolorOn() || pSlot.getColorIndex() == -1)
                {
                    pSlot.toggle(board.matColors[currentColorIndex], currentColorIndex, isInHypotheseMode);
                    if (isInHypotheseMode)
                    {
                        if (firstHypotheseMode)
                        {
                            // Only the first slot painted after entering hypothesis mode gets this
                            // mark, which stops the eraser from deleting it.
                            pSlot.setFirstHypothese();
                            firstHypotheseMode = false;
                        }
                    }
                    soundSource.clip = audioPlitch;
                    soundSource.Play();
                    soundSource.pitch = Random.Range(0.5f, 3.0f);
                }

            }
            else if (pSlot.getColorIndex() != -1 && !pSlot.getFirstHypothese())
            {
                pSlot.delete();
                soundSource.clip = audioErase;
                soundSource.Play();
                soundSource.pitch = Random.Range(0.5f, 3.0f);
            }

            board.checkThisSlot(pSlot);
		}
	}

	public void quitGame(){
        // Saves or clears the continue data before leaving, depending on gameIsOver.
        saveCurrentBoard();
        // displayVictory bumps tutorial state 1 to 2, so quitting after that win reloads the game
        // scene on level 2 instead of the menu.
        if (gameIsOver && PlayerInfo.Instance.getTutorialState() == 2){
            PlayerInfo.Instance.currentLevel = PlayerInfo.Instance.getTutorialState();
            Application.LoadLevel("GameScene");
        }
        else {
            // The level selection screen is requested only outside tutorial states 1 and 2.
            if (PlayerInfo.Instance.getTutorialState() != 1 && PlayerInfo.Instance.getTutorialState() != 2) {
                PlayerInfo.Instance.loadSelectionLevelFromGameScene = true;
            }
            Application.LoadLevel("MenuScene");
        }
    }

    private void buttonDownDetectionDuringPause(Button pButton)
    {
        // Hidden buttons are ignored. Dispatch goes by object name, and btQuit is tested in its
        // own if, separate from the chain below.
        if (pButton.transform.renderer.enabled)
        {
            if (pButton.transform.name == "btQuit")
            {
                quitGame();
            }
			if(pButton.transform.name == "btFacebook")
			{
				// Without a session, login comes first and its callback posts the screenshot;
				// otherwise the screenshot is posted directly with the elapsed time appended to
				// the message.
				if (!FB.IsLoggedIn) {
					FB.Login("email, publish_actions", loginBeforeScreenShotsCallBack);
				}
				else{
					StartCoroutine(takeScreenshotToFacebook(LanguageManager.Instance.getString("facebook_screen_message") + TextUtilsTQ.getStringTimer((int)timeFromStart)));
				}
            }
            else if (pButton.transform.name == "btResume")
            {
                pause = false;
                popupManager.closePopup();
            }
            else if (pButton.transform.name == "btRestart")
            {
				// Elapsed time is added to total playing time before the restart zeroes it.
				PlayerInfo.Instance.addPlayingTime((int)timeFromStart);
                popupManager.closePopup();
                reinitGame();
            }
            else if (pButton.transform.name.Contains("btBg"))
            {
				// The chosen background color is applied to the camera and stored in PlayerInfo,
				// and the check mark moves onto the button.
				Camera.main.backgroundColor = pButton.GetComponent<exSprite>().color;
                pButton.transform.parent.GetComponent<PopupPause>().moveCheckMark(pButton.transform.position.x, pButton.transform.position.y);
                PlayerInfo.Instance.activeBgColor = Camera.main.backgroundColor;
            }
			else if(pButton.transform.name.Contains("btHypoOk")){
				// The hypothesis popup opens after isInHypotheseMode was switched off, so a
				// winning accepted board passes the check in waitForVictory after one second.
				board.acceptHypothese();
				popupManager.closePopup();
				pause = false;
				if(board.checkWin()){
					StartCoroutine(waitForVictory (1.0f));
				}
			}
			else if(pButton.transform.name.Contains("btHypoCancel")){
				popupManager.closePopup();
				board.cancelHypothese();
				pause = false;
			}
            else if (pButton.transform.name.Contains("btBuyMagic"))
            {
                StoreInventory.BuyItem(PicrossAssets.STARS_3_GOOD.ItemId);
            }
			else if(pButton.transform.name == "btResumeHypo"){
				pause = false;
                popupManager.closePopup();
				catAvatar.beThinking();
				isInHypotheseMode = true;
				buttonHypothese.setActive(true);
			}
		}
	}

	private void newFaceBookScore() {
        // Posts the sardine count as the score; the response is only logged.
        if (FB.IsLoggedIn)
        {
            Dictionary<string, string> score = new Dictionary<string, string>();
            score["score"] = PlayerInfo.Instance.getSardines().ToString();
            FB.API("/me/scores", HttpMethod.POST, delegate (FBResult r) {
                Debug.Log("Result: " + r.Text);
            }, score);
        }
	}

	private void loginBeforeScreenShotsCallBack(FBResult result){
		// Any non-null login result triggers the screenshot upload.
		if (result!=null) {
            StartCoroutine(takeScreenshotToFacebook(LanguageManager.Instance.getString("facebook_screen_message") + TextUtilsTQ.getStringTimer((int)timeFromStart)));
        }
	}
	
	public IEnumerator takeScreenshotToFacebook(string pText)
	{
		// Waiting for the end of the frame lets ReadPixels capture the fully rendered screen.
		yield return new WaitForEndOfFrame ();
        // create the texture
        int width = Screen.width;
        int height = Screen.height;
        // Full-screen RGB24 texture without mipmaps, encoded to PNG, then destroyed since only the
        // bytes are kept.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        
        // get the data
        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);
        
        // create the form
        var wwwForm = new WWWForm();
        wwwForm.AddField("message", pText);
        wwwForm.AddField("link", "http://apps.facebook.com/" + FB.AppId);
        wwwForm.AddBinaryData("image", screenshot, "HungryCatPicross.png");
        FB.API("me/photos", Facebook.HttpMethod.POST, takeScreenshotToFacebookCallback, wwwForm);
		// The screenshot popup opens right after the request is sent, without waiting for the
		// response.
		popupManager.displayScreenShot();
	}
	
	void takeScreenshotToFacebookCallback(FBResult result) {
		if (result!=null) {
            // The response text is parsed as JSON; a "cancelled" key or an "error" key shows the
            // matching message.
            SimpleJSON.JSONNode parsed = SimpleJSON.JSON.Parse(result.Text);
            if (parsed["cancelled"] != null)
            {
                messageView.display(LanguageManager.Instance.getString("cancel"));
            }
            else if (parsed["error"] != null)
            {
                messageView.display(LanguageManager.Instance.getString("error"));
            }
            else
            {
                // On success the feedback shrinks vertically, the share button shrinks away, and
                // the sent message appears.
                iTween.ScaleTo(screenshotFeedBack.gameObject, iTween.Hash("y", 0.0f, "time", 0.5f));
                iTween.ScaleTo(btFacebook.gameObject, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.3f, "delay", 0.5f, "easeType", "easeInElastic"));
                messageView.display(LanguageManager.Instance.getString("photo_sent"));
                screenshotFeedBack.gameObject.SetActive(true);
            }
		}
	}

	public bool isGamOver(){
		return gameIsOver;
	}

	public IEnumerator waitForVictory(float pDelay){
		// In hypothesis mode this only waits 0.1 s. Otherwise gameIsOver and pause are set before
		// the jingle delay, so input stops during it.
		if(!isInHypotheseMode){
			gameIsOver = true;
			pause = true;
			soundSource.clip = audioJingle;
    		soundSource.Play();
			soundSource.pitch = 1.0f;
			yield return new WaitForSeconds(pDelay);
			displayVictory();
		}
		else{
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Resets the board, timer, modes and toolbar to the same starting selection as init, for a
	/// restart of the same level.
	/// </summary>
	public void reinitGame(){
		board.clearAll();
		board.reinitAllSlotsSize(true);
		catAvatar.distract();
        timeFromStart = 0.0f;
        pause = false;
        isInHypotheseMode = false;
        idleTime = 0.0f;
        isInMagicMode = false;
        buttonMagic.setActive(false);
        hasUsedMagicMode = false;
        firstHypotheseMode = false;
        buttonHypothese.setActive(false);

        for (int i = 1; i < board.btColors.Length; i++)
        {
            if (board.btColors[i] != null)
            {
                board.btColors[i].setActive(false);
            }
        }
        board.btColors[0].setActive(true);
        oldBtColor = board.btColors[0];
        changeColor(board.btColors[0].color);
    }

	private void buttonDownDetection(Button pButton)
    {
        // clickAction is evaluated before the visibility check. Pause is allowed after the game is
        // over, but other buttons are not.
        if (pButton.clickAction() && pButton.transform.renderer.enabled)
        {
            if (pButton.transform.name == "btPause")
            {
                pause = true;
                popupManager.displayPopupPause();
            }
            else if (!gameIsOver)
            {
				if (pButton.transform.name.Contains("btHypothese")){
                    // During magic mode the hypothesis button is only shown inactive and the mode
                    // does not change.
                    if (isInMagicMode)
                    {
                        pButton.setActive(false);
                    }
                    else
                    {
						isInHypotheseMode = !isInHypotheseMode;
						if(isInHypotheseMode){
							catAvatar.beThinking();
							// Entering hypothesis mode saves a board snapshot so cancelHypothese
							// can return to it.
							board.saveBoard(true);
							firstHypotheseMode = true;
								if(PlayerInfo.Instance.mustShowTutoHelp()){
									pause = true;
                                    popupManager.displayPopupHypotheseTuto();
								}
						}
						else{

							// If nothing was painted since entering, the mode is cancelled
							// silently. Otherwise the game pauses and an accept or cancel popup
							// opens, using a manager built from the prefab if none exists.
							if (firstHypotheseMode) {
								board.cancelHypothese();
								catAvatar.cancelThinking();
								pause=false;
							}
							else {
								pause = true;
                                if (popupManager == null)
                                {
                                    popupManager = Instantiate(popupManagerPrefab) as PopupManager;
                                }
								popupManager.displayPopupHypothese();
								catAvatar.cancelThinking();
							}
						}
					}
				}
                else if (pButton.transform.name.Contains("btColor"))
                {
                    BtColor btcolor = pButton.GetComponent<BtColor>();
                    // Choosing a different color button deactivates the previous active one and
                    // leaves magic mode.
                    if (oldBtColor != null && btcolor != null && btcolor.GetComponent<Button>() != oldBtColor && oldBtColor.isActivated())
                    {
                        oldBtColor.setActive(false);
                        isInMagicMode = false;
                    }
					// Pressing the already selected button keeps it active; only a different
					// button changes the color index.
					if (btcolor.GetComponent<Button>() == oldBtColor) {
						btcolor.setActive (true);
					}
					else{
						changeColor(btcolor.color);
						oldBtColor = btcolor.GetComponent<Button>();
					}
                }
                else if (pButton.transform.name.Contains("btMagic"))
                {
                    // Magic is refused during hypothesis mode.
                    if (isInHypotheseMode)
                    {
						pButton.setActive(false);
                    }
                    else
                    {
                        if (!isInMagicMode)
                        {
                            // Turning magic on needs at least one brush; with none, the game
                            // pauses and the shop popup opens.
                            if (PlayerInfo.Instance.getMagicPaintBrushNumber() > 0)
                            {
                                isInMagicMode = true;
                                if (oldBtColor != null && oldBtColor != pButton)
                                {
                                    oldBtColor.setActive(false);
                                }
                                oldBtColor = pButton;
								if(PlayerInfo.Instance.mustShowTutoMagic()){
									pause = true;
                                    popupManager.displayPopupMagicTuto();
								}
                            }
                            else
                            {
                                isInMagicMode = false;
                                pause = true;
                                popupManager.displayPopupMagicShop();
                            }
                        }
                        else
                        {
                            // Turning magic off returns to the current color's button.
                            isInMagicMode = false;
                            selectCurrentButtonFromCurrentColor();
                        }
                        // The button's look follows the resulting mode.
                        pButton.setActive(isInMagicMode);
                    }
                }
            }
        }
    }

    private void selectCurrentButtonFromCurrentColor()
    {
        // In eraser mode (-1) no color button is reselected.
        if (currentColorIndex >= 0)
        {
            board.btColors[currentColorIndex].setActive(true);
            changeColor(board.btColors[currentColorIndex].color);
            oldBtColor = board.btColors[currentColorIndex];
        }
    }
	
	public void setEditorMode(bool pEditorMode){
		editorMode = pEditorMode;
	}

	public void changeColor(Color pColor, int pColorIndex){
		currentColorIndex = pColorIndex;
		// This overload also overwrites the palette entry at that index.
		board.matColors [pColorIndex] = pColor;
	}
	
	public void changeColor(int pColorIndex){
		currentColorIndex = pColorIndex;
	}

	public void selectCross(){
		currentColorIndex = -1;
	}

	public void displayAngryCat(){
		if(!isInHypotheseMode){
			catAvatar.beAngry();
		}
	}

	public void displayVictory(){
		if(!isInHypotheseMode){
			gameIsOver = true;
			pause = true;
			catAvatar.beHappy();
			catAvatar.speak(LanguageManager.Instance.getString("congratulation"), 2.0f, new Vector3(-230, ScreensManager.getYTopBorder()-200, -50.0f));
            board.displayFinalImage();
			iTween.MoveTo(buttonsBg.gameObject, iTween.Hash("y", Camera.main.GetComponent<TuesdayCamera>().getYBottomBorder() - 400.0f, "time", 1.0f));
			iTween.MoveTo(ui.gameObject, iTween.Hash("y", ScreensManager.getYTopBorder() + 400, "time", 1.0f));
            Camera.main.backgroundColor = new Color(0.3f, 0.3f, 0.3f);
            // Offsets the board by half its scaled width and height, and enables the frame around
            // the final image.
            iTween.MoveTo(board.gameObject, iTween.Hash("x", -board.getWidth() / 2.0f * board.transform.localScale.x
                                                        , "y", board.getHeight() / 2.0f * board.transform.localScale.y
                                                        , "time", 0.1f));
            paintingFrame.renderer.enabled = true;

			iTween.MoveTo(buttonContinue.gameObject, iTween.Hash("y", Camera.main.GetComponent<TuesdayCamera>().getYBottomBorder() + 20
                                                              , "time", 0.5f, "delay", 2.0f, "easeType", "easeOutElastic"));
			iTween.PunchScale(buttonContinue.gameObject, iTween.Hash("x", 0.6f, "time", 0.5f, "delay", 2.0f, "loopType", "loop", "easeType", "easeOutElastic"));

			PlayerInfo.Instance.addPlayingTime ((int)timeFromStart);

            if (PlayerInfo.Instance.isCurrentLevelIsTuesday){
                if (PlayerInfo.Instance.isDuringTuesdaySeason()){
                    PlayerInfo.Instance.setSeasonLevelFinish(PlayerInfo.Instance.getCurrentSeasonWeek(), PlayerInfo.Instance.currentLevel);
                    // Tuesday season levels score at difficulty 3 and count as first-time unless
                    // the season level is being redone.
                    PlayerInfo.Instance.sardineToAddTmp = Constants.getScore(3, !PlayerInfo.Instance.isDuringRedoneSeasonLevel, (int)timeFromStart, hasUsedMagicMode);
                }
                else{
                    // Non-season tuesday levels are marked finished at index currentLevel - 1 and
                    // always score as first-time.
                    PlayerInfo.Instance.setTuesdayLevelFinished(PlayerInfo.Instance.currentLevel - 1, true);
                    PlayerInfo.Instance.sardineToAddTmp = Constants.getScore(3, true, (int)timeFromStart, hasUsedMagicMode);
                }
            }
			else{
				if(Constants.SOCIAL_SHARE_ACTIVE){
					iTween.MoveTo(btFacebook.gameObject, iTween.Hash("y", Camera.main.GetComponent<TuesdayCamera>().getYBottomBorder() + 20.0f, "time", 0.5f, "delay", 2.0f, "easeType", "easeOutElastic"));
					iTween.PunchRotation(btFacebook.gameObject, iTween.Hash("z", 10.0f, "time", 0.5f, "delay", 2.0f, "loopType", "loop", "easeType", "easeOutElastic"));
				}
				Transform victory= (Transform)Instantiate(victoryPrefab, new Vector3(0, paintingFrame.transform.position.y-paintingFrame.height/2+70, -20.0f), Quaternion.identity);
				// Level title comes from the localized array at index currentLevel - 1.
				victory.GetComponent<exSpriteFont>().text = "\""+LanguageManager.Instance.getStringArray("level_title[]", PlayerInfo.Instance.currentLevel-1)+"\"";
				iTween.ScaleFrom(victory.gameObject, iTween.Hash("x", 0, "time", 0.5f, "delay", 0.0f));
				
				// Stars start at 1, plus one at or under each time limit. Example: limits of 300
				// and 180 seconds with 200 elapsed gives 2 stars.
				short numberOfStar = 1;
				if (timeFromStart <= Constants.getTimeForStar2(board.numberOfLines, board.numberOfColumns)) {
					numberOfStar++;
				}
				if (timeFromStart <= Constants.getTimeForStar3(board.numberOfLines, board.numberOfColumns)) {
					numberOfStar++;
				}

                StarRecap starRecapFinished = (StarRecap)Instantiate(starRecapPrefab);
                starRecapFinished.transform.position = new Vector3(catAvatar.transform.position.x + 170.0f, ScreensManager.getYTopBorder() - 100.0f, -30.0f);
                starRecapFinished.display(true, 1.0f, LanguageManager.Instance.getString("recap_cleared"));
                StarRecap starRecap2 = (StarRecap)Instantiate(starRecapPrefab);
                starRecap2.transform.position = new Vector3(starRecapFinished.transform.position.x + 157.0f, starRecapFinished.transform.position.y, -30.0f);
				starRecap2.display((numberOfStar >= 2), 1.5f, timerTxt.text.ToString() + "/" + TextUtilsTQ.getStringTimer(Constants.getTimeForStar2(board.numberOfLines, board.numberOfColumns)));
                StarRecap starRecap3 = (StarRecap)Instantiate(starRecapPrefab);
                starRecap3.transform.position = new Vector3(starRecap2.transform.position.x + 157.0f, starRecapFinished.transform.position.y, -30.0f);
				starRecap3.display((numberOfStar >= 3), 2.0f, timerTxt.text.ToString() + "/" + TextUtilsTQ.getStringTimer(Constants.getTimeForStar3(board.numberOfLines, board.numberOfColumns)));

				// The score is stored as a pending sardine reward rather than added here.
				int score = Constants.getScore(PlayerInfo.Instance.currentDifficulty, PlayerInfo.Instance.isLevelFirstAchieved(PlayerInfo.Instance.currentLevel), (int)timeFromStart, hasUsedMagicMode);
                PlayerInfo.Instance.sardineToAddTmp = score;

				AchievementManager.Instance.checkAndReplaceAchievement(0, numberOfStar);
				// Time and no-error achievements apply only to boards with at least 15 lines and
				// 10 columns.
				if(board.numberOfLines >= 15 && board.numberOfColumns >= 10){
					if(timeFromStart <= 60.0f){
						AchievementManager.Instance.checkAndReplaceAchievement(5, 1);
					}
					if(!board.hasDoneOneError){
						AchievementManager.Instance.checkAndReplaceAchievement(6, 1);
					}
				}
				
				PlayerInfo.Instance.setLevelScore (PlayerInfo.Instance.currentLevel, numberOfStar);
			}

            // Same condition that made Start show the tutorial message, so the tutorial moves on
            // only from the level that displayed it.
            if (PlayerInfo.Instance.getTutorialState() == 1 || PlayerInfo.Instance.getTutorialState() == 2 ||
			    (PlayerInfo.Instance.getTutorialState() == 4 && board.numberOfLines >= 10)|| 
			    (PlayerInfo.Instance.getTutorialState() == 5 && board.numberOfColumns >= 10)){
                PlayerInfo.Instance.incrementeTutorialState();
            }
        }
	}

	/// <summary>
	/// Ends the tutorial pause and stops the looping pulse tweens on the magic and hypothesis
	/// buttons.
	/// </summary>
	public void resume(){
		pause = false;
		catAvatar.reinitPosition();
		iTween.Pause(buttonMagic.gameObject);
		iTween.Pause(buttonHypothese.gameObject);
	}

	public bool getIsInHypotheseMode(){
		return isInHypotheseMode;
	}

    private void OnApplicationQuit() {
        // The board is saved before local and cloud data are merged.
        saveCurrentBoard();
		PlayerInfo.Instance.mergeLocalAndCloudData();
    }

    private void saveCurrentBoard() {
        // An unfinished board stores its slot string and whole seconds. The season check comes
        // before the tuesday flag, and a tuesday save also marks the return as coming from the
        // tuesday game scene.
        if (!gameIsOver) {
            if (PlayerInfo.Instance.isDuringTuesdaySeason()) {
                PlayerInfo.Instance.setContinueTuesdaySeasonLevel(PlayerInfo.Instance.currentLevel, board.getSlotsInStrings(), (int)timeFromStart, PlayerInfo.Instance.getCurrentSeason(), PlayerInfo.Instance.getCurrentSeasonWeek());
            }
            else if(PlayerInfo.Instance.isCurrentLevelIsTuesday) {
                PlayerInfo.Instance.setContinueTuesdayLevel(PlayerInfo.Instance.currentLevel, board.getSlotsInStrings(), (int)timeFromStart);
                PlayerInfo.Instance.comeFromTuesdayGameScene = true;
            }
            else {
                PlayerInfo.Instance.setContinueLevel(PlayerInfo.Instance.currentLevel, board.getSlotsInStrings(), (int)timeFromStart);
            }
        }
        else {
            // A finished board clears the matching save so Start does not resume a completed
            // level.
            if (PlayerInfo.Instance.isDuringTuesdaySeason()) {
                PlayerInfo.Instance.resetContinueTuesdaySeasonLevel();
            }
            else if (PlayerInfo.Instance.isCurrentLevelIsTuesday) {
                PlayerInfo.Instance.resetContinueTuesdaysLevel();
            } else {
                PlayerInfo.Instance.resetContinueLevel();
            }
        }
    }

    /// <summary>
    /// Lets other components pause or resume input and timer directly.
    /// </summary>
    public void setPause(bool pValue){
        pause = pValue;
    }
}
