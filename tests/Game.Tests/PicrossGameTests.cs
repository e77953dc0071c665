using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The picross puzzle screen (GameScene of the start) and the rules it rests on.
public class PicrossGameTests {

	static PlayerInfo Player { get { return PlayerInfo.Instance; } }
	static Board Board { get { return UnityEngine.Object.FindObjectOfType<Board>(); } }
	static Game Game { get { return UnityEngine.Object.FindObjectOfType<Game>(); } }
	static GameObject Find(string name) { return GameObject.Find(name); }
	static void Tap(string name) { Engine.Tap(Find(name)); }
	static void Tap(int line, int column) { Engine.Tap(Board.getSlot((short)line, (short)column).gameObject); }
	static int Colour(int line, int column) { return Board.getSlot((short)line, (short)column).getColorIndex(); }
	static string Popup() { var p = UnityEngine.Object.FindObjectOfType<PopupManager>().getCurrentPopup(); return p == null ? null : p.name; }
	static bool Error(int index) { return Board.GetComponentsInChildren<ErrorSprite>()[index].isDisplayed(); }
	static string Mouth() { var m = Game.catAvatar.catMouth; return m.atlas.names[m.index]; }

	// A fresh player (PlayerInfo is one object per process: its fields are taken from a new one),
	// the tutorial at the given state, then GameScene on the level as the menu sets it.
	static void Load(int level, int tuto = 6, bool fresh = true) {
		if (fresh) {
			Engine.Reset();
			object blank = Activator.CreateInstance(typeof(PlayerInfo), true);
			foreach (var f in typeof(PlayerInfo).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				f.SetValue(Player, f.GetValue(blank));
			while (Player.getTutorialState() < tuto) Player.incrementeTutorialState();
		}
		Program.Register();
		Player.currentLevel = (short)level;
		Player.currentDifficulty = (short)Player.getDifficultyFromLevelId(level);
		Application.LoadLevel("GameScene");
		Engine.Step(2);
	}

	// Paints every slot of the given colours with its right colour, colour by colour.
	static void Paint(params int[] colours) {
		foreach (int c in colours) {
			Tap("btColor" + c);
			for (int i = 0; i < Board.numberOfLines; i++)
				for (int j = 0; j < Board.numberOfColumns; j++)
					if (Board.getSlot((short)i, (short)j).getCorrectColorIndex() == c && Colour(i, j) != c) Tap(i, j);
		}
	}

	[Fact]
	public void LoadBuildsTheBoardFromTheLevelFile() {
		Load(3);
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");   // a device that writes 0,9
		Load(3, 6, false);
		Assert.Equal(10, Board.numberOfLines);
		Assert.Equal(5, Board.numberOfColumns);
		Assert.Equal(new[] { "2", "3", "0" }, Board.lineArrayListNumbers[2].Select(n => n.getText()));
		Assert.True(Board.lineArrayListNumbers[2][1].groupSprite.renderer.enabled);   // 103: three in one run
		Assert.False(Board.lineArrayListNumbers[2][0].groupSprite.renderer.enabled);
		Assert.True(Board.lineArrayListNumbers[2][2].isChecked());                     // a 0 clue holds at once
		Assert.Equal(new[] { "0", "8", "2" }, Board.columnArrayListNumbers[2].Select(n => n.getText()));
		Assert.Equal(new Color(0.3f, 0.7f, 0.3f), Board.matColors[1]);
		Assert.Equal(new[] { true, true, true, false }, Board.btColors.Select(b => b.renderer.enabled));
		Assert.Equal(-220f, Board.btColors[0].transform.position.x);                  // three colours take the right three places
		var bar = Find("buttonsBg").GetComponent<exSprite>();
		Assert.Equal("bgButtonIngame3Colors", bar.atlas.names[bar.index]);
		Assert.Equal(new Color(0.9f, 0.85f, 0.75f), Camera.main.backgroundColor);
	}

	[Fact]
	public void PaintingAndErasingShowErrorsAndAnAngryCat() {
		Load(1, 3);                                  // row 0 of level 1: clues 3 (colour 0) and 2 (colour 1)
		Tap("btColor1");
		Tap(0, 1);
		Assert.Equal(1, Colour(0, 1));
		Assert.False(Error(0));
		Tap(0, 2);                                   // two in one run where the 2 is not grouped: an excess at once
		Assert.True(Error(0));
		Assert.Equal("catMouth_angry", Mouth());
		Tap("btColorCross");
		Tap(0, 2);
		Assert.Equal(-1, Colour(0, 2));
		Assert.False(Error(0));
		// Row 3 (2, [3]): colour 1 in three separate slots falls short of the run, shown once the row is full.
		Tap("btColor1"); Tap(3, 0); Tap(3, 2); Tap(3, 4);
		Tap("btColor0"); Tap(3, 1);
		Assert.False(Error(3));
		Tap(3, 3);
		Assert.True(Error(3));
	}

	[Fact]
	public void VictoryCountsStarsSardinesAndAchievements() {
		Load(6);
		Paint(0, 1);
		Assert.True(Game.isGamOver());
		Engine.Run(1.1f);                            // the win shows after its delay
		Assert.True(Game.paintingFrame.renderer.enabled);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<StarRecap>().Count(s => s.check.renderer.enabled));
		Assert.Equal(3, Player.getNumberOfStarsForThisLevel(6));
		Assert.Equal(3, PlayerPrefs.GetInt("scoreLevels_5"));
		int time = PlayerPrefs.GetInt("playTime");
		Assert.Equal(100 + 100 + 300 - time, Player.sardineToAddTmp);   // first clear, difficulty 0, no magic
		Assert.Equal(3, PlayerPrefs.GetInt("achievementsValue_0"));
		Assert.Equal("\"Cross\"", Find("levelTitle(Clone)").GetComponent<exSpriteFont>().text);
	}

	[Fact]
	public void HypothesisGuessesApartAndCancelRestores() {
		Load(4);
		Tap("btColor0"); Tap(0, 0);
		Tap("btHypothese");
		Assert.True(Game.getIsInHypotheseMode());
		Engine.Run(0.6f);
		Assert.Equal("PopupHypotheseTuto(Clone)", Popup());   // first time only
		Tap("btResumeHypo");
		Tap("btColor1"); Tap(0, 3); Tap(0, 4);
		Engine.Run(0.6f);
		Assert.True(Board.getSlot(0, 3).getFirstHypothese());
		Assert.Equal(0.6f, Board.getSlot(0, 4).transform.localScale.x, 2);
		Tap("btHypothese");
		Engine.Run(0.6f);
		Assert.Equal("PopupHypothese(Clone)", Popup());
		Tap("btHypoCancel");
		Assert.False(Game.getIsInHypotheseMode());
		Assert.Equal(new[] { 0, -1, -1 }, new[] { Colour(0, 0), Colour(0, 3), Colour(0, 4) });
	}

	[Fact]
	public void MagicFillsRowAndColumnAndWithoutBrushesOpensTheShop() {
		Load(4);
		Tap("btMagic");
		Engine.Run(0.6f);
		Tap("btResume");                             // the magic tutorial popup, first time only
		Tap(5, 5);
		for (int k = 0; k < 10; k++) {
			Assert.Equal(Board.getSlot(5, (short)k).getCorrectColorIndex(), Colour(5, k));
			Assert.Equal(Board.getSlot((short)k, 5).getCorrectColorIndex(), Colour(k, 5));
		}
		Assert.Equal(2, Player.getMagicPaintBrushNumber());
		Assert.Equal(-1, Colour(4, 4));
		Player.addMagicPaintBrush(-2);
		Tap("btMagic");
		Engine.Run(0.6f);
		Assert.Equal("PopupMagicBuy(Clone)", Popup());
		Tap("btBuyMagic");
		Assert.Contains("store: buy " + PicrossAssets.MAGIC_STARS_3_PRODUCT_ID + " cancelled", Engine.lines);
		Assert.Equal(0, Player.getMagicPaintBrushNumber());
	}

	[Fact]
	public void PauseResumesRestartsChangesBackgroundAndQuits() {
		Load(4);
		Tap("btColor1"); Tap(0, 3);
		Engine.Run(2);
		Tap("btPause");
		Engine.Run(0.6f);
		Tap("btBg0");
		Assert.Equal(new Color(0.2f, 0.3f, 0.5f), Camera.main.backgroundColor);
		Tap("btRestart");
		Assert.Equal(-1, Colour(0, 3));
		Assert.Equal(2, PlayerPrefs.GetInt("playTime"));         // the time played so far is kept
		Engine.Run(1.1f);
		Assert.Equal("00:01", Game.timerTxt.text);                 // the clock starts again
		Tap(0, 3);
		Tap("btPause");
		Engine.Run(0.6f);
		Tap("btResume");
		Assert.Null(Popup());
		Tap("btPause");
		Engine.Run(0.6f);
		Engine.Tap(Find("PopupPause(Clone)/btQuit"));
		Engine.Step(1);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(4, Player.getContinueLevelId());
	}

	[Fact]
	public void QuitSavesAndContinueRestoresUntilTheLevelIsFinished() {
		Load(6);
		Tap("btColor1"); Tap(0, 2); Tap(0, 3);     // row 0 (4, 1): excess
		Engine.Run(3);
		Engine.Key(KeyCode.Escape); Engine.Step(2);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.StartsWith("-1,-1,1,1,-1,", Player.getContinueLevelSlots());
		Assert.Equal(3, Player.getContinueLevelTime());
		Player.currentLevel = -1;
		Player.isContinueLevel = true;               // the title's continue button
		Load(6, fresh: false);
		Assert.Equal(new[] { 1, 1 }, new[] { Colour(0, 2), Colour(0, 3) });
		Assert.True(Error(0));                       // errors rechecked
		Assert.Equal("00:03", Game.timerTxt.text);
		Assert.Equal(-1, Player.getContinueLevelId());
		Tap("btColorCross"); Tap(0, 3);             // painting over a colour needs the recolor option
		Paint(0, 1);
		Assert.True(Game.isGamOver());
		Engine.Run(3.5f);
		Tap("btQuit");                               // the continue button after a win
		Engine.Step(1);
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(-1, PlayerPrefs.GetInt("continueLevelId"));
		Assert.Equal("", PlayerPrefs.GetString("continueLevelSlots"));
	}

	[Fact]
	public void TutorialSpeaksOnLevelOneAndAdvancesOnVictory() {
		Load(1, 1);
		Assert.StartsWith("Hello!", Find("Bubble(Clone)").GetComponent<BubbleText>().textInBubble.text);
		Tap("btColor1"); Tap(0, 1);
		Assert.Equal(-1, Colour(0, 1));              // paused while the cat speaks
		Engine.Run(1.5f); Tap("btCloseBubble");
		Assert.StartsWith("Each number", Find("Bubble(Clone)").GetComponent<BubbleText>().textInBubble.text);
		Engine.Run(1.5f); Tap("btCloseBubble");
		Paint(0, 1);
		Engine.Run(1.1f);
		Assert.Equal(2, Player.getTutorialState());
		Tap("btQuit");
		Engine.Step(2);
		Assert.Equal("GameScene", Application.loadedLevelName);   // the second tutorial level follows
		Assert.Equal(2, Player.currentLevel);
		Assert.StartsWith("A framed number", Find("Bubble(Clone)").GetComponent<BubbleText>().textInBubble.text);
	}

	[Fact]
	public void ShareAfterAWinSaysWhatCameBack() {
		Load(6);
		Paint(0, 1);
		Engine.Run(3.5f);
		Tap("btFacebook");
		Engine.Step(3);
		Assert.Contains("facebook: login email, publish_actions: cancelled", Engine.lines);
		Assert.Contains("facebook: api POST me/photos: not logged in", Engine.lines);
		var message = UnityEngine.Object.FindObjectOfType<MessageView>().label;
		Assert.Equal("Something went wrong", message.text);
		Assert.True(message.renderer.enabled);
		Engine.Run(2.1f);
		Assert.False(message.renderer.enabled);
	}

	// ---- the rules ----

	[Fact]
	public void TimedBubbleShowsEachPageThenCloses() {
		Load(6);
		BubbleText bubble = Game.catAvatar.speak(new[] { "One", "Two" }, 1f);
		Assert.StartsWith("One", bubble.textInBubble.text);
		Engine.Run(2.1f);
		Assert.StartsWith("Two", bubble.textInBubble.text);
		Engine.Run(1.6f);
		Assert.True(bubble == null);
	}

	[Fact]
	public void CluesCountEachColourAndMarkOneRun() {
		Load(1, 3);
		var slots = Enumerable.Range(0, 5).Select(j => Board.getSlot(0, (short)j)).ToArray();
		int[] row = { 1, 1, 1, -1, 0 };
		for (int j = 0; j < 5; j++) if (row[j] >= 0) slots[j].toggle(Color.white, row[j], false);
		Assert.Equal(new[] { 1, 103 }, Board.getNumberOfColorForLine(0));
		slots[1].toggle(Color.white, 0, false);    // 1 0 1 . 0: no run of two or more
		Assert.Equal(new[] { 2, 2 }, Board.getNumberOfColorForLine(0));
		Assert.Equal(new[] { 1, 0 }, Board.getNumberOfColorForColumn(1));   // column 1: one slot of colour 0
	}

	[Theory]
	[InlineData(2, 103, 0)]     // row 3 of level 1: clues 2 and [3]
	[InlineData(2, 3, -1)]      // three apart: short of the run
	[InlineData(3, 103, 1)]     // more of colour 0 than its clue
	[InlineData(2, 104, 1)]     // a run past the grouped clue
	public void CompareListGivesMatchExcessOrShortfall(int colour0, int colour1, int expected) {
		Load(1, 3);
		var compare = typeof(Board).GetMethod("compareList", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.Equal(expected, compare.Invoke(Board, new object[] { Board.lineArrayListNumbers[3], new[] { colour0, colour1 } }));
	}

	[Theory]
	[InlineData(5, 5, 120, 60)]
	[InlineData(10, 5, 180, 120)]
	[InlineData(10, 10, 300, 240)]
	[InlineData(15, 10, 600, 360)]
	public void StarTimeLimitsFollowTheBoardSize(int lines, int columns, int star2, int star3) {
		Assert.Equal(star2, Constants.getTimeForStar2(lines, columns));
		Assert.Equal(star3, Constants.getTimeForStar3(lines, columns));
	}

	[Fact]
	public void SlowReplayGivesFewerStarsKeepsTheBestAndScoresAsReplay() {
		Load(6);
		Player.setLevelScore(6, 3);
		Engine.Run(61);                              // past the 3-star minute of a 5x5
		Paint(0, 1);
		Engine.Run(1.1f);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<StarRecap>().Count(s => s.check.renderer.enabled));
		Assert.Equal(3, Player.getNumberOfStarsForThisLevel(6));
		Assert.Equal(50, Player.sardineToAddTmp);
	}

	[Theory]
	[InlineData(1, true, 400, false, 500)]
	[InlineData(0, true, 10, true, 390)]       // magic used: no 100 bonus
	[InlineData(2, true, 2000, false, 600)]    // no time bonus past the target
	[InlineData(4, true, 10, false, 1100)]     // difficulty 4 has no time target
	[InlineData(3, false, 10, false, 300)]     // replay: the base only
	[InlineData(7, true, 10, true, 0)]
	public void SardineScore(int difficulty, bool first, int time, bool magic, int sardines) {
		Assert.Equal(sardines, Constants.getScore(difficulty, first, time, magic));
	}

	[Fact]
	public void SaveStringListsSlotsRowByRowAndRefills() {
		Load(1, 3);
		Board.getSlot(0, 0).toggle(Color.white, 0, false);
		Board.getSlot(1, 2).toggle(Color.white, 1, false);
		string saved = Board.getSlotsInStrings();
		Assert.Equal("0,-1,-1,-1,-1,-1,-1,1," + string.Concat(Enumerable.Repeat("-1,", 17)), saved);
		Board.clearAll();
		Board.fillSlotsWithString(saved);
		Assert.Equal(saved, Board.getSlotsInStrings());
	}
}
