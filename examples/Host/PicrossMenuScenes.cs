// The picross game's splash and menu scenes for the start: only the objects and fields their
// scripts read. The puzzle screen (GameScene) and the shared builders are in PicrossScenes.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes {
	// The splash: picks the language, sets up the store, then loads MenuScene after its delay.
	public static void Splash() {
		// Set before any component is added: AddComponent runs Awake at once, so the splash's
		// Awake already finds the text table marked as loaded.
		Picross.textsLoaded = true;
		new GameObject("Splash").AddComponent<SplashScene>();
		new GameObject("StoreManager").AddComponent<StoreManager>();
		new GameObject("Chartboost").AddComponent<ChartboostManager>();
	}

	// The menus: the title, the screens ScreensManager makes from its prefabs, the HUD, the popups.
	public static void MenuScene() {
		Picross.LoadTexts();
		// PICROSS_TUTO gives the tutorial state already reached (as for GameScene).
		int tuto;
		// TryParse fails on a missing or non-numeric variable, and then the state is left as it
		// is. Otherwise the state is raised one step at a time until it reaches the given value,
		// and it is never lowered. For example, saved state 1 with PICROSS_TUTO=3 makes two
		// increments, while saved state 4 with 3 makes none.
		if (int.TryParse(Environment.GetEnvironmentVariable("PICROSS_TUTO"), out tuto))
			while (PlayerInfo.Instance.getTutorialState() < tuto) PlayerInfo.Instance.incrementeTutorialState();
		// Runs after the tutorial state is raised, so every screen built here starts from the
		// state already reached.
		PicrossMenu.Build();
	}
}

public static class PicrossMenu {
	static exAtlas Atlas() {
		var atlas = Picross.Atlas();
		// Adds the menu's frame and back/option sprite names to the names list of the atlas
		// Picross.Atlas returns, which the menu's sprites are then drawn from.
		atlas.names.AddRange(new[] { "buttonBack", "buttonOption", "framePaint", "frameGreatPaint", "frameMasterpiece", "tuesdayFrame" });
		return atlas;
	}

	static T Btn<T>(exAtlas atlas, string name, Transform parent, float x, float y, string label = null) where T : Button {
		// Every button made through here gets the same 160 by 80 size. LevelButton resizes its
		// sprite afterwards where it needs another size.
		var b = Picross.Button<T>(atlas, name, parent, x, y, 160, 80);
		// A label's text is a key of the text table, translated when it starts.
		if (label != null) {
			// The label is a child text at the button's centre. With no label given, the button
			// gets no text child at all.
			b.label = Picross.Text(name + "Label", b.transform, 0, 0, -1);
			b.label.text = label;
			b.label.gameObject.AddComponent<MultiLangText>();
		}
		return b;
	}

	static Button Btn(exAtlas atlas, string name, Transform parent, float x, float y, string label = null) {
		// Shortcut for buttons that need no subclass.
		return Btn<Button>(atlas, name, parent, x, y, label);
	}

	static T Prefab<T>(Component c) where T : Component {
		// The returned component is the one found on what Engine.Prefab gives back for c's object.
		// The screen fields assigned from this helper therefore point at that result, not at the
		// object that was built.
		return Engine.Prefab(c.gameObject).GetComponent<T>();
	}

	static IncrementalText Counter(string name, Transform parent, float x, float y) {
		// A text child that also carries IncrementalText. The header and weekly screen use these
		// for their sardine and brush counts.
		return Picross.Text(name, parent, x, y, -1).gameObject.AddComponent<IncrementalText>();
	}

	// A text shown as a painted banner (its background grows in), as the difficulty and gallery
	// buttons carry.
	static PaintMessage Banner(exAtlas atlas, string name, Transform parent) {
		// The banner sits 50 below its parent's centre. Its background is a child of the text, so
		// it moves and is destroyed with it.
		var m = Picross.Text(name, parent, 0, -50, -2).gameObject.AddComponent<PaintMessage>();
		m.background = Picross.Sprite(atlas, name + "Bg", m.transform, 0, 0, 1, 160, 40);
		return m;
	}

	// A popup prefab with its buttons in a column.
	static Transform Popup(exAtlas atlas, string name, params string[] buttons) {
		// Built with no parent, so the popup is a root object. MenuView relies on this: it only
		// lists root objects whose names start with "Popup".
		var popup = Picross.Sprite(atlas, name, null, 0, 0, 0, 500, 500).transform;
		// Buttons run down a column 100 apart from y 150. With two buttons they sit at 150 and 50;
		// with none the popup is just its sprite.
		for (int i = 0; i < buttons.Length; i++) Btn(atlas, buttons[i], popup, 0, 150 - 100 * i);
		return popup;
	}

	static PopupInfo InfoPopup(exAtlas atlas, string name, params string[] buttons) {
		var info = Popup(atlas, name, buttons).gameObject.AddComponent<PopupInfo>();
		// The title sits 200 above the centre and the description at the centre, each named after
		// the popup so input and trace lines can tell them apart.
		info.title = Picross.Text(name + "Title", info.transform, 0, 200, -1);
		info.description = Picross.Text(name + "Text", info.transform, 0, 0, -1);
		return info;
	}

	public static void Build() {
		var atlas = Atlas();
		var cam = Picross.GameCamera();
		var music = cam.gameObject.AddComponent<MusicManager>();
		// Each clip is only a named object, so its name is what identifies it wherever a clip is
		// reported.
		music.musicMenuClip = new AudioClip { name = "menuMusic" };
		music.musicInGameClip = new[] { new AudioClip { name = "gameMusic" } };
		var tuesdayCamera = cam.GetComponent<TuesdayCamera>();
		tuesdayCamera.musicManager = music;
		// A StoreManager is added only when none exists yet, as when the splash's one is still
		// present; this keeps the menu from running two.
		if (UnityEngine.Object.FindObjectOfType<StoreManager>() == null) new GameObject("StoreManager").AddComponent<StoreManager>();
		// The tracing view is added before any screen exists, so its first LateUpdate already sees
		// the title copy made at the end of Build.
		new GameObject("MenuView").AddComponent<MenuView>();

		var screens = Picross.Obj("ScreensManager", null, 0, 0, 0).AddComponent<ScreensManager>();
		tuesdayCamera.screenManager = screens;
		screens.audioClipButton = new AudioClip { name = "click" };
		// The screenshot feedback object sits at z -30, in front of the menu's other objects,
		// which are placed at z 60 down to -2.
		screens.screenshotFeedBack = Picross.Obj("screenshotFeedBack", null, 0, 0, -30).transform;
		Picross.MessageView();

		// The cat that speaks the tutorial hints; ScreensManager closes its bubble (btClosePopup).
		var cat = Picross.Cat(atlas, -600, bubble => Btn(atlas, "btClosePopup", bubble, 0, 40).GetComponent<exSprite>());

		// The HUD: back/options button, remove-ads button, top header, bottom buttons.
		var hud = Picross.Obj("HUD", null, 0, 0, 0).AddComponent<HUDMenu>();
		screens.hud = hud;
		hud.buttonBack = Btn(atlas, "btBack", hud.transform, -800, 420);
		hud.premiumButton = Btn(atlas, "btPremium", hud.transform, 700, 420, "premium");
		// Placed at z 60, behind the header and buttons, which sit at z 0 or in front.
		hud.backgrounnd = Picross.Sprite(atlas, "background", hud.transform, 0, 0, 60, 1706, 960);
		var header = Picross.Obj("TopHeader", hud.transform, 0, 420, 0, typeof(MeshRenderer)).AddComponent<TopHeader>();
		hud.topHeader = header;
		header.title = Picross.Text("headerTitle", header.transform, 0, 0, -1);
		header.subtitle = Picross.Text("headerSubtitle", header.transform, 0, -40, -1);
		header.stars = Picross.Text("headerStars", header.transform, 300, 0, -1);
		header.painting = Picross.Text("headerPaintings", header.transform, 300, -40, -1);
		header.sardines = Counter("sardines", header.transform, 500, 0);
		header.sardinesAdded = Counter("sardinesAdded", header.transform, 500, -40);
		header.magicBrush = Counter("magicBrushes", header.transform, 600, 0);
		header.catavatar = cat;
		hud.bottomButtons = Picross.Obj("bottomButtons", hud.transform, 0, -420, 0).transform;
		// The bottom row spaces its four buttons 200 apart, from x -300 to 300. The share button
		// is kept in no HUD field.
		hud.googlePlayButton = Btn(atlas, "btGooglePopup", hud.bottomButtons, -300, 0);
		hud.achievementButton = Btn(atlas, "btAchievement", hud.bottomButtons, -100, 0);
		hud.highscoreButton = Btn(atlas, "btHighscores", hud.bottomButtons, 100, 0);
		Btn(atlas, "btShare", hud.bottomButtons, 300, 0);
		var nav = Picross.Obj("NavigationButtons", hud.transform, 0, -600, 0).AddComponent<NavigationButtons>();
		nav.btRetry = Btn(atlas, "btRetry", nav.transform, -100, 0);
		nav.btNext = Btn(atlas, "btNext", nav.transform, 100, 0);

		// The popups ScreensManager opens (kept across scenes, so one is enough).
		var popups = UnityEngine.Object.FindObjectOfType<PopupManager>();
		// An existing PopupManager is reused. Its Animator is then whatever that object carries,
		// and every popup prefab below is rebuilt and reassigned on it on each Build.
		if (popups == null) popups = Picross.Obj("PopupManager", null, 0, 0, 0, typeof(Animator)).AddComponent<PopupManager>();
		popups.screenshortAnimator = popups.GetComponent<Animator>();
		popups.PopupCredit = Prefab<Transform>(InfoPopup(atlas, "PopupCredit", "btClosePopup"));
		popups.PopupInfo = Prefab<Transform>(InfoPopup(atlas, "PopupInfo", "btClosePopup"));
		popups.PopupGooglePlay = Prefab<Transform>(Popup(atlas, "PopupGooglePlay", "btGoogleOk", "btClosePopup"));
		var wait = Popup(atlas, "PopupWait").gameObject.AddComponent<PopupWait>();
		wait.decription = Picross.Text("PopupWaitText", wait.transform, 0, 0, -1);
		// PopupWait is the only popup built with no buttons; its text holds the waiting message.
		popups.PopupWait = Prefab<Transform>(wait);
		popups.popupRemoveProgressLevel = Prefab<Transform>(Popup(atlas, "PopupRemoveProgress", "btRemoveProgressOk", "btClosePopup"));
		screens.popupManager = popups;

		// The screens.
		var levelButton = LevelButton(atlas);
		// Each screen is built as an object and turned into a prefab. The type asked of Prefab
		// matches the type of the ScreensManager field it fills.
		screens.titleScreenPrefab = Prefab<Transform>(Title(atlas, cat));
		screens.difficultySelection = Prefab<Transform>(Difficulties(atlas));
		screens.gallerySelection = Prefab<GallerySelection>(Galleries(atlas));
		screens.levelScreenPrefab = Prefab<LevelSelection>(Levels(atlas, levelButton));
		screens.tuesdaylevelScreenPrefab = Prefab<TuesdayLevelSelection>(Weekly(atlas, levelButton));
		screens.seasonSelection = Prefab<Transform>(Seasons(atlas));
		screens.tuesdaySeasonlevelScreenPrefab = Prefab<TuesdaySeasonLevelSelectionGallery>(SeasonWeeks(atlas));
		screens.optionsScreen = Prefab<Transform>(Options(atlas));

		// The scene opens on the title.
		UnityEngine.Object.Instantiate(screens.titleScreenPrefab).name = "TitleScene";
	}

	static Component Title(exAtlas atlas, CatAvatar cat) {
		var title = Picross.Obj("TitleScene", null, 0, 0, 0).AddComponent<TitleScreen>();
		var t = title.transform;
		// The three play buttons form rows at y 150, 0 and -150. The continue marks (x 120) and
		// the remove-progress buttons (x 250) share those rows.
		title.btPlay = Btn(atlas, "btPlay", t, 0, 150, "menu_play");
		title.btTuesday = Btn(atlas, "btTuesday", t, 0, 0, "menu_tuesday");
		title.btSeason = Btn(atlas, "btTuesdaySeason", t, 0, -150, "menu_season");
		title.continueSprite = Picross.Sprite(atlas, "continueMark", t, 120, 150, -2, 30, 30);
		title.tuesdayContinueSprite = Picross.Sprite(atlas, "tuesdayContinueMark", t, 120, 0, -2, 30, 30);
		title.seasontuesdayContinueSprite = Picross.Sprite(atlas, "seasonContinueMark", t, 120, -150, -2, 30, 30);
		title.tuesdayCheckSprite = Picross.Sprite(atlas, "tuesdayCheckMark", t, -120, 0, -2, 30, 30);
		Btn(atlas, "continueNormalRemoveBt", t, 250, 150);
		Btn(atlas, "continueTuesdayRemoveBt", t, 250, 0);
		Btn(atlas, "continueSeasonTuesdayRemoveBt", t, 250, -150);
		title.tuesdayTimeLeft = Picross.Text("tuesdayTimeLeft", t, 0, -220, -1).gameObject.AddComponent<TuesdayTimeLeft>();
		// timeLeft is the exSpriteFont of the same object the TuesdayTimeLeft was added to, so
		// both fields drive one text.
		title.timeLeft = title.tuesdayTimeLeft.GetComponent<exSpriteFont>();
		title.catAvatar = cat;
		var more = Picross.Obj("MoreGames", t, -700, 250, 0).AddComponent<MoreGames>();
		title.moreGames = more;
		more.label = Picross.Text("moreGamesLabel", more.transform, 0, 40, -1);
		var other = Picross.Sprite(atlas, "BtMoreGame", null, 0, 0, -1, 90, 90).gameObject;
		other.tag = "button";
		other.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
		// The more-games button is its own root prefab, tagged "button" with a 90 by 90 collider
		// so a tap can hit it. MenuView numbers its copies BtMoreGame_1, BtMoreGame_2 and so on.
		more.btOtherGame = Prefab<ButtonMoreGame>(other.AddComponent<ButtonMoreGame>());
		return title;
	}

	static Component Difficulties(exAtlas atlas) {
		var screen = Picross.Obj("DifficultySelection", null, 0, 0, 0).transform;
		string[] names = { "btEasy", "btMedium", "btHard", "btExtreme", "btBonus1" };
		for (int i = 0; i < names.Length; i++) {
			// Five buttons 300 apart: btEasy at x -600 up to btBonus1 at x 600. difficultyId is
			// the array index, 0 to 4.
			var b = Btn<ButtonDifficulty>(atlas, names[i], screen, -600 + 300 * i, 0);
			b.difficultyId = i;
			b.label = Banner(atlas, names[i] + "Label", b.transform).GetComponent<exSpriteFont>();
			// Reads DIFFICULTY_COLOR by the same index, so that table needs an entry for each of
			// the five names.
			b.label.GetComponent<PaintMessage>().background.color = Constants.DIFFICULTY_COLOR[i];
			b.starsTxt = Picross.Text(names[i] + "Stars", b.transform, -30, -100, -1);
			b.paintingTxt = Picross.Text(names[i] + "Paintings", b.transform, 30, -100, -1);
		}
		// Random-level buttons exist for difficulties 0, 1 and 2 only, in a row above at x -300, 0
		// and 300.
		for (int i = 0; i < 3; i++) Btn(atlas, "btRandom" + i, screen, -300 + 300 * i, 250).gameObject.AddComponent<ButtonRandomLevel>().difficulty = i;
		return screen;
	}

	static Component Galleries(exAtlas atlas) {
		var screen = Picross.Obj("GallerySelection", null, 0, 0, 0).AddComponent<GallerySelection>();
		for (int g = 1; g <= Constants.NUMBER_OF_GALLERY_PER_DIFFICULTY; g++) {
			// Gallery ids start at 1, so gallery 1 sits at x -450, gallery 2 at -150, and each
			// next one 300 further right.
			var b = Btn<ButtonGallery>(atlas, "btGallery" + g, screen.transform, -450 + 300 * (g - 1), 0);
			b.galleryId = g;
			b.label = Picross.Text("btGallery" + g + "Lock", b.transform, 0, 50, -2);
			// MenuView treats a gallery button as started once this banner's text is no longer
			// empty.
			b.paintMessage = Banner(atlas, "btGallery" + g + "Title", b.transform);
			b.starsTxt = Picross.Text("btGallery" + g + "Stars", b.transform, -30, -100, -1);
			b.paintingTxt = Picross.Text("btGallery" + g + "Paintings", b.transform, 30, -100, -1);
		}
		return screen;
	}

	// A level thumbnail button: its frame sprite, the stars and the painted thumbnail.
	static Button LevelButton(exAtlas atlas) {
		// Made with no parent and then turned into a prefab, so the level screens clone it for
		// each level.
		var b = Btn(atlas, "btLevel", null, 0, 0);
		b.GetComponent<exSprite>().width = 170;
		b.GetComponent<exSprite>().height = 140;
		var level = b.gameObject.AddComponent<Level>();
		level.stars = Picross.Sprite(atlas, "stars", b.transform, 0, -120, -2, 60, 20);
		// The thumbnail object is given a MeshRenderer. MenuView reads whether that renderer is
		// enabled to tell a revealed level from a hidden one.
		level.thumbnailImage = Picross.Obj("thumbnail", b.transform, 0, -70, -1, typeof(MeshRenderer)).AddComponent<PaintThumbnail>();
		return Prefab<Button>(b);
	}

	static Component Levels(exAtlas atlas, Button levelButton) {
		var screen = Picross.Obj("LevelSelection", null, 0, 0, 0, typeof(AudioSource)).AddComponent<LevelSelection>();
		screen.levelButtonPrefab = levelButton;
		screen.gfx_newLevel = Prefab<ParticleSystem>(Picross.Obj("gfxNewLevel", null, 0, 0, 0).AddComponent<ParticleSystem>());
		var popup = InfoPopup(atlas, "PopupGalleryFinished", "btClosePopup");
		// The finished-gallery popup carries both PopupInfo (title and text) and PopupNewGallery
		// (the reward sprites). It is stored under the PopupInfo type.
		var reward = popup.gameObject.AddComponent<PopupNewGallery>();
		reward.magicBrushSprite = Picross.Sprite(atlas, "rewardBrush", popup.transform, -100, -150, -1, 60, 60);
		reward.sardineSprite = Picross.Sprite(atlas, "rewardSardines", popup.transform, 100, -150, -1, 60, 60);
		screen.popupGalleryFinished = Prefab<PopupInfo>(popup);
		return screen;
	}

	static Component Weekly(exAtlas atlas, Button levelButton) {
		var screen = Picross.Obj("TuesdayLevelSelection", null, 0, 0, 0).AddComponent<TuesdayLevelSelection>();
		var t = screen.transform;
		screen.levelButtonPrefab = levelButton;
		// The painted border sits at z 2, behind the weekly screen's texts at z -1.
		screen.paintedBorder = Picross.Obj("paintedBorder", t, 0, 0, 2).AddComponent<exSpriteBorder>();
		screen.titleLabel = Picross.Text("tuesdayTitle", t, 0, 400, -1);
		screen.tuesdayTimeLabel = Picross.Text("tuesdayTimeLabel", t, 0, -350, -1);
		screen.tuesdayTimeLeft = Picross.Text("tuesdayTimeLeft", t, 0, -390, -1).gameObject.AddComponent<TuesdayTimeLeft>();
		var finished = Popup(atlas, "PopupTuesdayFinished", "btClosePopup").gameObject.AddComponent<PopupTuesdayFinished>();
		finished.sardineSprite = Picross.Sprite(atlas, "finishedSardines", finished.transform, 0, -150, -1, 60, 60);
		screen.popupTuesdayFinished = Prefab<Transform>(finished);
		screen.popupNewTuesday = Prefab<Transform>(Popup(atlas, "PopupNewTuesday", "btClosePopup"));
		screen.sardines = Counter("tuesdaySardines", t, 500, 400);
		screen.sardinesAdded = Counter("tuesdaySardinesAdded", t, 500, 360);
		screen.buttonFacebook = Btn(atlas, "buttonPostFacebook", t, 300, -300);
		screen.buttonRestartSeasonLevel = Btn(atlas, "buttonRestartSeasonLevel", t, 0, -300);
		screen.screenshotFeedBack = Picross.Obj("tuesdayScreenshotFeedBack", t, 0, 0, -30).transform;
		return screen;
	}

	static Component Seasons(exAtlas atlas) {
		var screen = Picross.Obj("SeasonSelection", null, 0, 0, 0).AddComponent<SeasonSelection>();
		screen.buttonsSeason = new ButtonMenuTuesdaySeason[Constants.NUMBER_OF_TUESDAY_SEASONS];
		for (int i = 0; i < screen.buttonsSeason.Length; i++) {
			// The label key is "season_year[]_" followed by the 0-based index, while year counts
			// from 1. Buttons run down from y 0 in steps of 150.
			screen.buttonsSeason[i] = Btn<ButtonMenuTuesdaySeason>(atlas, "btSeason" + (i + 1), screen.transform, 0, -150 * i, "season_year[]_" + i);
			screen.buttonsSeason[i].year = i + 1;
		}
		return screen;
	}

	// The weeks of a season: one tile a week, its nine parts covering the unfinished levels.
	static Component SeasonWeeks(exAtlas atlas) {
		var screen = Picross.Obj("TuesdaySeasonLevelSelection", null, 0, 0, 0, typeof(AudioSource)).AddComponent<TuesdaySeasonLevelSelectionGallery>();
		var tile = Picross.Obj("btTuesdaySeasonLevel", null, 0, 0, 0, typeof(SpriteRenderer));
		tile.tag = "button";
		// This collider is sized in much smaller units (0.3 by 0.45) than the other buttons'
		// sprites.
		tile.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.45f, 0.01f);
		tile.AddComponent<Button>();
		var week = tile.AddComponent<ButtonTuesdaySeasonLevel>();
		week.levelParts = new Transform[9];
		// The nine parts sit 0.001 in front of the tile. MenuView counts a part that is still
		// active as a level not yet done.
		for (int i = 0; i < 9; i++) week.levelParts[i] = Picross.Obj("part" + (i + 1), tile.transform, 0, 0, -0.001f, typeof(SpriteRenderer)).transform;
		screen.buttonPrefab = Prefab<ButtonTuesdaySeasonLevel>(week);
		screen.gfx_newLevel = Prefab<ParticleSystem>(Picross.Obj("gfxNewWeek", null, 0, 0, 0).AddComponent<ParticleSystem>());
		return screen;
	}

	static Component Options(exAtlas atlas) {
		var options = Picross.Obj("OptionsScreen", null, 0, 0, 0).AddComponent<OptionsScene>();
		var t = options.transform;
		string[] toggles = { "btMusic", "btSound", "btRecolorOn" };
		var buttons = new Button[3];
		for (int i = 0; i < 3; i++) {
			// The three toggles form a column at x -300, at y 200, 80 and -40. The load-cloud
			// button continues that column at -160.
			buttons[i] = Btn(atlas, toggles[i], t, -300, 200 - 120 * i);
			buttons[i].isToggle = true;
			buttons[i].gameObject.AddComponent<ButtonCheckBox>().checkSprite = Picross.Sprite(atlas, toggles[i] + "Check", buttons[i].transform, 0, 0, -2, 40, 40);
		}
		options.musicButton = buttons[0];
		options.soundButton = buttons[1];
		options.recoloredButton = buttons[2];
		options.loadCloudButton = Btn(atlas, "btLoadCloud", t, -300, -160);
		string[] others = { "btCredits", "btRestore", "btTuto", "btWebSite", "btTwitter", "btFacebook" };
		// The other buttons form a second column at x 300, from y 200 down to -300 in steps of
		// 100, and are kept in no OptionsScene field.
		for (int i = 0; i < others.Length; i++) Btn(atlas, others[i], t, 300, 200 - 100 * i);
		return options;
	}
}

// The host's view of the menus (drawing is not rebuilt): each frame it traces, as "menu:" lines,
// what changed: the current screen, the open popups, the title's marks, gallery locks, the level
// thumbnails (hidden or revealed, with their size), the option toggles and music, sardines and
// brushes. It also names the copies of level, week and more-games buttons by their id
// (btLevel_ID, TuesdayLevel_N, btTuesdaySeasonLevel_WEEK, BtMoreGame_N) so that input lines can
// tap them.
public class MenuView : MonoBehaviour {
	/// <summary>
	/// The last value logged for each key. A line is written only when a key is new or its value
	/// differs from this one.
	/// </summary>
	Dictionary<string, string> shown = new Dictionary<string, string>();
	/// <summary>
	/// Instance ids of the title and options copies already met. HashSet.Add returns true the first
	/// time, so each copy is skipped on its first frame and read from the second on, after its
	/// Start has set it up.
	/// </summary>
	HashSet<int> seen = new HashSet<int>();

	void LateUpdate() {
		var now = new List<KeyValuePair<string, string>>();
		Action<string, string> show = (k, v) => now.Add(new KeyValuePair<string, string>(k, v));
		var screens = FindObjectOfType<ScreensManager>();
		var screen = screens == null ? null : screens.getCurrentScreen();
		// The "(Clone)" suffix is stripped so that a screen is named the same whether it was
		// cloned or not.
		if (screen != null) show("screen", screen.name.Replace("(Clone)", ""));
		// The PopupManager object's own name starts with "Popup", so it is excluded here. Names
		// are sorted, so the line changes only when the set of open popups changes.
		var popups = FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name.StartsWith("Popup") && t.GetComponent<PopupManager>() == null).Select(t => t.name.Replace("(Clone)", ""));
		show("popups", popups.Any() ? string.Join(", ", popups.OrderBy(n => n)) : "none");
		// The title is read once started (a new copy shows every mark until its Start).
		var title = FindObjectOfType<TitleScreen>();
		if (title != null && !seen.Add(title.GetInstanceID())) {
			var marks = new[] { title.continueSprite, title.tuesdayContinueSprite, title.seasontuesdayContinueSprite, title.tuesdayCheckSprite };
			// DefaultIfEmpty makes "none" stand for no mark shown. The buttons line below has no
			// such default and logs an empty value when no button is active.
			show("title marks", string.Join(", ", marks.Where(m => m.renderer.enabled).Select(m => m.name).DefaultIfEmpty("none")));
			show("title buttons", string.Join(", ", new[] { title.btPlay, title.btTuesday, title.btSeason }.Where(b => b.gameObject.activeSelf).Select(b => b.name)));
		}
		// Once started (its title set), a gallery button knows whether it is locked.
		foreach (var g in FindObjectsOfType<ButtonGallery>().Where(g => g.paintMessage.GetComponent<exSpriteFont>().text != "").OrderBy(g => g.galleryId))
			show(g.name, g.isEnable ? "open" : "locked");
		foreach (var level in FindObjectsOfType<Level>()) {
			// Renamed every frame. A name that already starts with "TuesdayLevel" keeps that
			// prefix, so the rename stays stable from frame to frame.
			level.name = (level.name.StartsWith("TuesdayLevel") ? "TuesdayLevel_" : "btLevel_") + level.levelId;
			// For example, a hidden level of 10 lines and 15 columns shows as "hidden 10x15".
			show(level.name, (level.thumbnailImage.renderer.enabled ? "revealed " : "hidden ") + level.getLineNumber() + "x" + level.getColumnNumer());
		}
		foreach (var week in FindObjectsOfType<ButtonTuesdaySeasonLevel>()) {
			week.name = "btTuesdaySeasonLevel_" + week.idLevel;
			int open = week.levelParts.Count(p => p.gameObject.activeSelf);
			// For example, three parts still active give "6 of 9 done".
			show(week.name, (9 - open) + " of 9 done");
		}
		var more = FindObjectsOfType<ButtonMoreGame>();
		for (int i = 0; i < more.Length; i++) {
			// The number follows the order FindObjectsOfType returns, counted from 1.
			more[i].name = "BtMoreGame_" + (i + 1);
			show(more[i].name, (more[i].renderer.enabled ? "shown " : "hidden ") + more[i].url);
		}
		var options = FindObjectOfType<OptionsScene>();
		// Read only from the second frame a given options copy is seen, the same way as the title.
		if (options != null && !seen.Add(options.GetInstanceID()))
			show("options", "music " + On(options.musicButton) + ", sound " + On(options.soundButton) + ", recolor " + On(options.recoloredButton));
		var music = Camera.main == null ? null : Camera.main.GetComponent<AudioSource>();
		// The music state comes from the main camera's AudioSource, and "sound volume" is the
		// global AudioListener volume.
		if (music != null) show("music", (music.isPlaying ? "playing " : "stopped ") + (music.clip == null ? "-" : music.clip.name) + ", sound volume " + AudioListener.volume);
		// Computed every frame, but logged only when the sardine or brush count changes.
		show("player", "sardines " + PlayerInfo.Instance.getSardines() + ", brushes " + PlayerInfo.Instance.getMagicPaintBrushNumber());
		foreach (var kv in now) {
			string was;
			// A key missing from this frame is neither removed nor logged. If it comes back later
			// with its old value, it is not logged again.
			if (shown.TryGetValue(kv.Key, out was) && was == kv.Value) continue;
			shown[kv.Key] = kv.Value;
			Engine.Log("menu: " + kv.Key + ": " + kv.Value);
		}
	}

	static string On(Button b) {
		// Turns a toggle's state into the "on" or "off" used in the options line.
		return b.isActivated() ? "on" : "off";
	}
}
