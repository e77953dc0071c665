using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The picross game's splash and menus, through the host's Splash and MenuScene scenes, with the
// content host started on this machine and reached as through http_proxy.
public class PicrossMenuTests : IDisposable {
	// A Sunday: the week ends 90061 s later, on Tuesday 00:00 UTC.
	static readonly DateTime NOW = new DateTime(2026, 12, 15, 0, 0, 0, DateTimeKind.Utc).AddSeconds(-90061);
	static readonly IWebProxy before = HttpClient.DefaultProxy;
	static PlayerInfo P { get { return PlayerInfo.Instance; } }

	public PicrossMenuTests() {
		Servers.ContentHost.clock = () => NOW;
		// A free port: another run of these tests may be serving on this machine at the same time.
		int port = Servers.Server.Start(0);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		Program.Register();
		Engine.Reset();
		// A fresh player: PlayerInfo reads the (now empty) PlayerPrefs again.
		typeof(PlayerInfo).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(P, null);
		LanguageManager.Instance.loadLangugagesViaCSV(1);
	}

	public void Dispose() {
		Servers.Server.Stop();
		HttpClient.DefaultProxy = before;
		Servers.ContentHost.clock = () => DateTime.UtcNow;
	}

	static void Menu(int tuto = 6) {
		while (P.getTutorialState() < tuto) P.incrementeTutorialState();
		Application.LoadLevel("MenuScene");
		Engine.Run(2);
	}

	static void Tap(string name, float wait = 1) {
		GameObject go = GameObject.Find(name);
		Assert.True(go != null, name + " not found");
		Engine.Tap(go);
		Engine.Run(wait);
	}

	static string Screen() {
		return UnityEngine.Object.FindObjectOfType<ScreensManager>().getCurrentScreen().name.Replace("(Clone)", "");
	}

	static string Text(string name) {
		return GameObject.Find(name).GetComponent<exSpriteFont>().text;
	}

	static bool Logged(string start) {
		return Engine.lines.Any(l => l.StartsWith(start));
	}

	// The splash picks the machine's language and loads the menu; the title labels follow
	// the saves and the tutorial; pending sardines are credited.
	[Fact]
	public void SplashPicksLanguageAndTitleFollowsSavesAndTutorial() {
		string lang = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LANG", "fr_FR.UTF-8");
		try {
			P.setContinueLevel(3, "", 0);
			P.sardineToAddTmp = 250;
			Application.LoadLevel("Splash");
			Engine.Run(1.5f);
			Assert.Equal("MenuScene", Application.loadedLevelName);
			Engine.Run(3);
			Assert.Equal("Continuer", Text("btPlayLabel"));
			Assert.Equal("Semaine", LanguageManager.Instance.getString("week"));
			Assert.False(GameObject.Find("btTuesday") != null);
			Assert.Equal(250, P.getSardines());
			Assert.Equal(0, P.sardineToAddTmp);
			Application.LoadLevel("GameScene");
			Engine.Step(2);
			Assert.Equal("Semaine", LanguageManager.Instance.getString("week"));
		} finally {
			Environment.SetEnvironmentVariable("LANG", lang);
			LanguageManager.Instance.loadLangugagesViaCSV(1);
		}
	}

	// Play, difficulty, gallery, level, the puzzle; quitting returns to the level selection
	// and Back goes up the same chain to the title.
	[Fact]
	public void NavigationDownToALevelAndBackToTheTitle() {
		Menu();
		Tap("btPlay");
		Assert.Equal("DifficultySelection", Screen());
		Tap("btEasy");
		Assert.Equal("GallerySelection", Screen());
		Tap("btGallery1", 2);
		Assert.Equal("LevelSelection", Screen());
		Tap("btLevel_5");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.Equal(5, P.currentLevel);
		UnityEngine.Object.FindObjectOfType<Game>().quitGame();
		Engine.Run(2);
		Assert.Equal("LevelSelection", Screen());
		foreach (string back in new[] { "GallerySelection", "DifficultySelection", "TitleScene", "OptionsScreen", "TitleScene" }) {
			Tap("btBack");
			Assert.Equal(back, Screen());
		}
	}

	// Cleared levels show their thumbnails, the next gallery opens at 20 clears, and
	// revealing the gallery's last level gives its reward.
	[Fact]
	public void GalleriesUnlockAndTheLastLevelGivesTheReward() {
		for (int i = 1; i <= 19; i++) P.setLevelScore(i, 3);
		P.setLevelScore(20, 2);
		P.currentLevel = 20;
		P.currentGallery = 1;
		P.loadSelectionLevelFromGameScene = true;
		Menu();
		Engine.Run(3);
		Assert.Equal(5000, P.getSardines());
		Assert.Equal(4, P.getMagicPaintBrushNumber());
		Assert.True(Logged("menu: popups: PopupGalleryFinished"));
		Engine.Run(2);
		Assert.Equal("GallerySelection", Screen());
		Assert.True(GameObject.Find("btGallery2").GetComponent<ButtonGallery>().isEnable);
		Assert.False(GameObject.Find("btGallery3").GetComponent<ButtonGallery>().isEnable);
		Tap("btClosePopup");
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a device that writes 0,3
		Tap("btGallery1", 2);
		Level level = GameObject.Find("btLevel_7").GetComponent<Level>();
		Assert.True(level.thumbnailImage.renderer.enabled);
		var pixels = typeof(Texture2D).GetField("pixels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level.thumbnailImage.renderer.material.mainTexture);
		Assert.Contains(new Color(0.3f, 0.5f, 0.9f), (Color[])pixels);
		Assert.Equal(5, level.getLineNumber());
	}

	// A locked gallery does not open; the random button shows once the difficulty's 80 levels are
	// done and picks one of them.
	[Fact]
	public void LockedGalleryStaysShutAndRandomPicksALevelOfTheDifficulty() {
		for (int i = 101; i <= 180; i++) P.setLevelScore(i, 1);
		Menu();
		Tap("btPlay");
		Assert.Null(GameObject.Find("btRandom0"));
		Tap("btRandom1");
		Assert.True(Logged("scene: GameScene"));
		Assert.InRange(P.currentLevel, 101, 180);
		Assert.Equal(1, P.currentDifficulty);
		Assert.Equal(P.getGalleryFromLevelId(P.currentLevel), P.currentGallery);
		Engine.Reset();
		typeof(PlayerInfo).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(P, null);
		Menu();
		Tap("btPlay");
		Tap("btHard");
		Tap("btGallery2");
		Assert.Equal("GallerySelection", Screen());
	}

	// Level ids: 100 a difficulty, 20 a gallery, the gallery read back from the id.
	[Fact]
	public void LevelIdsMapToDifficultiesAndGalleries() {
		int[][] cases = { new[] { 1, 0, 1 }, new[] { 20, 0, 1 }, new[] { 21, 0, 2 }, new[] { 80, 0, 4 }, new[] { 101, 1, 1 }, new[] { 141, 1, 3 }, new[] { 160, 1, 3 }, new[] { 401, 4, 1 } };
		foreach (int[] c in cases) {
			Assert.Equal(c[1], P.getDifficultyFromLevelId(c[0]));
			Assert.Equal(c[2], P.getGalleryFromLevelId(c[0]));
		}
		Assert.Equal(0, P.getGalleryFromLevelId(-1));
		for (int i = 141; i <= 160; i++) P.setLevelScore(i, 1);
		Assert.Equal(20, P.getNumberOfLevelForThisGallery(1, 3));
		Assert.Equal(0, P.getNumberOfLevelForThisGallery(1, 4));
		Assert.Equal(20, P.getNumberOfLevelForThisDifficulty(1));
	}

	// The weekly levels and the time-left format: the week and its nine levels come from the content
	// host, the countdown shows days, hours, minutes and seconds.
	[Fact]
	public void WeeklyLevelsAndTimeLeftComeFromTheContentHost() {
		Menu();
		Assert.True(Logged("text: tuesdayTimeLeft: 1d 1h 1m 1s"));
		Tap("btTuesday", 2);
		Assert.Equal("TuesdayLevelSelection", Screen());
		Assert.Equal(Servers.ContentHost.Week(NOW), P.getCurrentWeek());
		Assert.True(Logged("menu: popups: PopupNewTuesday"));
		Tap("btClosePopup");
		Assert.Equal("hidden 10x10", Engine.lines.Last(l => l.StartsWith("menu: TuesdayLevel_9:")).Substring(22));
		Tap("TuesdayLevel_4");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.True(P.isCurrentLevelIsTuesday);
		Assert.Equal(10, UnityEngine.Object.FindObjectOfType<Board>().numberOfLines);
	}

	// Finishing the ninth weekly level gives the 10000 bonus; a new week resets the progress.
	[Fact]
	public void FinishingTheWeekGivesTheBonusAndANewWeekResetsIt() {
		P.setCurrentWeek(Servers.ContentHost.Week(NOW));
		for (int i = 0; i < 9; i++) P.setTuesdayXml(i, Servers.ContentHost.LevelXml(P.getCurrentWeek(), (i + 1).ToString()));
		for (int i = 0; i < 9; i++) P.setTuesdayLevelFinished(i, true);
		P.currentLevel = 9;
		P.sardineToAddTmp = 300;
		P.isCurrentLevelIsTuesday = true;
		P.comeFromTuesdayGameScene = true;
		P.loadSelectionLevelFromGameScene = true;
		Menu();
		Engine.Run(3);
		Assert.Equal(10300, P.getSardines());
		Assert.True(Logged("menu: popups: PopupTuesdayFinished"));
		Assert.True(Logged("text: tuesdayTitle: Week finished!"));
		Servers.ContentHost.clock = () => NOW.AddDays(7);
		Tap("btClosePopup");
		Tap("btBack");
		Tap("btTuesday", 2);
		Assert.Equal(Servers.ContentHost.Week(NOW) + 1, P.getCurrentWeek());
		Assert.False(P.isTuesdayLevelFinished(8));
	}

	// With the content host down the countdown says so, and the weekly screen has no levels.
	[Fact]
	public void ContentHostDownShowsTheErrorMessage() {
		Servers.Server.Stop();
		Menu();
		Assert.Equal("network error", Text("tuesdayTimeLeft"));
		Tap("btTuesday", 2);
		Assert.Equal(0, P.getCurrentWeek());
		P.setTuesdayXml(0, "Error");
		Tap("btBack");
		Tap("btTuesday", 2);
		Assert.Equal("No connection: the picture of the week can't be loaded", Text("tuesdayTitle"));
	}

	// Seasons, the week tiles, a week's nine levels from the resources; finishing the week
	// gives 3000 and offers a replay; Back goes to the tiles, then the seasons, then the title.
	[Fact]
	public void SeasonWeekFromResourcesAndItsEnd() {
		Menu();
		var weeks = new GameObject("SeasonWeeks").AddComponent<TuesdaySeasonLevelSelection>();
		weeks.sardines = Picross.Text("sardines", null, 0, 0, 0).gameObject.AddComponent<IncrementalText>();
		weeks.sardinesAdded = Picross.Text("sardinesAdded", null, 0, 0, 0).gameObject.AddComponent<IncrementalText>();
		Engine.Step(1);
		Assert.Equal(52, weeks.levelSprites.Length);
		UnityEngine.Object.Destroy(weeks.gameObject);
		Tap("btTuesdaySeason");
		Assert.Equal("SeasonSelection", Screen());
		Tap("btSeason1", 2);
		Assert.Equal(52, UnityEngine.Object.FindObjectsOfType<ButtonTuesdaySeasonLevel>().Length);
		Tap("btTuesdaySeasonLevel_1", 2);
		Assert.Equal("Week 1", Text("tuesdayTitle"));
		Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<Level>().Count(l => l.getLineNumber() > 0));
		for (int i = 1; i <= 9; i++) P.setSeasonLevelFinish(1, i);
		P.currentLevel = 9;
		P.sardineToAddTmp = 100;
		P.loadSelectionLevelFromGameScene = true;
		Application.LoadLevel("MenuScene");
		Engine.Run(4);
		Assert.Equal(3100, P.getSardines());
		Assert.True(GameObject.Find("buttonRestartSeasonLevel").activeSelf);
		Tap("buttonRestartSeasonLevel", 2);                // a replay of the week gives no second bonus
		for (int i = 1; i <= 9; i++) P.setSeasonLevelFinish(1, i);
		P.loadSelectionLevelFromGameScene = true;
		Application.LoadLevel("MenuScene");
		Engine.Run(4);
		Assert.Equal(3100, P.getSardines());
		Tap("btBack", 2);
		Assert.Equal("TuesdaySeasonLevelSelection", Screen());
		Assert.True(Logged("menu: btTuesdaySeasonLevel_1: 9 of 9 done"));
		Tap("btBack");
		Assert.Equal("SeasonSelection", Screen());
		Tap("btBack");
		Assert.Equal("TitleScene", Screen());
	}

	// Popups shown on the camera close one at a time, the newest first.
	[Fact]
	public void CameraPopupsCloseOneAtATime() {
		Menu();
		TuesdayCamera camera = Camera.main.GetComponent<TuesdayCamera>();
		Transform popup = new GameObject("CameraPopup").transform;
		camera.displayPopup(popup);
		camera.displayPopup(popup);
		for (int left = 1; left >= 0; left--) {
			camera.closePopup();
			Engine.Step(1);
			Assert.Equal(left, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "CameraPopup(Clone)"));
		}
	}

	// The toggles are stored and applied (sound off turns the music off); the credits open.
	[Fact]
	public void OptionsAreStoredAndApplied() {
		Menu();
		Tap("btBack");
		Assert.Equal("Options", Text("headerTitle"));
		Tap("btMusic");
		Assert.False(P.isMusicOn());
		Assert.False(Camera.main.GetComponent<AudioSource>().isPlaying);
		Tap("btRecolorOn");
		Assert.True(P.isRecolorOn());
		Tap("btSound");
		Assert.Equal(0, PlayerPrefs.GetInt("sound_on", 1));
		Assert.Equal(0f, AudioListener.volume);
		Tap("btCredits");
		Assert.True(Logged("menu: popups: PopupCredit"));
		Tap("btClosePopup");
		Tap("btRecolorOn");
		Assert.False(P.isRecolorOn());
		AudioListener.volume = 1;
	}

	// Continue a saved level from the title, and remove a saved level's progress.
	[Fact]
	public void ContinueAndRemoveProgressFromTheTitle() {
		P.setContinueLevel(15, "", 10);
		Menu();
		Tap("btPlay");
		Assert.Equal("GameScene", Application.loadedLevelName);
		Assert.True(Logged("text: timer: 00:10"));
		P.setContinueLevel(15, "", 10);
		Application.LoadLevel("MenuScene");
		Engine.Run(2);
		Assert.Equal("Continue", Text("btPlayLabel"));
		Tap("continueNormalRemoveBt");
		Tap("btRemoveProgressOk");
		Assert.Equal(-1, P.getContinueLevelId());
		Assert.Equal("Play", Text("btPlayLabel"));
	}

	// Purchases go to the store (unpaid: nothing granted), restore restores nothing; the
	// banner and, after 300 s of play, the interstitial show only without no_ads.
	[Fact]
	public void StoreIsUnpaidAndAdsFollowTheNoAdsBalance() {
		P.addPlayingTime(301);
		Menu();
		Assert.True(Logged("ads: banner"));
		Tap("btPremium");
		Assert.True(Logged("store: buy " + PicrossAssets.NO_ADDS_PRODUCT_ID + " cancelled"));
		Assert.True(P.shouldDisplayAds());
		Tap("btPlay");
		Tap("btEasy");
		Tap("btGallery1");
		Assert.True(Logged("ads: chartboost show interstitial"));
		Tap("btBack");
		Tap("btBack");
		Tap("btBack");
		Tap("btBack");
		Tap("btRestore");
		Assert.True(Logged("store: restore transactions"));
		StoreInventory.GiveItem(PicrossAssets.NO_ADDS_PRODUCT_ID, 1);
		try {
			Engine.Reset();
			P.addPlayingTime(301);
			Menu();
			Tap("btPlay");
			Tap("btEasy");
			Tap("btGallery1");
			Assert.False(Logged("ads:"));
		} finally {
			StoreInventory.TakeItem(PicrossAssets.NO_ADDS_PRODUCT_ID, 1);
		}
	}

	// The more-games list from the content host becomes buttons opening their store links.
	[Fact]
	public void MoreGamesButtonsOpenTheirStoreLinks() {
		Menu();
		Engine.Run(2);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<ButtonMoreGame>().Count(b => b.renderer.enabled));
		Tap("BtMoreGame_2");
		Assert.Equal(new[] { "market://details?id=example.wordgarden" }, Application.openedURLs);
	}

	// Achievements and leaderboard ask for a sign-in that fails; sharing says it was cancelled.
	[Fact]
	public void AchievementsLeaderboardAndSharingSayWhatCameBack() {
		Menu();
		Tap("btAchievement");
		Tap("btHighscores");
		Assert.Equal(2, Engine.lines.Count(l => l.StartsWith("social:") && l.EndsWith("sign-in failed")));
		Tap("btShare");
		Assert.Equal("Cancelled", Text("message"));
	}
}
