// The picross game's scenes for the start: only the objects and fields its scripts read.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	// The puzzle screen. The level is the one PlayerInfo holds, set as the menu sets it; with no
	// menu before it, the title's Play button's choice (see Picross.ChooseLevel).
	public static void GameScene() {
		Picross.LoadTexts();
		Picross.ChooseLevel();
		Picross.BuildGameScreen();
	}
}

// Builders of the picross scenes' objects (prefabs are templates made with Engine.Prefab).
public static class Picross {
	// Every sprite the picross scripts ask an atlas for by name.
	public static exAtlas Atlas() {
		return new exAtlas("squareColor", "suppositionTag", "colorSpot", "catPaw",
			"catMouth", "catMouth_happy", "catMouth_sleep", "catMouth_angry", "catEye", "catEye_happy", "catEye_sleep",
			"btColor", "btColorOn", "btCross", "btCrossOn", "btHypothese", "btHypotheseOn", "btMagic", "btMagicOn",
			"bgButtonIngame", "bgButtonIngame2Colors", "bgButtonIngame3Colors", "stars1", "stars2", "stars3");
	}

	public static GameObject Obj(string name, Transform parent, float x, float y, float z, params Type[] types) {
		var go = new GameObject(name, types);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static exSprite Sprite(exAtlas atlas, string name, Transform parent, float x, float y, float z, float w, float h) {
		var s = Obj(name, parent, x, y, z).AddComponent<exSprite>();
		s.atlas = atlas; s.width = w; s.height = h;
		return s;
	}

	public static exSpriteFont Text(string name, Transform parent, float x, float y, float z) {
		return Obj(name, parent, x, y, z).AddComponent<exSpriteFont>();
	}

	// Something the pointer hits: a box collider of that size, and the tag the scripts look for.
	public static GameObject Tappable(GameObject go, float w, float h, string tag) {
		go.tag = tag;
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return go;
	}

	// A button the scripts tell apart by its name, tagged "button" as they look for.
	public static T Button<T>(exAtlas atlas, string name, Transform parent, float x, float y, float w = 90, float h = 90) where T : Button {
		return Tappable(Sprite(atlas, name, parent, x, y, -1, w, h).gameObject, w, h, "button").AddComponent<T>();
	}

	// The splash loaded the text table (a run started at MenuScene or GameScene loads the English one).
	public static bool textsLoaded;

	// What the splash does first: the text table (column 1, English), unless a scene loaded it before.
	public static void LoadTexts() {
		if (!textsLoaded) LanguageManager.Instance.loadLangugagesViaCSV(1);
		textsLoaded = true;
	}

	// With no menu before it: PICROSS_TUTO gives the tutorial state already reached, then the title's
	// Play button decides (tutorial level 1 or 2, else the saved level to continue), else the level
	// picked in the level selection, PICROSS_LEVEL (1 by default).
	public static void ChooseLevel() {
		PlayerInfo p = PlayerInfo.Instance;
		int tuto, level;
		if (int.TryParse(Environment.GetEnvironmentVariable("PICROSS_TUTO"), out tuto))
			while (p.getTutorialState() < tuto) p.incrementeTutorialState();
		if (p.currentLevel > 0 || p.isContinueLevel) return;
		if (p.getTutorialState() == 1 || p.getTutorialState() == 2) p.currentLevel = p.getTutorialState();
		else if (p.getContinueLevelId() >= 0) p.isContinueLevel = true;
		else p.currentLevel = (short)(int.TryParse(Environment.GetEnvironmentVariable("PICROSS_LEVEL"), out level) ? level : 1);
		int id = p.isContinueLevel ? p.getContinueLevelId() : p.currentLevel;
		p.currentDifficulty = (short)p.getDifficultyFromLevelId(id);
		p.currentGallery = (short)p.getGalleryFromLevelId(id);
	}

	public static Camera GameCamera() {
		var cam = Obj("Main Camera", null, 0, 0, -80, typeof(Camera), typeof(TuesdayCamera)).GetComponent<Camera>();
		cam.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = 600;  // tall enough that a 15-line board stays above the button bar
		return cam;
	}

	// A popup (made a prefab by the caller): its buttons in a column from the top, named as Game's
	// dispatch expects.
	static Transform Popup(exAtlas atlas, string name, params string[] buttons) {
		var popup = Sprite(atlas, name, null, 0, 0, 0, 500, 500).transform;
		for (int i = 0; i < buttons.Length; i++) Button<Button>(atlas, buttons[i], popup, 0, 150 - 100 * i, 200, 80);
		return popup;
	}

	// The short message line (share results) that the game and the menu find by type.
	public static MessageView MessageView() {
		var message = Obj("MessageView", null, 0, 0, -60).AddComponent<MessageView>();
		message.label = Text("message", message.transform, 0, 0, 0);
		return message;
	}

	// The cat: its rig (moved when it speaks), face sprites, particles and bubble prefab, whose
	// close button the screen makes on the bubble.
	public static CatAvatar Cat(exAtlas atlas, float x, Func<Transform, exSprite> closeButton) {
		var rig = Obj("catRig", null, x, 300, -10);
		var cat = Obj("CatAvatar", rig.transform, 0, 0, 0, typeof(Animation)).AddComponent<CatAvatar>();
		cat.catMouth = Sprite(atlas, "catMouth", cat.transform, 0, -20, -1, 40, 20);
		cat.catEyeLeft = Sprite(atlas, "catEyeLeft", cat.transform, -20, 10, -1, 20, 20);
		cat.catEyeRight = Sprite(atlas, "catEyeRight", cat.transform, 20, 10, -1, 20, 20);
		cat.catHat = Sprite(atlas, "catHat", cat.transform, 0, 50, -1, 60, 30);
		cat.particuleHypothese = Obj("hypotheseParticles", cat.transform, 0, 0, 0).AddComponent<ParticleSystem>();
		cat.particuleZZZZ = Obj("sleepParticles", cat.transform, 0, 0, 0).AddComponent<ParticleSystem>();
		var bubble = Obj("Bubble", null, -230, 0, -50).AddComponent<BubbleText>();
		bubble.border = Obj("bubbleBorder", bubble.transform, 0, 0, 0).AddComponent<exSpriteBorder>();
		bubble.border.width = 400;
		bubble.textInBubble = Text("bubbleText", bubble.transform, 0, 0, -1);
		bubble.btClose = closeButton(bubble.transform);
		cat.bubblePrefab = Engine.Prefab(bubble.gameObject).GetComponent<BubbleText>();
		return cat;
	}

	public static void BuildGameScreen() {
		var atlas = Atlas();
		GameCamera();
		var game = Obj("Game", null, 0, 0, 0).AddComponent<Game>();
		Obj("PicrossView", null, 0, 0, 0).AddComponent<PicrossView>();

		// The board and its prefabs.
		var board = Obj("Board", null, 0, 0, 0).AddComponent<Board>();
		board.game = game;
		game.board = board;
		var slot = Tappable(Obj("Slot", null, 0, 0, 0), 50, 50, "slot").AddComponent<Slot>();
		slot.sprite = Sprite(atlas, "square", slot.transform, 0, 0, 0, 50, 50);
		board.slotPrefab = Engine.Prefab(slot.gameObject).GetComponent<Slot>();
		board.gradientPrefab = Engine.Prefab(Sprite(atlas, "gradient", null, 0, 0, 0, 500, 50).gameObject).transform;
		board.gradientIndicatorPrefab = Engine.Prefab(Sprite(atlas, "gradientIndicator", null, 0, 0, 0, 20, 20).gameObject).transform;
		var number = Text("Number", null, 0, 0, 0).gameObject.AddComponent<Number>();
		number.groupSprite = Sprite(atlas, "group", number.transform, 0, 0, 1, 30, 30);
		board.numbersPrefab = Engine.Prefab(number.gameObject).GetComponent<Number>();
		board.grid5x5Prefab = Engine.Prefab(Sprite(atlas, "5x5grid", null, 0, 0, 0, 250, 250).gameObject).GetComponent<exSprite>();
		var error = Sprite(atlas, "error", null, 0, 0, 0, 30, 30).gameObject.AddComponent<ErrorSprite>();
		board.errorSpritePrefab = Engine.Prefab(error.gameObject).GetComponent<ErrorSprite>();

		var cat = Cat(atlas, -300, bubble => Tappable(Sprite(atlas, "btCloseBubble", bubble, 0, 40, -1, 60, 60).gameObject, 60, 60, "Untagged").GetComponent<exSprite>());
		game.catAvatar = cat;

		// The button bar: the four colours, the cross (a colour button of index -1), hypothesis, magic.
		var bar = Sprite(atlas, "buttonsBg", null, 0, 0, -5, 800, 120);
		var barColour = bar.gameObject.AddComponent<BgColor2>();
		barColour.spriteBorder = Obj("buttonsBorder", bar.transform, 0, 0, 1).AddComponent<exSpriteBorder>();
		barColour.catAvatar = cat;
		game.buttonsBg = bar.transform;
		game.bgButton2 = barColour.spriteBorder;
		board.btColors = new BtColor[4];
		for (int i = 0; i < 4; i++) {
			var b = Button<BtColor>(atlas, "btColor" + i, bar.transform, -330 + 110 * i, 0);
			b.isToggle = true; b.color = i; b.spriteName = "btColor";
			b.colorSprite = Sprite(atlas, "colour" + i, b.transform, 0, 0, -1, 60, 60);
			board.btColors[i] = b;
		}
		var cross = Button<BtColor>(atlas, "btColorCross", bar.transform, 110, 0);
		cross.isToggle = true; cross.color = -1; cross.spriteName = "btCross"; cross.isActive = false;
		var hypothese = Button<BtHypothese>(atlas, "btHypothese", bar.transform, 220, 0);
		hypothese.isToggle = true; hypothese.isActive = false; hypothese.spriteName = "btHypothese";
		game.buttonHypothese = hypothese;
		var magic = Button<BtMagic>(atlas, "btMagic", bar.transform, 330, 0);
		magic.isActive = false; magic.spriteName = "btMagic";
		magic.label = Text("magicCount", magic.transform, 30, -30, -1);
		magic.plusSprite = Obj("magicPlus", magic.transform, 30, -30, -1).AddComponent<SpriteRenderer>();
		game.buttonMagic = magic;

		// The top: timer and pause.
		game.ui = Obj("ui", null, 0, 420, 0).transform;
		game.timerTxt = Text("timer", game.ui, 0, 0, -1);
		Button<Button>(atlas, "btPause", game.ui, 300, 0, 80, 80);

		// Shown after a win: the frame, the continue button (it quits, so it is named btQuit), the share button.
		game.paintingFrame = Obj("paintingFrame", null, 0, 0, 5).AddComponent<exSpriteBorder>();
		game.buttonContinue = Button<Button>(atlas, "btQuit", null, 150, -700, 200, 80);
		game.btFacebook = Button<Button>(atlas, "btFacebook", null, -150, -700, 200, 80);
		game.screenshotFeedBack = Obj("screenshotFeedBack", null, 0, 0, -30).transform;
		game.screenshotFeedBack.gameObject.SetActive(false);
		game.victoryPrefab = Engine.Prefab(Text("levelTitle", null, 0, 0, 0).gameObject).transform;
		var star = Obj("StarRecap", null, 0, 0, 0, typeof(AudioSource)).AddComponent<StarRecap>();
		star.star = Sprite(atlas, "star", star.transform, 0, 0, 0, 60, 60);
		star.label = Text("starLabel", star.transform, 0, -50, 0);
		star.check = Sprite(atlas, "check", star.transform, 20, -20, -1, 30, 30);
		game.starRecapPrefab = Engine.Prefab(star.gameObject).GetComponent<StarRecap>();
		var drop = Sprite(atlas, "PaintDrop", null, 0, 0, 0, 40, 40).gameObject.AddComponent<PaintDrop>();
		drop.particle = Obj("splash", drop.transform, 0, 0, 0).AddComponent<ParticleSystem>();
		game.paintDropPrefab = Engine.Prefab(drop.gameObject).GetComponent<PaintDrop>();
		game.catPaw = Engine.Prefab(Sprite(atlas, "catPaw", null, 0, 0, 0, 60, 60).gameObject).GetComponent<exSprite>();

		// The popups the puzzle opens, and the message view.
		// Kept across scenes: the one the menu made is the one the game finds, so it gets these too.
		var popups = UnityEngine.Object.FindObjectOfType<PopupManager>();
		if (popups == null) popups = Obj("PopupManager", null, 0, 0, 0, typeof(Animator)).AddComponent<PopupManager>();
		popups.screenshortAnimator = popups.GetComponent<Animator>();
		popups.PopupHypothese = Engine.Prefab(Popup(atlas, "PopupHypothese", "btHypoOk", "btHypoCancel").gameObject).transform;
		popups.PopupHypotheseTuto = Engine.Prefab(Popup(atlas, "PopupHypotheseTuto", "btResumeHypo").gameObject).transform;
		popups.PopupMagicTuto = Engine.Prefab(Popup(atlas, "PopupMagicTuto", "btResume").gameObject).transform;
		popups.PopupMagicBuy = Engine.Prefab(Popup(atlas, "PopupMagicBuy", "btBuyMagic", "btResume").gameObject).transform;
		var pause = Popup(atlas, "PopupPause", "btResume", "btRestart", "btQuit");
		var pausePopup = pause.gameObject.AddComponent<PopupPause>();
		var bgColours = new[] { new Color(0.2f, 0.3f, 0.5f), new Color(0.9f, 0.85f, 0.75f), new Color(0.3f, 0.5f, 0.3f) };
		for (int i = 0; i < bgColours.Length; i++)
			Button<Button>(atlas, "btBg" + i, pause, -150 + 150 * i, -180, 100, 60).GetComponent<exSprite>().color = bgColours[i];
		pausePopup.checkSprite = Sprite(atlas, "check", pause, -150, -180, -2, 30, 30).transform;
		popups.PopupPause = Engine.Prefab(pause.gameObject).transform;
		MessageView();
	}
}

// The host's view of the puzzle screen (drawing is not rebuilt): each frame it traces, as "view:"
// lines, what changed on screen: the board and its clues (a grouped clue in brackets, a satisfied
// one with *, a row or column in error with ERROR), painted slots, the cat's face, the mode
// buttons, the open popup, the background and the victory recap. It also names the slots
// Slot_LINE_COLUMN (from 0) so that input lines can tap them.
public class PicrossView : MonoBehaviour {
	Dictionary<string, string> shown = new Dictionary<string, string>();
	Dictionary<object, int> codes = new Dictionary<object, int>();   // what each slot, row and column showed
	Game game;
	Board board;
	Slot first;                                   // a new first slot: a new board
	ErrorSprite[] errors;

	void Start() {
		game = FindObjectOfType<Game>();
		board = FindObjectOfType<Board>();
	}

	void LateUpdate() {
		if (board != null && board.numberOfLines > 0 && board.lineArrayListNumbers != null) {
			if (board.getSlot(0, 0) != first) {
				first = board.getSlot(0, 0);
				errors = board.GetComponentsInChildren<ErrorSprite>();
				codes.Clear();
				Show("board", board.numberOfLines + "x" + board.numberOfColumns + ", " + board.numberOfColorMax + " colours");
			}
			for (int i = 0; i < board.numberOfLines + board.numberOfColumns; i++) {
				bool row = i < board.numberOfLines;
				var numbers = row ? board.lineArrayListNumbers[i] : board.columnArrayListNumbers[i - board.numberOfLines];
				bool error = errors[i].isDisplayed();
				int code = error ? 1 : 0;
				for (int k = 0; k < numbers.Count; k++) code |= (numbers[k].isChecked() ? 2 : 0) << k;
				if (Changed(numbers, code))
					Show(row ? "row " + i : "column " + (i - board.numberOfLines), string.Join(" ", numbers.Select(n =>
						(n.isAGroup() ? "[" + n.getDisplayValue() + "]" : n.getDisplayValue().ToString()) + (n.isChecked() ? "*" : ""))) + (error ? " ERROR" : ""));
			}
			for (int i = 0; i < board.numberOfLines; i++) for (int j = 0; j < board.numberOfColumns; j++) {
				var slot = board.getSlot((short)i, (short)j);
				if (!codes.ContainsKey(slot)) { slot.name = "Slot_" + i + "_" + j; codes[slot] = 0; continue; }   // the slots start empty
				if (slot.GetComponent<iTween>() != null) continue;   // read once its tweens are over: a guess is drawn smaller
				int c = slot.getColorIndex();
				bool guess = slot.transform.localScale.x < 0.9f;
				if (Changed(slot, (c + 1) * 4 + (guess ? 2 : 0) + (slot.getFirstHypothese() ? 1 : 0)))
					Show(slot.name, (c < 0 ? "empty" : "colour " + c) + (guess ? " (guess)" : "") + (slot.getFirstHypothese() ? " (first guess)" : ""));
			}
			var bar = board.btColors[0].transform.parent.GetComponent<exSprite>();
			Show("colour buttons", string.Join(", ", board.btColors.Where(b => b.renderer.enabled).Select(b => b.name + " at x " + Math.Round(b.transform.position.x))) + " (" + SpriteName(bar) + ")");
		}
		if (game != null) {
			Show("cat", SpriteName(game.catAvatar.catMouth));
			Show("hypothesis button", Mode(game.buttonHypothese));
			Show("magic button", Mode(game.buttonMagic));
			Show("over", game.isGamOver() ? "yes" : "no");
			Show("painting frame", game.paintingFrame.renderer.enabled ? "shown" : "hidden");
			if (game.popupManager != null) Show("popup", game.popupManager.getCurrentPopup() == null ? "none" : game.popupManager.getCurrentPopup().name);
			var stars = game.isGamOver() ? FindObjectsOfType<StarRecap>() : new StarRecap[0];
			if (stars.Length > 0) Show("stars", stars.Count(s => s.check.renderer.enabled) + " of 3, sardines to add " + PlayerInfo.Instance.sardineToAddTmp);
		}
		var c3 = Camera.main.backgroundColor;
		Show("background", c3.r.ToString("0.00") + " " + c3.g.ToString("0.00") + " " + c3.b.ToString("0.00"));
	}

	bool Changed(object key, int code) {
		int was;
		if (codes.TryGetValue(key, out was) && was == code) return false;
		codes[key] = code;
		return true;
	}

	void Show(string key, string value) {
		string was;
		if (shown.TryGetValue(key, out was) && was == value) return;
		shown[key] = value;
		Engine.Log("view: " + key + ": " + value);
	}

	static string SpriteName(exSprite s) {
		return s.atlas != null && s.index >= 0 && s.index < s.atlas.names.Count ? s.atlas.names[s.index] : "-";
	}

	static string Mode(Button b) {
		return (b.renderer.enabled ? "shown" : "hidden") + ", " + (b.isActivated() ? "on" : "off");
	}
}
